using System.Collections.Generic;

namespace IxnoTec.Core.Models
{
    /// <summary>
    /// The stations of the store as the cloud lists them, with their readers and antennas.
    /// </summary>
    public class RfidStationResp
    {
        public bool Success { get; set; }
        public List<RfidStation> Stations { get; set; } = new List<RfidStation>();
    }

    public class RfidStation
    {
        public int StationId { get; set; }
        public string StationName { get; set; }
        public string Description { get; set; }
        public List<RFIDReadersConfig> ReaderList { get; set; } = new List<RFIDReadersConfig>();
    }

    /// <summary>
    /// A reader: Model "nedap" (any case) for a Nedap reader, anything else for a Zebra-type one.
    /// BufferTime is in seconds.
    /// </summary>
    public class RFIDReadersConfig
    {
        public int ReaderId { get; set; }
        public string ReaderName { get; set; }
        public string Model { get; set; }
        public string IPAddress { get; set; }
        public string WarehouseCode { get; set; }
        public int BufferTime { get; set; }
        public List<AntConfig> Configs { get; set; } = new List<AntConfig>();
    }

    /// <summary>
    /// One antenna of a reader; Antennas holds the POS ids it serves.
    /// </summary>
    public class AntConfig
    {
        public int AntNo { get; set; }
        public List<string> Antennas { get; set; } = new List<string>();
        public decimal Power { get; set; }
        public bool Enable { get; set; }
        public int SeenCount { get; set; }
        public double RSSI { get; set; }
        public int Mode { get; set; }
        public int TagHoldSecond { get; set; }
    }

    public class RfidReaderStatusPost
    {
    }

    public class RFIDAntennaStatus
    {
        public int AntNo { get; set; }
        public bool IsOnline { get; set; }
        public bool Notified { get; set; }
    }
}
