using IxnoTec.Core.Models;

namespace IxnoTec.UI.Helpers
{
    /// <summary>
    /// The part of the service's appsettings.json the desktop app reads. Property names match the
    /// file's section names exactly, as System.Text.Json compares them case-sensitively.
    /// </summary>
    public class Configuration
    {
        public ServerConfig ServerConfig { get; set; }
    }
}
