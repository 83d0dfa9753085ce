/*
 * Realm-stored pair of link strings for the about and feedback pages.
 */
using Realms;

namespace Landatra.Mobile.Database.Standard.Models
{
    public class StaticLinksRm: RealmObject
    {
        public string AboutUsLink { get; set; }
        public string FeedbackLink { get; set; }
    }
}
