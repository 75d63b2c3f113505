/*
 * Defines the serial entry and reply shapes for this exchange, all under lower-case
 * System.Text.Json keys. JsonSerialSoldInfoResponse holds a list of JsonSerialSoldInfo entries
 * plus a message, a success flag and a count. Unlike JsonSerialInfo, every entry field has an
 * ignore condition, so zero ids, false flags and null strings or dates are all left out of the
 * written JSON.
 */
using System;
using System.Collections.Generic;

namespace JsonDataClass.Sync
{
    using System.Text.Json.Serialization;
        public class JsonSerialSoldInfo
        {
        [JsonPropertyName("itemserialid")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public long ItemSerialId { get; set; }

        [JsonPropertyName("epc")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Epc { get; set; }

        [JsonPropertyName("itemmastercode")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string ItemMasterCode { get; set; }

        [JsonPropertyName("itemuomcode")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string ItemUomCode { get; set; }

        [JsonPropertyName("description")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Description { get; set; }

        [JsonPropertyName("warehousecode")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string WarehouseCode { get; set; }

        /// <summary>
        /// Because of WhenWritingDefault, false is not written. A reader that finds no isreceived
        /// key reads false, so the value survives a round trip.
        /// </summary>
        [JsonPropertyName("isreceived")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public bool IsReceived { get; set; }

        [JsonPropertyName("issold")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public bool IsSold { get; set; }

        [JsonPropertyName("itembrandid")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public int ItemBrandId { get; set; }

        /// <summary>
        /// UpdatedDate is nullable, so null means unset and is omitted, while DateTime.MinValue
        /// would still be written.
        /// </summary>
        [JsonPropertyName("updateddate")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public DateTime? UpdatedDate { get; set; }
        }

        public class JsonSerialSoldInfoResponse
        {
            [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
            [JsonPropertyName("serials")]
            public List<JsonSerialSoldInfo> Serials { get; set; }

            [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
            [JsonPropertyName("message")]
            public string Message { get; set; }

            [JsonPropertyName("success")]
            public bool Success { get; set; }

        /// <summary>
        /// count has no ignore condition and is written even when it is 0; nothing here ties it to
        /// the number of entries in Serials.
        /// </summary>
        [JsonPropertyName("count")]
        public int Count { get; set; }

            public JsonSerialSoldInfoResponse()
            {
                Serials = new List<JsonSerialSoldInfo>();
            }
        }
    
}
