/*
 * Carries the total syncs, today's syncs and the failed syncs as doubles, plus the time of the
 * last sync.
 */
using System;

namespace IxnoTec.Core.Models
{
    public class SyncServiceInformation
    {
        public double TotalSync { get; set; }
        public double TodayTotalSync { get; set; }
        public double FailedSync { get; set; }
        public DateTime LastSync { get; set; }
    }
}
