/*
 * One transaction entry for a serial; the type, date, location and description are all plain
 * strings.
 */
namespace JsonDataClass.HHT
{
    public class JsonSerialTran
    {
        public ulong ItemTranId { get; set; }
        public string TranType { get; set; }
        public string TranDate { get; set; }
        public string TranLocation { get; set; }
        public string TranDesc { get; set; }
    }
}
