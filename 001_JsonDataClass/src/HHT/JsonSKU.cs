/*
 * Describes one SKU line as shown and edited on screen. It holds item and unit ids and codes;
 * group and brand ids; batch; ordered, pending, scanned, reserved, before and after quantities;
 * order and detail ids; location; measures; and three lists for the line's serials, candidate bins
 * and recommended serials. Thirteen properties raise PropertyChanged: IsNonRFID, Batch,
 * ReservedQty, ScannedReservedQty, PendingQty, ScannedQty, BeforeQty, AfterQty, Remark, Remark2,
 * BinCode, IsComplete and HasNotRecommendedSerial. The rest are plain auto-properties, and the
 * three lists start empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace JsonDataClass.HHT
{
    public class JsonSKU : INotifyPropertyChanged
    {
        /// <summary>
        /// All three lists are created here. Replacing one later raises no event, because the list
        /// properties do not notify.
        /// </summary>
        public JsonSKU()
        {
            OrderSerialList = new List<JsonOrderSerial>();
            BinList = new List<JsonBin>();
            RecommendedSerialList = new List<JsonOrderSerial>();
        }

        #region "JSON Properties"

        /// <summary>
        /// LineNo is a plain int, with no ordering or uniqueness check in this class.
        /// </summary>
        public int LineNo { get; set; }

        public ulong ItemMasterId { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemMasterDesc { get; set; }
        public ulong ItemUomId { get; set; }
        public string ItemUomCode { get; set; }
        private bool _isNonRFID { get; set; }
        public bool IsNonRFID
        {
            get
            {
                return _isNonRFID;
            }
            set
            {
                _isNonRFID = value;
                OnPropertyChanged("IsNonRFID");
            }
        }
        public bool IsSkuActive { get; set; }
        /// <summary>
        /// Multiplier is an int here, while JsonOrderSerial.Multiplier is a string.
        /// </summary>
        public int Multiplier { get; set; }
        public string ItemGroup { get; set; }
        public int ItemGroupId { get; set; }
        public int ItemSubGroupId { get; set; }
        public int ItemSubGroup2Id { get; set; }
        public string ItemBrand { get; set; }
        public int ItemBrandId { get; set; }
        private string _batch { get; set; }
        public string Batch
        {
            get
            {
                return _batch;
            }
            set
            {
                _batch = value;
                OnPropertyChanged("Batch");
            }
        }
        /// <summary>
        /// AvailQty and OrderQty are plain, while the scanned, pending and reserved counts notify.
        /// None of them are compared or clamped in this class, and as signed ints they accept
        /// negative values.
        /// </summary>
        public int AvailQty { get; set; }
        public bool HasReserved { get; set; }
        private int _reservedQty { get; set; }
        public int ReservedQty
        {
            get
            {
                return _reservedQty;
            }
            set
            {
                _reservedQty = value;
                OnPropertyChanged("ReservedQty");
            }
        }
        /// <summary>
        /// ScannedReservedQty and ReservedQty are stored independently. The class does not link the
        /// two values.
        /// </summary>
        private int _scannedReservedQty { get; set; }
        public int ScannedReservedQty
        {
            get
            {
                return _scannedReservedQty;
            }
            set
            {
                _scannedReservedQty = value;
                OnPropertyChanged("ScannedReservedQty");
            }
        }
        public int OrderQty { get; set; }
        private int _pendingQty { get; set; }
        public int PendingQty
        {
            get
            {
                return _pendingQty;
            }
            set
            {
                _pendingQty = value;
                OnPropertyChanged("PendingQty");
            }
        }
        private int _scannedQty { get; set; }
        /// <summary>
        /// Each notifying setter stores the value and then raises PropertyChanged unconditionally.
        /// For example, setting ScannedQty from 3 to 3 still raises one event.
        /// </summary>
        public int ScannedQty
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
        /// <summary>
        /// BeforeQty and AfterQty are independent fields. AfterQty is not derived from BeforeQty
        /// and ScannedQty.
        /// </summary>
        private int _beforeQty { get; set; }
        public int BeforeQty
        {
            get
            {
                return _beforeQty;
            }
            set
            {
                _beforeQty = value;
                OnPropertyChanged("BeforeQty");
            }
        }
        private int _afterQty { get; set; }
        public int AfterQty
        {
            get
            {
                return _afterQty;
            }
            set
            {
                _afterQty = value;
                OnPropertyChanged("AfterQty");
            }
        }
        public ulong OrderId { get; set; }
        public string OrderNo { get; set; }
        /// <summary>
        /// DetailId and DetailId2 are two separate ulong ids, and this class has no link between
        /// them.
        /// </summary>
        public ulong DetailId { get; set; }
        public ulong DetailId2 { get; set; }
        private string _remark { get; set; }
        public string Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                _remark = value;
                OnPropertyChanged("Remark");
            }
        }
        private string _remark2 { get; set; }
        public string Remark2
        {
            get
            {
                return _remark2;
            }
            set
            {
                _remark2 = value;
                OnPropertyChanged("Remark2");
            }
        }
        public decimal Volume { get; set; }
        public decimal Weight { get; set; }
        public string Size { get; set; }
        public string Color { get; set; }
        public string Barcode { get; set; }
        /// <summary>
        /// UnitPrice is an int, so it holds whole numbers only.
        /// </summary>
        public int UnitPrice { get; set; }
        /// <summary>
        /// BinId, ZoneId and WarehouseId are uint here but int in JsonBin and JsonOrderSerial, so
        /// copying between them needs a cast.
        /// </summary>
        public uint BinId { get; set; }
        private string _binCode { get; set; }
        public string BinCode
        {
            get
            {
                return _binCode;
            }
            set
            {
                _binCode = value;
                OnPropertyChanged("BinCode");
            }
        }
        public uint ZoneId { get; set; }
        public string ZoneCode { get; set; }
        public uint WarehouseId { get; set; }
        public string WarehouseCode { get; set; }
        private bool _isComplete { get; set; }
        /// <summary>
        /// IsComplete is stored, not computed from PendingQty or ScannedQty.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return _isComplete;
            }
            set
            {
                _isComplete = value;
                OnPropertyChanged("IsComplete");
            }
        }
        /// <summary>
        /// ReservedFlag does not notify, unlike ReservedQty.
        /// </summary>
        public bool ReservedFlag { get; set; }

        public List<JsonOrderSerial> OrderSerialList { get; set; }
        public List<JsonBin> BinList { get; set; }
        /// <summary>
        /// RecommendedSerialList and HasNotRecommendedSerial are stored separately. Adding to the
        /// list does not update the flag.
        /// </summary>
        public List<JsonOrderSerial> RecommendedSerialList { get; set; }
        private bool _hasNotRecommendedSerial { get; set; }
        public bool HasNotRecommendedSerial
        {
            get
            {
                return _hasNotRecommendedSerial;
            }
            set
            {
                _hasNotRecommendedSerial = value;
                OnPropertyChanged("HasNotRecommendedSerial");
            }
        }
        /// <summary>
        /// RecommendationUpdatedAt is nullable, so null means no recommendation time has been
        /// recorded. This class never sets it.
        /// </summary>
        public DateTime? RecommendationUpdatedAt { get; set; }
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers are invoked only when at least one is attached.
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
