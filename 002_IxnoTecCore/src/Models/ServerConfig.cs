namespace IxnoTec.Core.Models
{
    /// <summary>
    /// The "ServerConfig" section of the service's appsettings.json. Host and Scheme name the
    /// cloud, Local and Port the service's own address; Port is text as the file holds it.
    /// </summary>
    public class ServerConfig
    {
        public string Host { get; set; }
        public string Scheme { get; set; }
        public string Local { get; set; }
        public string Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
