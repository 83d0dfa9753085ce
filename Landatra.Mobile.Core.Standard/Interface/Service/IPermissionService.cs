/*
 * Location access contract: it checks permission and location-services state, some checks
 * synchronously and some asynchronously, sets up permission handling for a PermissionViewModel,
 * and reads the current position, synchronously or asynchronously, and the country code.
 */
using System.Threading.Tasks;
using Landatra.Mobile.Core.Standard.Model;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Core.Standard.Interface.Service
{
    public interface IPermissionService
    {
        bool IsLocationPermissionGranted();
        Task<bool> IsLocationEnablePermissionGranted();

        bool IsLocationPermissionModifiable();

        void InitializeLocationPermission(PermissionViewModel permissionViewModel);
        Location GetCurrentLocation();
       string GetCurrentCountryCode();
       Task<bool> IsLocationAccessNeedToOn();
       bool HasLocationAccess();

       Task<Location> GetCurrentLocationAsync();
    }
}
