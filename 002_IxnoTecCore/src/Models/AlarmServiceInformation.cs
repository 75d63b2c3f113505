/*
 * Holds alarm totals for today and for the last hour, plus the time of the latest alarm.
 */
using System;

namespace IxnoTec.Core.Models
{
    public class AlarmServiceInformation
    {
        public double TodayTotalAlarm { get; set; }
        public double LastHourTotalAlarm { get; set; }
        public DateTime LastAlarm { get; set; }
    }
}
