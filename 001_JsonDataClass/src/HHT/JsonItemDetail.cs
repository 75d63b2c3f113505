/*
 * Describes one order line: the order and line ids, item and unit ids with their codes, the
 * ordered, pending and scanned quantities, a remark and the line's serial records. Only ScannedQty
 * raises PropertyChanged, so a bound view refreshes when the scan count changes, while the other
 * properties update without notice.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace JsonDataClass.HHT
{
    public class JsonItemDetail : INotifyPropertyChanged
    {
        public JsonItemDetail()
        {
            OrderSerialList = new List<JsonOrderSerial>();
        }

        #region "JSON Properties"

        public ulong OrderId { get; set; }
        public string OrderNo { get; set; }
        public ulong OrderDetailId { get; set; }
        public ulong ItemMasterId { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemMasterDesc { get; set; }
        public ulong ItemUomId { get; set; }
        public string ItemUomCode { get; set; }
        public uint OrderQty { get; set; }
        public uint PendingQty { get; set; }
        private uint _scannedQty { get; set; }

        /// <summary>
        /// The setter stores the value and notifies even when the value is unchanged. Because the
        /// type is uint, the count can never drop below zero.
        /// </summary>
        public uint ScannedQty
        {
            get
            {
                return _scannedQty;
            }
            set
            {
                _scannedQty = value;
                OnPropertyChanged("ScannedQty");
            }
        }
        public string Remark { get; set; }
        public List<JsonOrderSerial> OrderSerialList { get; set; }

        #endregion


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When no handler is attached, this does nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
