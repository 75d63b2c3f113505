/*
 * Vehicle number plus a list of EPC strings, which stays null until assigned.
 */
using System.Collections.Generic;

namespace JsonDataClass.V2
{
    public class JsonVehicle
    {
        public List<string> VehicleEpc { get; set; }
        public string VehicleNo { get; set; }
    }
}
