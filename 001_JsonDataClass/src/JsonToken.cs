/*
 * Pairs a token string with its ValidTill expiry time, which defaults to DateTime.MinValue when
 * unset.
 */
using System;

namespace JsonDataClass
{
    public class JsonToken
    {
        public JsonToken()
        {
        }

        public string Token { get; set; }
        public DateTime ValidTill { get; set; }
    }
}
