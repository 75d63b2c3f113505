namespace JsonDataClass
{
    /// <summary>
    /// A flag and a message, with lower-case names as the POS side reads them.
    /// </summary>
    public class JsonSimpleResponse
    {
        public bool success { get; set; }
        public string message { get; set; }
    }
}
