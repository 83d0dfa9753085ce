/*
 * Holds no state or behaviour beyond its LandatraBaseViewModel base.
 */
namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class TermsConditionsViewModel : LandatraBaseViewModel
    {
        public TermsConditionsViewModel()
        {
        }
    }
}
