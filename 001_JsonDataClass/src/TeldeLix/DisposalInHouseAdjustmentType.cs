/*
 * Full, Partial and Loose in-house disposal variants, each tagged with a short Description label.
 */
using System.ComponentModel;

namespace JsonDataClass.TeldeLix
{
    public enum DisposalInHouseAdjustmentType
    {
        [Description("DISP IHF")]
        InHouse_Full,
        [Description("DISP IHP")]
        InHouse_Partial,
        [Description("DISP IHL")]
        InHouse_Loose,
    }
}
