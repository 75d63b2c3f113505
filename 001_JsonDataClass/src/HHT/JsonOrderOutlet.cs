/*
 * Pairs an order id with an inventory-tracking flag.
 */
using System.ComponentModel.DataAnnotations;

namespace JsonDataClass.HHT
{
    public class JsonOrderOutlet
    {
        public ulong OrderId { get; set; }
        public bool IsTrackInventory { get; set; }
    }
}
