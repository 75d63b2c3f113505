/*
 * Maps one warehouse id to one brand id.
 */
using System.ComponentModel.DataAnnotations;

namespace JsonDataClass.HHT
{
    public class JsonWarehouseBrandMap
    {
        public int WarehouseId { get; set; }
        public int BrandId { get; set; }
    }
}
