/*
 * Customer lookup row holding a numeric id, code, description, phone number and the first address
 * line.
 */
using System.ComponentModel.DataAnnotations;

namespace JsonDataClass.HHT
{
    public class JsonCustomerDetail
    {
        public int CustomerId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string PhoneNo { get; set; }
        public string AddressLine1 { get; set; }
    }
}
