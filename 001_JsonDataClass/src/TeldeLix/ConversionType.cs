/*
 * Two conversion kinds, QCON (0) and ECON (1), with no display labels.
 */
namespace JsonDataClass.TeldeLix
{
    public enum ConversionType
    {
        QCON,
        ECON
    }
}
