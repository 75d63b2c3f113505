/*
 * Eight stock count scopes, from WholeWarehouse (0) through Blind (7), implicitly numbered.
 */
namespace JsonDataClass
{
    public enum StockCountType
    {
        WholeWarehouse,
        SelectedBin,
        MovementTransaction,
        SelectedSKU,
        SelectedCategory,
        SelectedSubCategory,
        SelectedSubCategory2,
        Blind
    }
}
