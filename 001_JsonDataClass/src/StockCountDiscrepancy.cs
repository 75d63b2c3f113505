/*
 * Five discrepancy kinds, from Unexpected (0) through Excluded (4).
 */
namespace JsonDataClass
{
    public enum StockCountDiscrepancy
    {
        Unexpected,
        Misplaced,
        WrongContainer,
        Unregistered,
        Excluded
    }
}
