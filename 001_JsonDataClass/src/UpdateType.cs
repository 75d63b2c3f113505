/*
 * Update kinds whose EnumMember values supply the strings that Newtonsoft's StringEnumConverter
 * writes and reads; members without one use their own names.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JsonDataClass
{
    public enum UpdateType
    {
        [EnumMember(Value = "Update")]
        [JsonConverter(typeof(StringEnumConverter))]
        Update,

        [EnumMember(Value = "Cancel")]
        [JsonConverter(typeof(StringEnumConverter))]
        Cancel,

        [EnumMember(Value = "Close")]
        [JsonConverter(typeof(StringEnumConverter))]
        Close,

        /// <summary>
        /// When converted as a string, Posting is written and parsed as "Unknown".
        /// </summary>
        [EnumMember(Value = "Unknown")]
        [JsonConverter(typeof(StringEnumConverter))]
        Posting,

        Deactivate,
        Reactivate

    }
}
