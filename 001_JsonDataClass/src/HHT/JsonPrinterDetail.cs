/*
 * Printer lookup row holding a numeric id and a code.
 */
using System.ComponentModel.DataAnnotations;

namespace JsonDataClass.HHT
{
    public class JsonPrinterDetail
    {
        public int PrinterId { get; set; }
        public string Code { get; set; }
    }
}
