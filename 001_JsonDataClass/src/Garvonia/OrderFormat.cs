/*
 * Plain data shapes for order and warehouse JSON. OrderFormat is one flat header of optional
 * name-and-id string pairs plus a total, with its lines held in items as OrderDetailsFormat
 * entries. JsonWarehouse wraps a list of WarehouseFormat rows. No class here holds logic, so a
 * field a payload lacks stays null for strings and 0 for decimals.
 */
using System.Collections.Generic;

namespace JsonDataClass.Garvonia
{
    public class OrderFormat
    {
        /// <summary>
        /// Starting items as an empty list lets callers add lines or loop over them without a null
        /// check when the JSON has no items key.
        /// </summary>
        public OrderFormat()
        {
            items = new List<OrderDetailsFormat>();
        }
        public string ns_soid { get; set; }
        public string customer { get; set; }
        public string customer_id { get; set; }
        public string document_no { get; set; }
        public string date { get; set; }
        public string memo { get; set; }
        public string location { get; set; }
        public string location_id { get; set; }
        public string subsidiary { get; set; }
        public string subsidiary_id { get; set; }
        public string status { get; set; }
        /// <summary>
        /// total and qty are decimals, so they keep exact decimal values and read as 0 when the key
        /// is absent.
        /// </summary>
        public decimal total { get; set; }
        public string ns_toid { get; set; }
        public string employee { get; set; }
        public string employee_id { get; set; }
        public string from_location { get; set; }
        public string from_location_id { get; set; }
        public string to_location { get; set; }
        public string to_location_id { get; set; }
        public string ns_poid { get; set; }
        public string vendor { get; set; }
        public string vendor_id { get; set; }
        public string ns_raid { get; set; }
        public string createdform { get; set; }
        public string ns_vraid { get; set; }
        public string ns_woid { get; set; }
        public string sku { get; set; }
        public decimal qty { get; set; }
        public string sales_order { get; set; }

        public List<OrderDetailsFormat> items { get; set; }
    }

    public class OrderDetailsFormat
    {
        public OrderDetailsFormat()
        {

        }
        /// <summary>
        /// These Newtonsoft attributes pin each wire key to the lower-case name, so renaming a
        /// property keeps the JSON key unchanged.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string id { get; set; }
        [Newtonsoft.Json.JsonProperty("name")]
        public string name { get; set; }
        [Newtonsoft.Json.JsonProperty("type")]
        public string type { get; set; }
        [Newtonsoft.Json.JsonProperty("qty")]
        public decimal qty { get; set; }
        [Newtonsoft.Json.JsonProperty("amount")]
        public decimal amount { get; set; }
    }
    public class JsonWarehouse
    {
        public JsonWarehouse()
        {
            // The list starts empty, so a payload without a Warehouse key still yields a
            // collection that can be looped over.
            Warehouse = new List<WarehouseFormat>();
        }
       
        public List<WarehouseFormat> Warehouse { get; set; }
    }

    public class WarehouseFormat
    {
        public string warehouse_code { get; set; }
        public string warehouse_desc { get; set; }
        public string subsidiary_code { get; set; }
       
    }
}
