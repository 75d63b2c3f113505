namespace JsonDataClass
{
    /// <summary>
    /// The answer to a login or a token refresh. AuthHeader carries the bearer token, the refresh
    /// token, their expiry (ValidTill, in UTC) and the settings route.
    /// </summary>
    public class JsonAuthResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public JsonAuth AuthHeader { get; set; }
    }
}
