/*
 * Backs the privacy policy screen with base view model behaviour only.
 */
namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class PrivacyPolicyViewModel : LandatraBaseViewModel
    {
    }
}
