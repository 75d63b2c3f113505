/*
 * States a serial can hold, each with readable DescriptionAttribute text, valued from NotActive
 * (0) to WriteOff (9).
 */
using System.ComponentModel;

namespace JsonDataClass
{
    public enum SerialStatus
    {
        /// <summary>
        /// NotActive is 0, so an unset SerialStatus field reads as NotActive.
        /// </summary>
        [Description("Not Active")]
        NotActive,
        [Description("Not Received")]
        NotReceived,
        [Description("Received")]
        Received,
        [Description("Picked")]
        Picked,
        [Description("In Transit")]
        InTransit,
        [Description("Missing in Transit")]
        MissingTransit,
        [Description("Issued")]
        Issued,
        [Description("Mark Sold")]
        MarkSold,
        [Description("Missing from Stock Take")]
        MissingStockTake,
        [Description("Written Off")]
        WriteOff
    }
}
