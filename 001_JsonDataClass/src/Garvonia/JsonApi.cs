/*
 * Plain containers for JSON payloads. Each wrapper class holds one list of row records
 * (consignments, entities, item masters or orders). Its constructor creates that list empty, so a
 * new wrapper holds an empty list rather than null until a caller or deserializer replaces it. The
 * row classes carry only string properties with snake_case names.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JsonDataClass.Garvonia
{
    public class JsonConsignment
    {
        public JsonConsignment()
        {
            Consignment = new List<ConsignmentFormat>();
        }

        public List<ConsignmentFormat> Consignment { get; set; }
    }

    public class ConsignmentFormat
    {
        public string document_no { get; set; }
        public string consignment_note { get; set; }
    }

    public class JsonEntity
    {
        public JsonEntity()
        {
            Entity = new List<EntityFormat>();
        }

        public List<EntityFormat> Entity { get; set; }
    }

    public class EntityFormat
    {
        public string subsidiary_code { get; set; }
        public string subsidiary_desc { get; set; }
    }

    public class JsonItemMaster
    {
        public JsonItemMaster()
        {
            ItemMaster = new List<ItemMasterFormat>();
        }

        public List<ItemMasterFormat> ItemMaster { get; set; }
    }

    public class ItemMasterFormat
    {
        public string ns_itemid { get; set; }
        public string name { get; set; }
        public string unit { get; set; }
        public string description { get; set; }
        public string upc { get; set; }
    }

    public class JsonOrder
    {
        public JsonOrder()
        {
            Orders = new List<OrderFormat>();
        }

        /// <summary>
        /// For a non-string member, [Required] fails data-annotation validation only when the value
        /// is null. An empty Orders list still passes, and a new JsonOrder starts with one.
        /// </summary>
        [Required]
        public List<OrderFormat> Orders { get; set; }
    }
}
