/*
 * Realm-persisted record pairing a stored access token with its role string.
 */
using Realms;

namespace Landatra.Mobile.Database.Standard.Models
{
    public class AuthenticationModelRm : RealmObject
    {
        [Preserve]
        public string AccessToken { get; set; }
        [Preserve]
        public string Role { get; set; }
    }
}
