/*
 * Defines two System.Text.Json shapes for a serial entry. JsonSerialInfo uses mostly lower-case
 * keys and adds a brand id and a description. JsonSerialInfo2 uses keys spelled exactly like its
 * property names and adds antenna fields. Both drop unset values on write: null strings through
 * WhenWritingNull, and zero numbers or default dates through WhenWritingDefault. IsReceived and
 * IsSold are always written. Because the key spellings differ in case, one class's payload does
 * not fill the other under default case-sensitive matching.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace JsonDataClass.Sync
{
   
    public class JsonSerialInfo
    {
        /// <summary>
        /// Strings marked WhenWritingNull are left out when null, so an entry with no Epc is
        /// written without an epc key rather than with "epc": null.
        /// </summary>
        [JsonPropertyName("epc")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Epc { get; set; }

        [JsonPropertyName("posid")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string PosId { get; set; }

        [JsonPropertyName("itemmastercode")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string ItemMasterCode { get; set; }

        /// <summary>
        /// WhenWritingDefault drops the key when ItemWithEpc is 0. Reading a payload that lacks the
        /// key also gives 0, so the round trip keeps the value.
        /// </summary>
        [JsonPropertyName("itemwithepc")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public int ItemWithEpc { get; set; }

        [JsonPropertyName("itemuomcode")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string ItemUomCode { get; set; }

        /// <summary>
        /// There is no ignore condition here, so IsReceived and IsSold are written even when false.
        /// Their keys keep Pascal case, unlike the lower-case keys around them.
        /// </summary>
        [JsonPropertyName("IsReceived")]
        public bool IsReceived { get; set; }

        [JsonPropertyName("IsSold")]
        public bool IsSold { get; set; }

        [JsonPropertyName("warehousecode")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string WarehouseCode { get; set; }

        /// <summary>
        /// default(DateTime) is DateTime.MinValue, so a date never set is omitted, while any real
        /// date, even one at midnight, is written.
        /// </summary>
        [JsonPropertyName("CreatedDate")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public DateTime CreatedDate { get; set; }

        [JsonPropertyName("TransactionDate")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public DateTime TransactionDate { get; set; }

        [JsonPropertyName("updateddate")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// A Qty of 0 is omitted, while 3 is written as "qty":3.
        /// </summary>
        [JsonPropertyName("qty")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public int Qty { get; set; }

        [JsonPropertyName("remark")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Remark { get; set; }

        [JsonPropertyName("ItemBrandId")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public int ItemBrandId { get; set; }

        /// <summary>
        /// WhenWritingDefault on a string acts like WhenWritingNull, since a string's default is
        /// null; an empty string is still written.
        /// </summary>
        [JsonPropertyName("Description")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public string Description { get; set; }

    }

    /// <summary>
    /// Same serial fields as JsonSerialInfo, but with keys spelled exactly as the property names,
    /// no brand id or description, and antenna details added.
    /// </summary>
    public class JsonSerialInfo2
    {


        [System.Text.Json.Serialization.JsonPropertyName("Epc")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
        public string Epc { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("PosId")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
        public string PosId { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("ItemMasterCode")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
        public string ItemMasterCode { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("ItemWithEpc")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
        public int ItemWithEpc { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("ItemUomCode")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
        public string ItemUomCode { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("IsReceived")]
        public bool IsReceived { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("IsSold")]
        public bool IsSold { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("WarehouseCode")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
        public string WarehouseCode { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("CreatedDate")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
        public DateTime CreatedDate { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("TransactionDate")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
        public DateTime TransactionDate { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("UpdatedDate")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
        public DateTime UpdatedDate { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("Qty")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
        public int Qty { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("Remark")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
        public string Remark { get; set; }

        /// <summary>
        /// Antenna is a ushort, so it ranges from 0 to 65535, and 0 counts as unset and is omitted.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("Antenna")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
        public ushort Antenna { get; set; }

        /// <summary>
        /// AntennaName is not initialized, so it stays null and is omitted until a list is
        /// assigned; an assigned empty list is written as [].
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("AntennaName")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
        public List<string> AntennaName { get; set; }
    }
}
