/*
 * Holds one entity code, the element type of JsonLicenseDetails.EntityList.
 */
namespace JsonDataClass.Subscription
{
    public class EntityDetails
    {
        public string Code { get; set; }
    }
}
