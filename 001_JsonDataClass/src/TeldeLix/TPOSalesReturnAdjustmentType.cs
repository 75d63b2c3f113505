/*
 * Sales-return counterpart of TPOInHouseAdjustmentType, with the same Full, Partial and Loose
 * suffixes and parallel Description labels.
 */
using System.ComponentModel;

namespace JsonDataClass.TeldeLix
{
    public enum TPOSalesReturnAdjustmentType
    {
        [Description("TPO SRF")]
        SalesReturn_Full,
        [Description("TPO SRP")]
        SalesReturn_Partial,
        [Description("TPO SRL")]
        SalesReturn_Loose,
    }
}
