using System;
using System.Collections.Generic;

namespace IxnoTec.Core.Models
{
    /// <summary>
    /// One tag read: READER is the reader's name, AntennaName the POS ids of the antenna that
    /// read it (the reader's name for a Nedap reader).
    /// </summary>
    public class TagModel
    {
        public string EPC { get; set; }
        public string READER { get; set; }
        public ushort ANTENNA { get; set; }
        public List<string> AntennaName { get; set; }
        public int COUNT { get; set; }
        public double RSSI { get; set; }
        public DateTime SeenTime { get; set; }
        public bool IsNedap { get; set; }
    }
}
