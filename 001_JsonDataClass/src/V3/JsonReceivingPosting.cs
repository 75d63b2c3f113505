/*
 * Receiving request carrying an Action string and a list of receiving records that the constructor
 * creates empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonReceivingPosting
    {
        public JsonReceivingPosting()
        {
            Details = new List<JsonReceiving>();
        }

        public string Action { get; set; }
        public List<JsonReceiving> Details { get; set; }
    }
}
