/*
 * Order request shapes. One is a single-store order with recipient details; the other is a mass
 * order spread over a list of stores. Both share the Products, StoreInfo and UserInfo types
 * defined below.
 */
using System.Collections.Generic;

namespace JsonDataClass.FENSAVEX
{
    public class FENSAVEXOrderJson
    {
        /// <summary>
        /// Creates the product list and both info objects up front, so callers can add products or
        /// set store and user fields without null checks.
        /// </summary>
        public FENSAVEXOrderJson()
        {
            this.Products = new List<Products>();
            this.StoreInfo = new StoreInfo();
            this.UserInfo = new UserInfo();
        }
        public string orderId { get; set; }
        public string orderType { get; set; }
        public int orderState { get; set; }
        /// <summary>
        /// deliveryTime and deliveryAddress are plain strings; this class enforces no format, so
        /// the builder of the request decides it.
        /// </summary>
        public string deliveryTime { get; set; }
        public string deliveryAddress { get; set; }
        public List<Products> Products { get; set; }
        public StoreInfo StoreInfo { get; set; }
        public UserInfo UserInfo { get; set; }
    }

    /// <summary>
    /// Like FENSAVEXOrderJson but with a list of stores and no UserInfo or state.
    /// </summary>
    public class FENSAVEXMassOrderJson 
    {
        /// <summary>
        /// Here StoreInfo is a List of StoreInfo, not one object. The property name is singular but
        /// it holds many stores, and it starts empty.
        /// </summary>
        public FENSAVEXMassOrderJson()
        {
            this.Products = new List<Products>();
            this.StoreInfo = new List<StoreInfo>();
        }
        public string orderId { get; set; }
        public string deliveryTime { get; set; }
        public string deliveryAddress { get; set; }
        public List<Products> Products { get; set; }
        public List<StoreInfo> StoreInfo { get; set; }
    }

    public class Products
    {
        public string skuCode { get; set; }
        /// <summary>
        /// Each product carries both a SKU code and an EPC code; quantity is an int count of that
        /// product.
        /// </summary>
        public string epcCode { get; set; }
        public string title { get; set; }
        public int quantity { get; set; }
    }

    public class UserInfo
    {
        public string contact { get; set; }
        public int countryCode { get; set; }
        public string phone { get; set; }
        public string address { get; set; }
        /// <summary>
        /// longitude and latitude are doubles and read 0 when never set, which is also a valid
        /// coordinate.
        /// </summary>
        public double longitude { get; set; }
        public double latitude { get; set; }
    }

    public class StoreInfo
    {
        public string code { get; set; }
        public string address { get; set; }
        public double longitude { get; set; }
        public double latitude { get; set; }
    }
}
