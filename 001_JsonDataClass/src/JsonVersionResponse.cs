namespace JsonDataClass
{
    /// <summary>
    /// The newest version of the desktop app, its digits without dots, and where to download it.
    /// </summary>
    public class JsonVersionResponse
    {
        public bool Success { get; set; }
        public string Version { get; set; }
        public string DownloadUrl { get; set; }
    }
}
