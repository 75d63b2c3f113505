/*
 * Login reply with a Status flag, a Message and a Details object holding the access token. Details
 * is nullable, so reach AccessToken only after checking it.
 */
using System.Text.Json.Serialization;

namespace JsonDataClass.ALVEZO
{
    public class GloviaLoginResponse
    {
        [JsonPropertyName("Status")]
        public bool Status { get; set; }

        [JsonPropertyName("Message")]
        public string? Message { get; set; }

        [JsonPropertyName("Details")]
        public GloviaLoginDetails? Details { get; set; }
    }

    public class GloviaLoginDetails
    {
        [JsonPropertyName("access_token")]
        public string? AccessToken { get; set; }
    }
}
