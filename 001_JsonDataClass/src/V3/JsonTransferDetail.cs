/*
 * Transfer detail with five quantities, from reserved through received, all marked readOnly in the
 * Swagger schema. That marking documents them as output only and does not by itself stop a client
 * from sending values.
 */
using Swashbuckle.AspNetCore.Annotations;

namespace JsonDataClass.V3
{
    public class JsonTransferDetail : JsonBaseOrderDetail
    {
        [SwaggerSchema(ReadOnly = true)]
        public decimal ReservedQty { get; set; }

        [SwaggerSchema(ReadOnly = true)]
        public decimal PickedQty { get; set; }

        [SwaggerSchema(ReadOnly = true)]
        public decimal IssuedDOQty { get; set; }

        [SwaggerSchema(ReadOnly = true)]
        public decimal IssuedQty { get; set; }

        [SwaggerSchema(ReadOnly = true)]
        public decimal ReceivedQty { get; set; }
    }
}
