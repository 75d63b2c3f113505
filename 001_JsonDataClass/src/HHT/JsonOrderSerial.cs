/*
 * Describes one serialized unit. It holds its EPC and serial text, item and unit, order and
 * picking links, parent serial, bin, zone and warehouse location, physical measures and many
 * status flags. Ten status flags, IsActive through IsAcceptInvalid, and BinCode raise
 * PropertyChanged when set, so a bound row redraws when they change. The remaining flags and
 * fields are plain auto-properties, and every notifying flag starts false.
 */
using System.ComponentModel;

namespace JsonDataClass.HHT
{
    public class JsonOrderSerial : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers are invoked only if any are attached. The name passed in must match the
        /// property name for bindings to refresh.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region "Validation Flag"
        /// <summary>
        /// These are the backing values for the ten notifying flags. Each is a private
        /// auto-property that starts false.
        /// </summary>
        private bool _isActive { get; set; } = false;
        private bool _isReserved { get; set; } = false;
        private bool _isPicked { get; set; } = false;
        private bool _isTransferTransit { get; set; } = false;
        private bool _isIssued { get; set; } = false;
        private bool _isSold { get; set; } = false;
        private bool _isReceived { get; set; } = false;
        private bool _isMissing { get; set; } = false;
        private bool _isScan { get; set; } = false;
        private bool _isAcceptInvalid { get; set; } = false;
        #endregion
        #region "JSON Properties"

        /// <summary>
        /// ItemSerialId, OrderSerialId and PickingSerialId are unsigned 64-bit ids, whereas OrderId
        /// and DetailId further down are signed long. Converting between this class and the ulong
        /// order ids in other classes therefore needs an explicit cast.
        /// </summary>
        public ulong ItemSerialId { get; set; }
        public string Status { get; set; }
        public string Container { get; set; }
        /// <summary>
        /// CartonId is nullable, so null means no carton is recorded. The other id fields cannot be
        /// null, and an unset one reads 0.
        /// </summary>
        public long? CartonId { get; set; }
        public int ItemBrandId { get; set; }
        public ulong OrderSerialId { get; set; }
        public ulong PickingSerialId { get; set; }
        public string Serial { get; set; }
        public string EPC { get; set; }
        public ulong ItemMasterId { get; set; }
        public ulong ItemUomId { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemMasterDescription { get; set; }
        public string ItemUomCode { get; set; }
        public int ItemGroupId { get; set; }
        public int ItemSubGroupId { get; set; }
        public int ItemSubGroup2Id { get; set; }
        public bool IsSkuActive { get; set; }
        /// <summary>
        /// Multiplier is kept as text here, while JsonSKU.Multiplier is an int, so copying between
        /// them needs parsing.
        /// </summary>
        public string Multiplier { get; set; }
        public string Batch { get; set; }
        public bool IsPallet { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsApproved { get; set; }
        public bool IsRejected { get; set; }
        /// <summary>
        /// ParentSerialId and ParentSerial hold the parent by id and by text. They default to 0 and
        /// null when not assigned.
        /// </summary>
        public ulong ParentSerialId { get; set; }
        public string ParentSerial { get; set; }
        public int PalletTypeId { get; set; }
        public bool HasChild { get; set; }
        public bool IsNew { get; set; }
        public int BaseQty { get; set; }

        /// <summary>
        /// BinId is plain, but BinCode notifies, so only a BinCode change redraws a bound view.
        /// </summary>
        public int BinId { get; set; }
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
        public string BinType { get; set; }
        public int ZoneId { get; set; }
        public string ZoneCode { get; set; }
        public int WarehouseId { get; set; }
        public string WarehouseCode { get; set; }
        /// <summary>
        /// ReceivedDate is a string, so this class does no date parsing or format check.
        /// </summary>
        public string ReceivedDate { get; set; }
        public int EntityId { get; set; }
        public string Remark { get; set; }
        public string Remark2 { get; set; }
        /// <summary>
        /// Weight, Volume and the shelf life figures are float here, while JsonSKU keeps Volume and
        /// Weight as decimal.
        /// </summary>
        public float Weight { get; set; }
        public float Volume { get; set; }
        public float ShelfLife { get; set; }
        public float ShelfLifeRemaining { get; set; }
        public long DetailId { get; set; }
        public long OrderId { get; set; }
        public string OrderNo { get; set; }

        /// <summary>
        /// Each notifying flag setter stores the value and raises PropertyChanged with its own name
        /// unconditionally, even when the value does not change. For example, setting IsScan to
        /// true twice raises two events.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }

            set
            {
                _isActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        public bool IsReserved
        {
            get
            {
                return _isReserved;
            }

            set
            {
                _isReserved = value;
                OnPropertyChanged("IsReserved");
            }
        }

        public bool IsPicked
        {
            get
            {
                return _isPicked;
            }

            set
            {
                _isPicked = value;
                OnPropertyChanged("IsPicked");
            }
        }

        public bool IsTransferTransit
        {
            get
            {
                return _isTransferTransit;
            }

            set
            {
                _isTransferTransit = value;
                OnPropertyChanged("IsTransferTransit");
            }
        }

        public bool IsIssued
        {
            get
            {
                return _isIssued;
            }

            set
            {
                _isIssued = value;
                OnPropertyChanged("IsIssued");
            }
        }

        public bool IsSold
        {
            get
            {
                return _isSold;
            }

            set
            {
                _isSold = value;
                OnPropertyChanged("IsSold");
            }
        }

        public bool IsReceived
        {
            get
            {
                return _isReceived;
            }

            set
            {
                _isReceived = value;
                OnPropertyChanged("IsReceived");
            }
        }

        public bool IsMissing
        {
            get
            {
                return _isMissing;
            }

            set
            {
                _isMissing = value;
                OnPropertyChanged("IsMissing");
            }
        }
        public bool IsScan
        {
            get
            {
                return _isScan;
            }

            set
            {
                _isScan = value;
                OnPropertyChanged("IsScan");
            }
        }

        public bool IsAcceptInvalid
        {
            get
            {
                return _isAcceptInvalid;
            }

            set
            {
                _isAcceptInvalid = value;
                OnPropertyChanged("IsAcceptInvalid");
            }
        }

        /// <summary>
        /// These six flags raise no change event, so a view bound to them is not refreshed if they
        /// are set after display.
        /// </summary>
        public bool IsVirtual { get; set; }
        public bool IsPendingAdj { get; set; }
        public bool IsWriteOff { get; set; }
        public bool IsDisposed { get; set; }
        public bool IsPendingSorting { get; set; }
        public bool IsNonRFID { get; set; }
        #endregion
    }
}
