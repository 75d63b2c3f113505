/*
 * Response carrying one order. The constructor sets Order to a new blank JsonOrder rather than
 * null.
 */
namespace JsonDataClass.V2
{
    public class JsonSingleOrderResponse
    {
        public JsonSingleOrderResponse()
        {
            Order = new JsonOrder();
        }

        public JsonOrder Order { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
