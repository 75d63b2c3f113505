/*
 * Sales-return counterpart of DisposalInHouseAdjustmentType, with the same Full, Partial and Loose
 * suffixes and parallel Description labels.
 */
using System.ComponentModel;

namespace JsonDataClass.TeldeLix
{
    public enum DisposalSalesReturnAdjustmentType
    {
        [Description("DISP SRF")]
        SalesReturn_Full,
        [Description("DISP SRP")]
        SalesReturn_Partial,
        [Description("DISP SRL")]
        SalesReturn_Loose,
    }
}
