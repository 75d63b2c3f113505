/*
 * An order record that carries single and plural forms of its keys (OrderId and OrderIds, OrderNo
 * and OrderNos, PalletSerial and PalletSerials), plus vehicle data, status flags and from and to
 * locations. Only RowCheck raises PropertyChanged. Every other property is an auto-property whose
 * changes a bound view does not see.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace JsonDataClass.V2
{
    public class JsonOrder : INotifyPropertyChanged
    {
        private bool _rowCheck = false;

        public bool RowCheck
        {
            get { return _rowCheck; }
            set
            {
                _rowCheck = value;
                OnPropertyChanged("RowCheck");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public long OrderId { get; set; }
        public int IntegrationKey { get; set; }
        public string Transporter { get; set; }
        /// <summary>
        /// No constructor creates OrderIds, OrderNos or PalletSerials, so each stays null until
        /// assigned. Vehicle also stays null until assigned.
        /// </summary>
        public List<long> OrderIds { get; set; }
        public string OrderNo { get; set; }
        public List<string> OrderNos { get; set; }
        public JsonVehicle Vehicle { get; set; }
        public string VehicleNo { get; set; }
        public string VehicleDescription { get; set; }
        public string ReservationNo { get; set; }
        public string ReservationNos { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public string Remark { get; set; }
        public bool IsClosed { get; set; }
        public bool IsIssued { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsPosted { get; set; }
        public string FromLocation { get; set; }
        public string ToLocation { get; set; }
        public int TotalPallet { get; set; }
        public List<int> PalletSerials { get; set; }
        public int PalletSerial { get; set; }
    }
}
