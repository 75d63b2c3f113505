/*
 * Models orders for display and delivery processing. JsonItemOrder and JsonItemOrderMinimum raise
 * PropertyChanged when their selection property is set, and the minimum form also raises it for
 * its background colour, so data-bound views can refresh that row. Their other properties raise
 * nothing. JsonSqlDeliveryOrder nests detail lines and each detail nests serials, with every
 * nested list created empty by its constructor. JsonItemOrderList wraps a list of orders in the
 * same way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace JsonDataClass
{
    public class JsonItemOrderList
    {
        public JsonItemOrderList()
        {
            OrderLists = new List<JsonItemOrder>();
        }

        public List<JsonItemOrder> OrderLists { get; set; }
    }

    public class JsonItemOrder : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for RowCheck; it starts false, so a new order is unchecked.
        /// </summary>
        private bool _rowCheck = false;

        public JsonItemOrder()
        {
            OrderDetails = new List<JsonItemOrderDetails>();
        }

        public bool RowCheck
        {
            get { return _rowCheck; }
            // Raises the event on every assignment, even when the value does not change, so
            // setting true twice sends two notifications.
            set
            {
                _rowCheck = value;
                // This string must match the property name. If the property is renamed without
                // changing the string, listeners stop seeing updates.
                OnPropertyChanged("RowCheck");
            }
        }
        public string OrderNo { get; set; }
        public string DOrderNo { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        public string OrderDetail { get; set; }
        public string Remark { get; set; }
        public string SupplierCode { get; set; }
        public string OrderBy { get; set; }
        public DateTime DeliveryDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public long ReceivingId { get; set; }
        /// <summary>
        /// These quantities are ints, and nothing checks that RemainingQty equals OrderQty minus
        /// ReceivedQty.
        /// </summary>
        public int SkuQty { get; set; }
        public int OrderQty { get; set; }
        public int GeneratedQty { get; set; }
        public int PrintedQty { get; set; }
        public int ReceivedQty { get; set; }
        public int RemainingQty { get; set; }
        public bool IsCompleted { get; set; }
        public decimal TotalAmtRMB { get; set; }
        public decimal TotalLandedCost { get; set; }       
        public int TotalGenerated { get; set; }
        public int TotalPrinted { get; set; }
        public bool IsClosed { get; set; }
        public bool IsPosted { get; set; }
        /// <summary>
        /// PostedDate and ClosedDate are nullable and stay null until set. DeliveryDate and
        /// CreatedDate cannot be null and default to DateTime.MinValue.
        /// </summary>
        public DateTime? PostedDate { get; set; }
        public DateTime? ClosedDate { get; set; }
        public string WarehouseCode { get; set; }
        public List<JsonItemOrderDetails> OrderDetails { get; set; }
        public string ReservationNo { get; set; }
        public string FromLocation { get; set; }
        public string ToLocation { get; set; }

        #region Firebase Notification Order
        public string Entity { get; set; }
        public long OrderId { get; set; }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Raising the event with no subscribers would throw a NullReferenceException, so this
            // check skips it when nothing is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class JsonSqlDeliveryOrder
    {
        public JsonSqlDeliveryOrder()
        {
            OrderDetails = new List<JsonSqlDeliveryOrderDetails>();
        }
        public string DeliveryOrderNo { get; set; }
        public string OrderNo { get; set; }
        public List<JsonSqlDeliveryOrderDetails> OrderDetails { get; set; }
    }

    public class JsonSqlDeliveryOrderDetails
    {
        public JsonSqlDeliveryOrderDetails()
        {
            SerialList = new List<JsonSqlDeliveryOrderSerial>();
        }
        /// <summary>
        /// DetailId is a long while DetailKey is an int; they are separate keys and neither is
        /// derived from the other.
        /// </summary>
        public long DetailId { get; set; }
        public int DetailKey { get; set; }
        public int PendingQty { get; set; }
        public List<JsonSqlDeliveryOrderSerial> SerialList { get; set; }
    }

    public class JsonSqlDeliveryOrderSerial
    {
        public long ItemSerialId { get; set; }
        public string SupplierSerial { get; set; }
        public int Qty { get; set; }
        /// <summary>
        /// Qty and UomMultiplier are stored separately. A base-unit count, such as Qty 3 with a
        /// multiplier of 12 giving 36, must be worked out by the caller.
        /// </summary>
        public int UomMultiplier { get; set; }
    }

    public class JsonItemOrderMinimum : INotifyPropertyChanged
    {
        private bool _isSelected = false;
        /// <summary>
        /// The background starts as the colour string #303030 until a caller assigns another.
        /// </summary>
        private string _background = "#303030";

        public string OrderNo { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // As with RowCheck, this notifies on every set, and the literal must match the
                // property name.
                OnPropertyChanged("IsSelected");
            }
        }

        public string Background
        {
            get { return _background; }
            set
            {
                // Any string is accepted; no check confirms that it is a valid colour.
                _background = value;
                OnPropertyChanged("Background");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
