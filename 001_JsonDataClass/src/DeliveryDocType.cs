/*
 * Delivery document kinds; Auto is 0, so it is the type's default value.
 */
namespace JsonDataClass
{
    public enum DeliveryDocType
    {
        Auto = 0,
        Picking,
        Issuance
    }
}
