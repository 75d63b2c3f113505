using System;

namespace JsonDataClass.Pelvilix
{
    /// <summary>
    /// An event of a Nedap reader's event websocket. The names are lower case as the reader sends
    /// them, and they are read case-sensitively.
    /// </summary>
    public class RFIDObservationEvent
    {
        public string epc { get; set; }
        public DateTime time { get; set; }
    }
}
