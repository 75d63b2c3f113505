/*
 * Describes an order as it is listed and selected on screen. It holds the order number, ids,
 * reference, courier, zone, three remarks and a type, plus targeting id lists for items, sub
 * groups, groups, brands, parent serials, bins and zones, and several required-bin and container
 * flags. Five properties raise PropertyChanged so that a bound list can redraw a row: Remark2,
 * Background, Label, IsSelected and GeneralFlag. Every other property is a plain auto-property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonDataClass.HHT
{
    public class JsonOrder : INotifyPropertyChanged
    {
        /// <summary>
        /// The constructor creates seven of the nine id lists. TargetItemBrandList and
        /// TargetParentSerialList are not created here and stay null until assigned, so check them
        /// before use.
        /// </summary>
        public JsonOrder()
        {
            TargetItemMasterList = new List<int>();
            TargetItemSubGroup2List = new List<int>();
            TargetItemSubGroupList = new List<int>();
            TargetItemGroupList = new List<int>();
            TargetBinList = new List<int>();
            TargetZoneList = new List<int>();
            ZoneRefIdList = new List<ulong>();
        }

        #region "JSON Properties"
        /// <summary>
        /// The Required attributes only take effect when a validator such as
        /// Validator.TryValidateObject is run against the instance.
        /// </summary>
        [Required(ErrorMessage = "Order number is required")]
        public string OrderNo { get; set; }

        [Required(ErrorMessage = "Order ID is required")]
        public ulong OrderId { get; set; }
        public string OrderReference { get; set; }
        public string Courier { get; set; }

        /// <summary>
        /// This value is derived on each read and is true only when Courier contains a
        /// non-whitespace character. For example, null, empty or three spaces give false, while
        /// "X1" gives true. It raises no change event of its own.
        /// </summary>
        public bool HasCourier => !string.IsNullOrWhiteSpace(Courier);
        public ulong OrderRefId { get; set; }
        public string ZoneId { get; set; }
        public ulong ZoneRefId { get; set; }
        /// <summary>
        /// Remark, Remark2 and Remark3 start as "-" rather than null, so an unset remark still
        /// shows a placeholder.
        /// </summary>
        public string Remark { get; set; } = "-";

        private string _remark2 { get; set; } = "-";
        /// <summary>
        /// The setter stores the value and raises PropertyChanged every time, even when the value
        /// is the same.
        /// </summary>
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
        public string Remark3 { get; set; } = "-";
        public string Type { get; set; }
        /// <summary>
        /// ZoneRefIdList holds ulong ids, the Target lists hold int ids, and TargetParentSerialList
        /// holds long ids.
        /// </summary>
        public List<ulong> ZoneRefIdList { get; set; }
        public List<int> TargetItemMasterList { get; set; }
        public List<int> TargetItemSubGroup2List { get; set; }
        public List<int> TargetItemSubGroupList { get; set; }
        public List<int> TargetItemGroupList { get; set; }
        public List<int> TargetItemBrandList { get; set; }
        public List<long> TargetParentSerialList { get; set; }
        public List<int> TargetBinList { get; set; }
        public List<int> TargetZoneList { get; set; }
        public bool IsRequiredBin { get; set; }
        public bool IsRequiredRFIDBin { get; set; }
        public bool IsRequiredNonRFIDBin { get; set; }
        public bool IsRequiredContainer { get; set; }

        public int OrderWarehouseId { get; set; }

        public bool EntityStockTake { get; set; }

        //--Record Indicator for showing in list
        private string _background { get; set; }
        /// <summary>
        /// Setting Background, Label, IsSelected or GeneralFlag raises PropertyChanged with the
        /// property's own name, which a bound list row uses to redraw itself. IsSelected and
        /// GeneralFlag default to false.
        /// </summary>
        public string Background
        {
            get
            {
                return _background;
            }
            set
            {
                _background = value;
                OnPropertyChanged("Background");
            }
        }
        private string _label { get; set; }
        public string Label
        {
            get
            {
                return _label;
            }
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }
        private bool _isSelected { get; set; } = false;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        public bool IsManual { get; set; }
        private bool _generalFlag { get; set; } = false;
        public bool GeneralFlag
        {
            get
            {
                return _generalFlag;
            }
            set
            {
                _generalFlag = value;
                OnPropertyChanged("GeneralFlag");
            }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers are called only when at least one is attached. With none attached, the method
        /// returns without doing anything.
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
