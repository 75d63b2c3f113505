/*
 * Lookup row for a reason, holding an id, a code, a description and a category string.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonDataClass.HHT
{
    public class JsonReason
    {
        public int ReasonId { get; set; }
        public string ReasonCode { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
    }
}
