/*
 * Lookup row for a dispose reason, holding a numeric id, a code and a description.
 */
using System.ComponentModel.DataAnnotations;

namespace JsonDataClass.HHT
{
    public class JsonDisposeReason
    {
        public int DisposeReasonId { get; set; }
        public string DisposeReasonCode { get; set; }
        public string DisposeReasonDesc { get; set; }
    }
}
