/*
 * Two quarantine categories; QUARANTINE is 0 and so is the default value.
 */
namespace JsonDataClass.TeldeLix
{
    public enum QuarantineType
    {
        QUARANTINE,
        SALES_RETURN
    }
}
