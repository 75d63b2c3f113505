/*
 * Carries scan totals for all time, today and the last hour as doubles, with the total and
 * connected reader counts.
 */
namespace IxnoTec.Core.Models
{
    public class ReaderServiceInformation
    {
        public double TotalScanned { get; set; }
        public double TodayTotalScanned { get; set; }
        public double LastHourTotalScanned { get; set; }
        public int TotalReaders { get; set; }
        public int ConnectedReaders { get; set; }
    }
}
