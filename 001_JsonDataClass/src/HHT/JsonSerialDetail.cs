/*
 * One serial with its ulong id, serial text and EPC.
 */
namespace JsonDataClass.HHT
{
    public class JsonSerialDetail
    {
        public ulong ItemSerialId { get; set; }
        public string Serial { get; set; }
        public string EPC { get; set; }
    }
}
