/*
 * Posting form of an order: its id plus slimmed line entries, each carrying its serials as
 * strings. The line list starts empty.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JsonDataClass.HHT
{
    public class JsonOrderPostingDetail
    {
        public JsonOrderPostingDetail()
        {
            this.OrderDetailList = new List<JsonItemPostingDetail>();
        }

        #region "JSON Properties"

        [Required(ErrorMessage = "Order ID is required")]
        public ulong OrderId { get; set; }
        public List<JsonItemPostingDetail> OrderDetailList { get; set; }

        #endregion
    }
}
