/*
 * Data holder that pairs an Epc and a Serial string with a bin id and a free-text reason.
 */
namespace JsonDataClass.HHT
{
    public class AutoPutawayInvalidSerial
    {
        public string Epc { get; set; }
        public string Serial { get; set; }
        public string Reason { get; set; }
        public int BinId { get; set; }
    }
}
