/*
 * An empty view model deriving from LandatraBaseViewModel; it adds no members.
 */
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Core.Standard.Model
{
    public class TermsAndConditionViewModelcs : LandatraBaseViewModel
    {
        public TermsAndConditionViewModelcs()
        {
        }
    }
}
