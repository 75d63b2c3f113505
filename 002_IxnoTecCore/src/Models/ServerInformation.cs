using System;

namespace IxnoTec.Core.Models
{
    /// <summary>
    /// The service's health: each status reads Connected or Disconnected, and Uptime, memory and
    /// CPU stay unset while the service process is not running.
    /// </summary>
    public class ServerInformation
    {
        public string ServiceStatus { get; set; }
        public string CloudStatus { get; set; }
        public string LocalStatus { get; set; }
        public string MqttStatus { get; set; }
        public string MongoStatus { get; set; }
        public string EasStatus { get; set; }
        public TimeSpan Uptime { get; set; }
        public double MemoryUsage { get; set; }
        public double CPUUsage { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
