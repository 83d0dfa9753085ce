/*
 * Exposes the feedback link, read once from the static data service at construction.
 */
using Landatra.Mobile.Core.Standard.Interface.Service;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class SendFeedbackViewModel : LandatraBaseViewModel
    {
        public SendFeedbackViewModel(IStaticDataService staticDataService)
        {
            Link = staticDataService.GetFeebackLink();
        }

        public string Link { get; set; }
    }
}
