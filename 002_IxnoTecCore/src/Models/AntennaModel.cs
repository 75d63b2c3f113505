/*
 * Carries one antenna's configuration and runtime status as plain settable properties, with no
 * logic of its own.
 */
using System.Collections.Generic;

namespace IxnoTec.Core.Models
{
    public class AntennaModel
    {
        public ushort AntennaId { get; set; }
        public List<string> Name { get; set; }
        public bool IsEnabled { get; set; }
        public decimal Power { get; set; }
        public bool IsConnected { get; set; }
        public int HoldSec { get; set; }
        public int TagCount { get; set; }
        public int Rssi { get; set; }
        public int Mode { get; set; }
        public string Location { get; set; }
        public string EpcPattern { get; set; }
        /// <summary>
        /// Marks that an offline notice was already raised for this antenna; nothing here sets or
        /// resets it.
        /// </summary>
        public bool AntennaOfflineNotified { get; set; }
    }
}
