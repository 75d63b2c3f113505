using System.Collections.Generic;

namespace JsonDataClass.Pelvilix
{
    /// <summary>
    /// A till's request for the items read at it.
    /// </summary>
    public class PelvilixJsonGetPOSRaw
    {
        public string PosId { get; set; }
        public string StoreCode { get; set; }
        public string RefNo { get; set; }
    }

    /// <summary>
    /// The items read at a till; Details starts empty.
    /// </summary>
    public class PelvilixJsonGetPOSResp
    {
        public PelvilixJsonGetPOSResp()
        {
            Details = new List<POSRawRespDetails>();
        }

        public bool Success { get; set; }
        public string StoreCode { get; set; }
        public string PosId { get; set; }
        public string RefNo { get; set; }
        public List<POSRawRespDetails> Details { get; set; }
    }

    public class POSRawRespDetails
    {
        public string EPC { get; set; }
        public string ItemCode { get; set; }
        public int Quantity { get; set; }
    }

    public class PelvilixJsonGetPOSResp_V2
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// A sale or, with IsReturn, a return of a till. SalesDate is yyyyMMdd and SalesTime a time of
    /// day such as 14:30:00.
    /// </summary>
    public class PelvilixJsonPOSUpdate
    {
        public PelvilixJsonPOSUpdate()
        {
            Details = new List<PelvilixJsonPOSUpdateDetail>();
        }

        public string POSId { get; set; }
        public string RefNo { get; set; }
        public string SalesDate { get; set; }
        public string SalesTime { get; set; }
        public bool IsReturn { get; set; }
        public List<PelvilixJsonPOSUpdateDetail> Details { get; set; }
    }

    public class PelvilixJsonPOSUpdateDetail
    {
        public string EPC { get; set; }
        public string ItemCode { get; set; }
    }

    public class PelvilixJsonAuthenticate
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public JsonToken Token { get; set; }
    }
}
