/*
 * A detail line for one item: order, display, generated, received, picked, discrepancy and
 * remaining quantities, plus identifiers, flags and a display colour. It implements
 * INotifyPropertyChanged so a bound view can refresh. Only the properties backed by a private
 * field raise the event: RowCheck, the eight quantity properties, IsRfid and BoxColor.
 * Auto-properties such as Multiplier, RemainingGenerated, Description and IsFA change silently, so
 * a binding to them keeps the value it first read.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace JsonDataClass.V2
{
    public class JsonDetail : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts false, so a new row is unchecked until RowCheck is assigned.
        /// </summary>
        private bool _rowCheck = false;
        /// <summary>
        /// Starts as "#000000", so BoxColor returns a non-null string before any assignment.
        /// </summary>
        private string _boxColor = "#000000";
        private decimal _orderQty;
        private decimal _displayQty;
        private decimal _generatedQty;
        private decimal _receivedQty;
        private decimal _pickedQty;
        private decimal _discrepancyQty;
        private decimal _displayPickedQty;
        private decimal _remainingQty;
        /// <summary>
        /// This field is public. Writing it directly changes IsRfid without raising
        /// PropertyChanged, so assign through the IsRfid property when listeners must see the
        /// change.
        /// </summary>
        public bool? _isRfid;

        public JsonDetail()
        {
            // SkuMapList starts as an empty list, so Add works on a new instance. A caller or
            // deserializer can still set it to null.
            SkuMapList = new List<string>();
        }

        public bool RowCheck
        {
            get { return _rowCheck; }
            // This setter, like every notifying setter below, raises PropertyChanged on each
            // assignment, even when the new value equals the old one.
            set
            {
                _rowCheck = value;
                // The string must match the property name exactly, because listeners compare on
                // it. Renaming a property without changing its string leaves bound views stale.
                OnPropertyChanged("RowCheck");
            }
        }

        public long DetailId { get; set; }
        public decimal Multiplier { get; set; }

        public decimal OrderQty
        {
            get { return _orderQty; }
            set
            {
                _orderQty = value;
                OnPropertyChanged("OrderQty");
            }
        }

        public decimal DisplayQty
        {
            get { return _displayQty; }
            set
            {
                _displayQty = value;
                OnPropertyChanged("DisplayQty");
            }
        }

        public decimal GeneratedQty
        {
            get { return _generatedQty; }
            set
            {
                _generatedQty = value;
                OnPropertyChanged("GeneratedQty");
            }
        }

        public decimal ReceivedQty
        {
            get { return _receivedQty; }
            set
            {
                _receivedQty = value;
                OnPropertyChanged("ReceivedQty");
            }
        }

        public decimal PickedQty
        {
            get { return _pickedQty; }
            set
            {
                _pickedQty = value;
                OnPropertyChanged("PickedQty");
            }
        }

        public decimal DiscrepancyQty
        {
            get { return _discrepancyQty; }
            set
            {
                _discrepancyQty = value;
                OnPropertyChanged("DiscrepancyQty");
            }
        }

        public decimal DisplayPickedQty
        {
            get { return _displayPickedQty; }
            set
            {
                _displayPickedQty = value;
                OnPropertyChanged("DisplayPickedQty");
            }
        }

        public decimal RemainingQty
        {
            get { return _remainingQty; }
            set
            {
                _remainingQty = value;
                OnPropertyChanged("RemainingQty");
            }
        }

        public string Description { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemUomCode { get; set; }
        public string OrderNo { get; set; }
        public string CtnNo { get; set; }
        public string Remark { get; set; }

        public int LineNo { get; set; }
        public int ItemMasterId { get; set; }
        public int ItemUomId { get; set; }

        public bool? IsRfid
        {
            get { return _isRfid; }
            set
            {
                _isRfid = value;
                OnPropertyChanged("IsRfid");
            }
        }

        public bool? IsFA { get; set; }
        public bool IsInvalid { get; set; }
        public bool IsExcess { get; set; }

        public string BoxColor
        {
            get { return _boxColor; }
            set
            {
                _boxColor = value;
                OnPropertyChanged("BoxColor");
            }
        }

        public decimal RemainingGenerated { get; set; }
        public long OrderId { get; set; }
        public string Batch { get; set; }

        public List<string> SkuMapList { get; set; }
        public System.DateTime UpdatedDate { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call raises nothing and throws nothing when no handler is attached.
        /// Because the method is protected virtual, a subclass can override it to act on every
        /// change.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
