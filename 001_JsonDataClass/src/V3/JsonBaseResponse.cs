/*
 * Common envelope that the response classes here inherit: a reference, a success flag, a message
 * and a list of indexed errors. JsonPropertyOrder(-1) makes System.Text.Json write these four
 * before a subclass's own properties, which keep the default order 0.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace JsonDataClass.V3
{
    public class JsonBaseResponse
    {
        private const string DefaultError = "Error found";

        public JsonBaseResponse()
        {
            Errors = new List<JsonError>();
        }

        [JsonPropertyOrder(-1)]
        public string Reference { get; set; }

        [JsonPropertyOrder(-1)]
        public bool Success { get; set; }

        [JsonPropertyOrder(-1)]
        public string Message { get; set; }

        [JsonPropertyOrder(-1)]
        public List<JsonError> Errors { get; set; }

        /// <summary>
        /// Appends count errors indexed 0 to count-1, all with the same text. A blank message
        /// becomes DefaultError, and a zero or negative count adds nothing. For example, ("", 3)
        /// adds indexes 0, 1 and 2, each reading "Error found". Existing entries are kept, so a
        /// second call restarts its indexes at 0 after them.
        /// </summary>
        public void SetRepeatedErrorMsg(string message, int count)
        {
            string finalMessage = string.IsNullOrWhiteSpace(message) ? DefaultError : message;
            uint finalCount = (uint)Math.Max(0, count);
            for (uint i = 0; i < finalCount; i++)
            {
                Errors.Add(new JsonError
                {
                    Index = i,
                    Message = finalMessage
                });
            }
        }
    }
}
