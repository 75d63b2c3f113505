/*
 * Outbound detail extending the base detail with reserved, picked, issued-DO and issued
 * quantities. Each is marked readOnly in the generated Swagger schema. That marking documents them
 * as output only and does not stop a client from sending values.
 */
using Swashbuckle.AspNetCore.Annotations;

namespace JsonDataClass.V3
{
    public class JsonOutboundDetail : JsonBaseOrderDetail
    {
        [SwaggerSchema(ReadOnly = true)]
        public decimal ReservedQty { get; set; }

        [SwaggerSchema(ReadOnly = true)]
        public decimal PickedQty { get; set; }

        [SwaggerSchema(ReadOnly = true)]
        public decimal IssuedDOQty { get; set; }

        [SwaggerSchema(ReadOnly = true)]
        public decimal IssuedQty { get; set; }
    }
}
