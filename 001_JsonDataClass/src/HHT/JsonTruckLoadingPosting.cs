/*
 * Truck loading posting: a warehouse, a vehicle id, and the serial ids loaded, with the id list
 * created empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonTruckLoadingPosting
    {
        public JsonTruckLoadingPosting()
        {
            SerialIdDetails = new List<ulong>();
        }

        public int WarehouseId { get; set; }
        public int VehicleId { get; set; }
        public List<ulong> SerialIdDetails { get; set; }
    }
}
