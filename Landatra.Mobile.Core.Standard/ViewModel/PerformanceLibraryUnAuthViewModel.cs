/*
 * View model adding nothing to the shared base behaviour.
 */
namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class PerformanceLibraryUnAuthViewModel : LandatraBaseViewModel
    {
        public PerformanceLibraryUnAuthViewModel()
        {
        }
    }
}
