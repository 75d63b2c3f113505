/*
 * Order reply: a code and msg, then a list of order states, each with its own list of delivery
 * tracking remarks.
 */
using System.Collections.Generic;

namespace JsonDataClass.FENSAVEX
{
    public class FENSAVEXOrderRespJson
    {
        public FENSAVEXOrderRespJson() 
        {
            this.Data = new List<OrderResp>();  
        }
        public string code { get; set; }
        public string msg { get; set; }
        public List<OrderResp> Data { get; set; }
    }

    public class OrderResp
    {
        /// <summary>
        /// Both levels of Data start as empty lists, so tracking can be enumerated without null
        /// checks when a reply omits them.
        /// </summary>
        public OrderResp()
        {
            this.Data = new List<DeliveryTracking>();
        }
        public int state { get; set; }
        public string description { get; set; }
        public List<DeliveryTracking> Data { get; set; }
    }

    public class DeliveryTracking
    {
        public string remark { get; set; }
        /// <summary>
        /// updateTime is an int, so it arrives as a number, not a date string.
        /// </summary>
        public int updateTime { get; set; }
    }
}
