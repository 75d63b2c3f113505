/*
 * Three choices, Both, Rfid and NonRfid, numbered 1 to 3.
 */
namespace JsonDataClass
{
    public enum StockCountBroughForwardType
    {
        Both = 1,
        Rfid,
        NonRfid
    }
}
