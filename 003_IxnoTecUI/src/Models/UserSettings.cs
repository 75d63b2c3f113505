/*
 * Settings record for the UI: account credentials and tokens, server and local endpoints, an
 * expiry date, a store code, feature switches, and update sources with their version strings.
 */
using System;

namespace IxnoTec.UI.Models
{
    public class UserSettings
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }

        public string Token { get; set; }
        public string ApiKey { get; set; }

        public string ServerHost { get; set; }
        public int ServerPort { get; set; }

        public string LocalHost { get; set; }
        public int LocalPort { get; set; }

        public DateTime ValidTill { get; set; }

        public string StoreCode { get; set; }

        public bool AutoLogin { get; set; }
        public bool EnableLocalSync { get; set; }
        public bool EnableAutoMarkSold { get; set; }

        /// <summary>
        /// Set by the initializer on every new instance, so a deserializer that constructs the
        /// object and finds no value keeps 5.
        /// </summary>
        public int AutoMarkSoldIntervalSeconds { get; set; } = 5; // default 5 seconds

        public string UpdateUrl { get; set; }
        public string ApiUpdateUrl { get; set; }
        public string Version { get; set; }
        public string ApiVersion { get; set; }

    }
}
