using System;
using System.Collections.Generic;

namespace JsonDataClass.Pelvilix
{
    /// <summary>
    /// One tag seen at the anti-theft gate.
    /// </summary>
    public class AntiTheftLog
    {
        public string StoreCode { get; set; }
        public string EPC { get; set; }
        public bool IsAlarmTriggered { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    /// <summary>
    /// The gate reads of one pass; Details starts empty.
    /// </summary>
    public class PelvilixJsonAntiTheftLoggingUpdate
    {
        public PelvilixJsonAntiTheftLoggingUpdate()
        {
            Details = new List<AntiTheftLog>();
        }

        public List<AntiTheftLog> Details { get; set; }
    }
}
