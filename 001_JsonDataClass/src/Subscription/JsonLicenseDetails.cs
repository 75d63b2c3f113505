/*
 * Carries a license reply. Success and Message report the outcome, and ExpiryDate and Days give
 * the term. Three lists hold entity codes, location codes and usernames.
 */
using System;
using System.Collections.Generic;

namespace JsonDataClass.Subscription
{
    public class JsonLicenseDetails
    {
        /// <summary>
        /// The lists start empty, so a reply missing any of them can still be looped over without
        /// null checks.
        /// </summary>
        public JsonLicenseDetails()
        {
            EntityList = new List<EntityDetails>();
            LocationList = new List<LocationDetails>();
            UserList = new List<UserDetails>();
        }
        public bool Success { get; set; }
        public string Message { get; set; }
        public DateTime ExpiryDate { get; set; }
        public List<EntityDetails> EntityList { get; set; }
        public List<LocationDetails> LocationList { get; set; }
        public List<UserDetails> UserList { get; set; }
        public string LicenseKey { get; set; }
        public string Name { get; set; }
        public decimal Days { get; set; }
    }
}
