/*
 * Maps an order header of the same JSON feed, with its lines in Details and camel-case wire names
 * fixed by attributes. Timestamp is a nullable DateTimeOffset, so a missing or null value
 * deserializes to null.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace JsonDataClass.ALVEZO
{
    public class AlvezoOrderHeader
    {
        [JsonPropertyName("identifier")]
        public string? Identifier { get; set; }

        [JsonPropertyName("refNo")]
        public string? RefNo { get; set; }

        [JsonPropertyName("projectID")]
        public string? ProjectID { get; set; }

        [JsonPropertyName("docType")]
        public string? DocType { get; set; }

        [JsonPropertyName("site")]
        public string? Site { get; set; }

        [JsonPropertyName("timestamp")]
        public DateTimeOffset? Timestamp { get; set; }

        [JsonPropertyName("status")]
        public string? Status { get; set; }

        [JsonPropertyName("remark")]
        public string? Remark { get; set; }

        /// <summary>
        /// Details is nullable and never initialized here, so it is null when the JSON has no
        /// details array; check it before iterating.
        /// </summary>
        [JsonPropertyName("details")]
        public List<AlvezoOrderDetail>? Details { get; set; }

        /// <summary>
        /// The JsonIgnore ids and status flags below never travel over JSON; after deserializing
        /// they hold 0 and false.
        /// </summary>
        [JsonIgnore]
        public long ReceivingId { get; set; }

        [JsonIgnore]
        public long DeliveryOrderId { get; set; }

        [JsonIgnore] public bool IsReceived { get; set; }
        [JsonIgnore] public bool IsIssued { get; set; }
        [JsonIgnore] public bool IsCancelled { get; set; }
        [JsonIgnore] public bool IsClosed { get; set; }
    }
}
