/*
 * Delivery order extending the base order with an outbound reference and who and when it was
 * issued, closed or cancelled. The dates are nullable, and OrderDetailList stays null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonDeliveryOrder : JsonBaseOrder
    {
        public string OutboundOrderRefNo { get; set; }
        public string IssuedBy { get; set; }
        public DateTime? IssuedDate { get; set; }
        public string ClosedBy { get; set; }
        public DateTime? ClosedDate { get; set; }
        public string CancelledBy { get; set; }
        public DateTime? CancelledDate { get; set; }

        public List<JsonBaseOrderDetail> OrderDetailList { get; set; }
    }
}
