/*
 * Holds four renewal values: an end date, a grace period count, a days-to-renew count and a user
 * id.
 */
using System;

namespace JsonDataClass.Subscription
{
    public class RenewLicenseDetails
    {
        public DateTime EndDate { get; set; }

        public int LastGracePeriod { get; set; }

        public int DaysToRenew { get; set; }

        public int IdUser { get; set; }
    }
}
