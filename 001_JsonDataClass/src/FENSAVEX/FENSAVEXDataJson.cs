/*
 * Inventory query body with a query type and SKU codes. The constructor creates StoreInfo and
 * UserInfo, but skuCodes stays null until set.
 */
namespace JsonDataClass.FENSAVEX
{
    public class FENSAVEXDataJson
    {
        public FENSAVEXDataJson() 
        { 
            this.StoreInfo = new StoreInfo();
            this.UserInfo = new UserInfo();
        }
        public int queryType { get; set; }
        public string[] skuCodes { get; set; }
        public StoreInfo StoreInfo { get; set; }
        public UserInfo UserInfo { get; set; }
    }
}
