/*
 * Carries one bin target by id and code, an existing pallet serial id, the serial ids to place,
 * container serial ids and a confirmation flag.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonPutawayPosting
    {
        public JsonPutawayPosting()
        {
            SerialId = new List<ulong>();
        }
        public int WarehouseId { get; set; }
        public int BinId { get; set; }
        public string BinCode { get; set; }
        public ulong ExistingPalletSerialId { get; set; }
        public List<ulong> SerialId { get; set; }
        /// <summary>
        /// ContainerSerialId is not created by the constructor, so it is null until assigned.
        /// </summary>
        public List<ulong> ContainerSerialId { get; set; }
        public bool IsConfirmed { get; set; }

    }
}
