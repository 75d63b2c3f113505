/*
 * Three period granularities, implicitly numbered 0 (Daily) to 2 (Yearly).
 */
namespace JsonDataClass.Standard
{
    public enum AnalyticProcessType
    {
        Daily,
        Monthly,
        Yearly
    }
}
