/*
 * Groups an order's id and number with its line items as JsonItemDetail objects. The constructor
 * gives an empty line list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace JsonDataClass.HHT
{
    public class JsonOrderDetail : INotifyPropertyChanged
    {
        public JsonOrderDetail()
        {
            this.OrderDetailList = new List<JsonItemDetail>();
        }

        #region "JSON Properties"

        /// <summary>
        /// Required is enforced only when a validator is run on the object.
        /// </summary>
        [Required(ErrorMessage = "Order ID is required")]
        public ulong OrderId { get; set; }
        [Required(ErrorMessage = "Order number is required")]
        public string OrderNo { get; set; }

        /// <summary>
        /// Each line object raises its own ScannedQty notifications. Replacing the whole list
        /// raises nothing.
        /// </summary>
        public List<JsonItemDetail> OrderDetailList { get; set; }

        #endregion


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
