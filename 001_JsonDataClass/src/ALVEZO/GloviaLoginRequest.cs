/*
 * Login request body whose attributes set mixed wire names: lower-case ccn, and upper-case
 * USER_NAME and PASSWORD.
 */
using System.Text.Json.Serialization;

namespace JsonDataClass.ALVEZO
{
    public class GloviaLoginRequest
    {
        [JsonPropertyName("ccn")]
        public string? Ccn { get; set; }

        [JsonPropertyName("USER_NAME")]
        public string? UserName { get; set; }

        [JsonPropertyName("PASSWORD")]
        public string? Password { get; set; }
    }
}
