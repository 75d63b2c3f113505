/*
 * Response wrapping one SKU. Sku stays null until assigned.
 */
namespace JsonDataClass.V2
{
    public class JsonSkuResponse
    {
        public JsonSku Sku { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
