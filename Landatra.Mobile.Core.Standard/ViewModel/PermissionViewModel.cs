/*
 * Runs the location permission screen: the constructor hands this view model to the permission
 * service's location setup, Prepare or Init stores the incoming PresentationParams, and
 * OnPermissionFinish passes control to the base class's location-finish handling.
 */
using System;
using MvvmCross.Navigation;
using Landatra.Mobile.Core.Standard.Interface;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class PermissionViewModel : AuthenticationBaseViewModel
    {
        public PermissionViewModel(IPermissionService permissionService):base(permissionService)
        {
            permissionService.InitializeLocationPermission(this);
        }

        public void Init(PresentationParams presentationParams)
        {
            // Any exception is written to the console and rethrown unchanged.
            try
            {
                PresentationParams = presentationParams;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        public override void Prepare(IParam parameter)
        {
            if (parameter is PresentationParams presentationParams)
                PresentationParams = presentationParams;
        }

        public void OnPermissionFinish()
        {
            OnLocationPermissionFinish();
        }
    }
}
