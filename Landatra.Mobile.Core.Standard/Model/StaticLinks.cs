/*
 * The about-us and feedback links that StaticDataService downloads and stores.
 */
namespace Landatra.Mobile.Core.Standard.Model
{
    public class StaticLinks
    {
        public string AboutUsLink { get; set; }

        public string FeedbackLink { get; set; }
    }
}
