/*
 * Five preset look-back ranges, shortest (Last2Weeks, 0) to longest (Last1Year, 4).
 */
namespace JsonDataClass.Standard
{
    public enum DashboardDateRangeType
    {
        Last2Weeks,
        Last1Month,
        Last3Months,
        Last6Months,
        Last1Year
    }
}
