/*
 * Shapes inbound orders in two parallel families. Receiving orders use JsonIntegrationOrder with a
 * ReceivingDocType, and delivery orders use JsonIntegrationDeliveryOrder with a DeliveryDocType.
 * Each family has a list wrapper and a line-detail class. Every list is created empty in its
 * owner's constructor, so a new wrapper or order holds zero entries rather than null. Both order
 * kinds carry an UpdateType and default IsPosted to false, while JsonIntegration has no members.
 */
using System.Collections.Generic;

namespace JsonDataClass
{
    public class JsonIntegration
    {
        public JsonIntegration()
        {

        }
    }

    public class JsonIntegrationOrderList
    {
        public JsonIntegrationOrderList()
        {
            Orders = new List<JsonIntegrationOrder>();
        }

        public List<JsonIntegrationOrder> Orders { get; set; }
    }

    public class JsonIntegrationOrder
    {
        public JsonIntegrationOrder()
        {
            OrderDetails = new List<JsonIntegationOrderDetails>();
        }

        public string OrderNo { get; set; }
        public string Vendor { get; set; }
        public string WarehouseCode { get; set; }
        /// <summary>
        /// The Warehouse object sits beside the WarehouseCode string, and nothing keeps the two
        /// matched.
        /// </summary>
        public JsonLocation Warehouse { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// Cancelled has no initializer here but still starts false, the same as the explicit
        /// default on the delivery order.
        /// </summary>
        public bool Cancelled { get; set; }
        public ReceivingDocType DocType { get; set; }
        public UpdateType UpdateType { get; set; }
        public bool IsPosted { get; set; } = false;
        public List<JsonIntegationOrderDetails> OrderDetails { get; set; }
    }

    public class JsonIntegationOrderDetails
    {
        public string ItemMasterCode { get; set; }
        public string ItemUomCode { get; set; }
        /// <summary>
        /// OrderQty and UnitPrice are decimals, so a fractional quantity such as 2.5 is stored
        /// exactly.
        /// </summary>
        public decimal OrderQty { get; set; }
        public bool IsCancelled { get; set; } = false;
        public decimal UnitPrice { get; set; } = 0;
        public string Remarks { get; set; }
        /// <summary>
        /// LineNo and EpcCode exist only on receiving lines, so copying a receiving line to a
        /// delivery line drops them.
        /// </summary>
        public int LineNo { get; set; }
        public string EpcCode { get; set; }
    }

    public class JsonIntegrationDeliveryOrderList
    {
        public JsonIntegrationDeliveryOrderList()
        {
            Orders = new List<JsonIntegrationDeliveryOrder>();
        }

        public List<JsonIntegrationDeliveryOrder> Orders { get; set; }
    }

    public class JsonIntegrationDeliveryOrder
    {
        public JsonIntegrationDeliveryOrder()
        {
            OrderDetails = new List<JsonIntegationDeliveryOrderDetails>();
        }

        public string OrderNo { get; set; }
        public string Customer { get; set; }
        /// <summary>
        /// The explicit false only restates the bool default.
        /// </summary>
        public bool Cancelled { get; set; } = false;
        public string WarehouseCode { get; set; }
        public string Remark { get; set; }
        public DeliveryDocType DocType { get; set; }
        public UpdateType UpdateType { get; set; }
        public bool IsPosted { get; set; } = false;
        public List<JsonIntegationDeliveryOrderDetails> OrderDetails { get; set; }
    }

    public class JsonIntegationDeliveryOrderDetails
    {
        public string ItemMasterCode { get; set; }
        public string ItemUomCode { get; set; }
        public decimal OrderQty { get; set; }

        public bool IsCancelled { get; set; } = false;
        public string Remarks { get; set; }
        /// <summary>
        /// UnitPrice = 0 matches the decimal default; it does not mean a price was supplied.
        /// </summary>
        public decimal UnitPrice { get; set; } = 0;
    }
}
