/*
 * Wraps a list of JsonSerialInfo with a message and a success flag under lower-case keys. The
 * constructor starts Serials empty, so a new reply writes "serials":[] rather than dropping the
 * key.
 */
using System.Collections.Generic;

namespace JsonDataClass.Sync
{
    using System.Text.Json.Serialization;
        public class JsonSerialInfoResponse
        {
            [JsonIgnore(Condition =  System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
            [JsonPropertyName("serials")]
            public List<JsonSerialInfo> Serials { get; set; }

            [JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
            [JsonPropertyName("message")]
            public string Message { get; set; }

            /// <summary>
            /// success has no ignore condition, so false is still written.
            /// </summary>
            [JsonPropertyName("success")]
            public bool Success { get; set; }

            public JsonSerialInfoResponse()
            {
                Serials = new List<JsonSerialInfo>();
            }
        }
    
}
