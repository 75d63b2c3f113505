/*
 * Full, Partial and Loose in-house variants, each tagged with a Description label that can be read
 * through reflection.
 */
using System.ComponentModel;

namespace JsonDataClass.TeldeLix
{
    public enum TPOInHouseAdjustmentType
    {
        [Description("TPO IHF")]
        InHouse_Full,
        [Description("TPO IHP")]
        InHouse_Partial,
        [Description("TPO IHL")]
        InHouse_Loose,
    }
}
