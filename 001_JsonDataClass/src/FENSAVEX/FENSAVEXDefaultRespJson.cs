/*
 * Minimal reply shape carrying only a code string and a message string.
 */
namespace JsonDataClass.FENSAVEX
{
    public class FENSAVEXDefaultRespJson
    {
        public string code { get; set; }
        public string message { get; set; }
    }
}
