/*
 * Stock count kinds are numbered from 1, so the default value 0 names no member.
 */
namespace JsonDataClass
{
    public enum NewStockCountType
    {
        FullWarehouse = 1,
        RecentMovement,
        HighValueItem,
        SecurityEvent,
        Custom
    }
}
