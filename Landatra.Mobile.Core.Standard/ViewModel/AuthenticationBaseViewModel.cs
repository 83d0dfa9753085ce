/*
 * Shared base for screens that sign the user in and then send them on. A Facebook or Apple login
 * calls the authentication service, may replace PresentationParams, and then calls GoToHome.
 * GoToHome either opens the permission screen with those params or moves straight to
 * OnLocationPermissionFinish. That method picks the next screen from the location permission, the
 * demo flag and PresentationParams.
 */
using MvvmCross;
using MvvmCross.Navigation;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Exceptions;
using Landatra.Mobile.Core.Standard.Interface;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Landatra.Mobile.Core.Standard.Model;
using System;
using System.Collections.Generic;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class AuthenticationBaseViewModel : LandatraBaseViewModel
    {
        private readonly IPermissionService _permissionService;
        /// <summary>
        /// Describes where to go after sign-in, including the name of the success view model's
        /// type. When it is null, sign-in leads to HomeViewModel.
        /// </summary>
        public PresentationParams PresentationParams;

        private IAuthenticationRepository _authenticationRepository;

        #region  Constructor

        public AuthenticationBaseViewModel(IPermissionService permissionService)
        {
            _permissionService = permissionService;
            // The repository comes from the container instead of the constructor, so subclasses
            // only need to pass the permission service.
            _authenticationRepository= Mvx.IoCProvider.Resolve<IAuthenticationRepository>();
        }

        #endregion


        /// <summary>
        /// Stores the parameters that GoToHome and OnLocationPermissionFinish read later.
        /// </summary>
        public void Init(PresentationParams presentationParams)
        {
            PresentationParams = presentationParams;
        }

        /// <summary>
        /// When the location permission can still be changed, the permission screen is opened with
        /// PresentationParams, and this method does not finish the sign-in flow itself.
        /// </summary>
        public async void GoToHome()
        {
            
            if (_permissionService.IsLocationPermissionModifiable())
            {
                // Awaits the navigation, then returns so the finish step is not run here.
                await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<PermissionViewModel, IParam>(PresentationParams);
                return;
            }

            OnLocationPermissionFinish();
        }

        /// <summary>
        /// Users with location granted who are not demo users go to the success screen named in
        /// PresentationParams, or to HomeViewModel when no such screen is named. All other users go
        /// to AllLocationViewModel, with the welcome screen's name passed along.
        /// </summary>
        public async void OnLocationPermissionFinish()
        {
            try
            {
                var isUserdemo = _authenticationRepository.IsDemoUser();
                var isEnable = await _permissionService.IsLocationEnablePermissionGranted();
                if (isEnable && !isUserdemo)
                {
                    if (PresentationParams != null && !PresentationParams.IsNull())
                    {
                        // The "WithoutPreviousView" entry goes to the target screen in a bundle
                        // along with the parameters.
                        var bundle = new MvvmCross.ViewModels.MvxBundle(new Dictionary<string, string>
                         {
                            {"WithoutPreviousView", "" }
                         });
                        // Type.GetType resolves an assembly-qualified name, or a name from this
                        // assembly. If the name can't be resolved, the result is null.
                        Type successViewModelType = Type.GetType(PresentationParams.SuccessViewModelName);
                        // The match is by substring of the full type name.
                        // "PerformanceSlideViewModel" does not contain "PerformanceViewModel", so
                        // each branch matches its own type. Any other type is opened by the
                        // generic navigation with the same params.
                        if (successViewModelType != null && successViewModelType.ToString().Contains("PerformanceViewModel"))
                            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<PerformanceViewModel, IParam>(PresentationParams, bundle);
                        else if (successViewModelType != null && successViewModelType.ToString().Contains("PerformanceSlideViewModel"))
                            await Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                                .Navigate<PerformanceSlideViewModel, IParam>(PresentationParams, bundle);
                        else
                            await Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                                .Navigate<PresentationParams>(successViewModelType, PresentationParams, bundle);
                        return;
                    }

                    await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<HomeViewModel>();
                    return;
                }

                // Demo users and users who have not granted location both end up on the city list.
                await NavigationWithoutInternetCheck<AllLocationViewModel>(
                    ViewModelNames.WelcomeViewModel);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #region Login Functions

        /// <summary>
        /// After a successful Facebook sign-in, this routes onward through GoToHome.
        /// </summary>
        public async void FacebookLogin(string accessToken, PresentationParams presentationParams = null)
        {
            IsBusy = true;
            try
            {
                var authenticationService = Mvx.IoCProvider.Resolve<IAuthenticationService>();
                await authenticationService.FacebookLogin(accessToken);
                // A null argument keeps any params that Init stored earlier.
                if (presentationParams != null)
                {
                    PresentationParams = presentationParams;
                }
                // GoToHome is async void and is not awaited, so finally can clear IsBusy before
                // navigation ends. Errors after its first await do not reach the catch blocks
                // here.
                GoToHome();
            }
            catch (NoInterntException e)
            {
                // A missing connection shows the exception's own message. Any other failure below
                // is shown as invalid credentials.
                await Mvx.IoCProvider.Resolve<IDialogService>().Alert(e.Message, "EnCue");
            }
            catch (Exception e)
            {
                Console.WriteLine("~~Error : {0}", e);
                await Mvx.IoCProvider.Resolve<IDialogService>().Alert(
                    "Please enter valid credentials", "Error.");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same flow as FacebookLogin. The extra LoginModel is passed to the service together with
        /// the token.
        /// </summary>
        public async void AppleLogin(string accessToken, LoginModel model, PresentationParams presentationParams = null)
        {
            IsBusy = true;
            try
            {
                var authenticationService = Mvx.IoCProvider.Resolve<IAuthenticationService>();
                await authenticationService.AppleLogin(accessToken, model);
                if (presentationParams != null)
                {
                    PresentationParams = presentationParams;
                }
                GoToHome();
            }
            catch (NoInterntException e)
            {
                await Mvx.IoCProvider.Resolve<IDialogService>().Alert(e.Message, "EnCue");
            }
            catch (Exception e)
            {
                Console.WriteLine("~~Error : {0}", e);
                await Mvx.IoCProvider.Resolve<IDialogService>().Alert(
                    "Please enter valid credentials", "Error.");
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion
    }
}
