/*
 * Inventory query reply: a code and msg, plus one stock count per store and SKU.
 */
using System.Collections.Generic;

namespace JsonDataClass.FENSAVEX
{
    public class FENSAVEXDataRespJson
    {
        /// <summary>
        /// Data starts as an empty list, so it enumerates as empty unless a deserializer assigns
        /// null.
        /// </summary>
        public FENSAVEXDataRespJson() 
        { 
            this.Data = new List<DataResp>();
        }
        public string code { get; set; }
        public string msg { get; set; }
        public List<DataResp> Data { get; set; }
    }

    public class DataResp
    {
        public string storeCode { get; set; }
        public string skuCode { get; set; }
        public int inventory { get; set; }
    }
}
