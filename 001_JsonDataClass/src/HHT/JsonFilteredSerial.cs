/*
 * One serial with its long id, serial text and EPC.
 */
namespace JsonDataClass.HHT
{
    public class JsonFilteredSerial
    {
        public long ItemSerialId { get; set; }
        public string Serial { get; set; }
        public string EPC { get; set; }
    }
}
