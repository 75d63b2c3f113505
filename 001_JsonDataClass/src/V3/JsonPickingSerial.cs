/*
 * Picking serial that adds who and when for three steps: picked, DO issued and issued. Each date
 * is nullable and may stay null.
 */
using System;

namespace JsonDataClass.V3
{
    public class JsonPickingSerial : JsonBaseOrderSerial
    {
        public string PickedBy { get; set; }
        public DateTime? PickedDate { get; set; }

        public string IssuedDOBy { get; set; }
        public DateTime? IssuedDODate { get; set; }

        public string IssuedBy { get; set; }
        public DateTime? IssuedDate { get; set; }
    }
}
