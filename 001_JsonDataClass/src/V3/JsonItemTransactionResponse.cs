/*
 * Paged item transaction response on the common envelope. The constructor creates default paging
 * and an empty transaction list.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonItemTransactionResponse : JsonBaseResponse
    {
        public JsonItemTransactionResponse()
        {
            Paging = new JsonPaging();
            Details = new List<JsonItemTransaction>();
        }

        public JsonPaging Paging { get; set; }
        public List<JsonItemTransaction> Details { get; set; }
    }
}
