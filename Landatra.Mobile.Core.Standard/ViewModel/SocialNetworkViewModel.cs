/*
 * Adds nothing to AuthenticationBaseViewModel beyond passing it the permission service.
 */
using Landatra.Mobile.Core.Standard.Interface.Service;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class SocialNetworkViewModel : AuthenticationBaseViewModel
    {
        public SocialNetworkViewModel(IPermissionService permissionService) : base(permissionService)
        {
        }
    }
}
