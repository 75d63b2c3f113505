/*
 * Holds one username, the element type of JsonLicenseDetails.UserList.
 */
namespace JsonDataClass.Subscription
{
    public class UserDetails
    {
        public string Username { get; set; }
    }
}
