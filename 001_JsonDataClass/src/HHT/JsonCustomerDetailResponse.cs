/*
 * Customer reply that can carry one Detail or a CustomerDetailList. The constructor creates both,
 * so Detail is a blank object rather than null when nothing was found.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonCustomerDetailResponse
    {
        public JsonCustomerDetailResponse()
        {
            Detail = new JsonCustomerDetail();
            CustomerDetailList = new List<JsonCustomerDetail>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public JsonCustomerDetail Detail { get; set; }
        public List<JsonCustomerDetail> CustomerDetailList { get; set; }
    }
}
