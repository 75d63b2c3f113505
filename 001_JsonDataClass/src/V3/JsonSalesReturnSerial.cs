/*
 * Return serial with last-updated user and date, both read-only in the schema. The date is
 * non-nullable, so it is DateTime.MinValue when unset.
 */
using System;
using Swashbuckle.AspNetCore.Annotations;

namespace JsonDataClass.V3
{
    public class JsonSalesReturnSerial : JsonBaseOrderSerial
    {
        [SwaggerSchema(ReadOnly = true)]
        public string LastUpdatedBy { get; set; }

        [SwaggerSchema(ReadOnly = true)]
        public DateTime LastUpdatedDate { get; set; }
    }
}
