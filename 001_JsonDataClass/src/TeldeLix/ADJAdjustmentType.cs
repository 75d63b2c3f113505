/*
 * Six adjustment kinds, each with a short Description label; ToString returns the member name, so
 * code that wants the label must read the attribute through reflection.
 */
using System.ComponentModel;

namespace JsonDataClass.TeldeLix
{
    public enum ADJAdjustmentType
    {
        [Description("ADJI IHF")]
        ADJI_InHouse_Full,
        [Description("ADJI IHP")]
        ADJI_InHouse_Partial,
        [Description("ADJI IHL")]
        ADJI_InHouse_Loose,
        [Description("ADJO IHF")]
        ADJO_InHouse_Full,
        [Description("ADJO IHP")]
        ADJO_InHouse_Partial,
        [Description("ADJO IHL")]
        ADJO_InHouse_Loose,
    }
}
