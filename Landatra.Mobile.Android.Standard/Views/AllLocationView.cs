/*
 * Activity for the "Explore Performances" screen. On create it starts a demo-user and connectivity
 * check, sets the layout, and chooses between a back button and the side drawer. It also binds a
 * wait indicator to the view model's busy flag. The check is not awaited, so it runs up to its
 * first await and the rest of the setup continues alongside it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using Landatra.Mobile.Android.Standard.Helper;
using Landatra.Mobile.Android.Standard.UiService;
using Landatra.Mobile.Core.Standard;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.ViewModel;
using System.Threading.Tasks;
using Button = Android.Widget.Button;

namespace Landatra.Mobile.Android.Standard.Views
{
    [Activity( ScreenOrientation = ScreenOrientation.Portrait)]
    public class AllLocationView : BaseActivity<AllLocationViewModel>
    {
        WaitIndicator _waitIndicator;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HandleInit();
        }

        private void HandleInit()
        {
            CheckDemoUser();
            currentMenuName = "Home";
            Title = "Explore Performances";
            this.InvalidateOptionsMenu();
            SetContentView(Resource.Layout.AllLocationScreen);
            // Demo users always get the drawer and no back button. Other users see a back button
            // only when location permission is granted, and the drawer only when it is not.
            if (ViewModel.IsDemoUser)
            {
                IsShowBack = false;
                SetupToolbar();
                InitSideDrawer();
            }
            else
            {
                IsShowBack = Mvx.IoCProvider.Resolve<IPermissionService>().IsLocationPermissionGranted();
                SetupToolbar();
                if (!IsShowBack)
                {
                    InitSideDrawer();
                }
            }
            // The indicator must exist before ManualBindings binds it.
            _waitIndicator = new WaitIndicator(this);
            ManualBindings();
        }

        private void ManualBindings()
        {
            var bindingSet = this.CreateBindingSet<AllLocationView, AllLocationViewModel>();
            bindingSet.Bind(_waitIndicator)
                 .For(p => p.Visible)
                 .To(vm => vm.IsBusy);
            // Apply activates the binding, after which the indicator's Visible follows IsBusy.
            bindingSet.Apply();
        }

        private async Task CheckDemoUser()
        {
            IInternetConnection _internetConnection = Mvx.IoCProvider.Resolve<IInternetConnection>();
            if (await _internetConnection.IsConnectionAvailable())
            {
                IAuthenticationRepository _authenticationRepository = Mvx.IoCProvider.Resolve<IAuthenticationRepository>();

                if (_authenticationRepository.IsDemoUser())
                {
                    DemoUserLoginUtility demoUserLoginUtility = new DemoUserLoginUtility();

                    double hours = demoUserLoginUtility.GetHours(this);

                    // Sessions of 4 hours or more end here. For example, 4.0 hours logs off and
                    // shows the welcome screen without back, while 3.5 hours starts the
                    // DemoUserSignout service instead.
                    if (hours >= 4)
                    {
                        _authenticationRepository.LogOff();
                        ViewModel.ShowViewModelWithoutBack<WelcomeViewModel>();
                    }
                    else
                    {
                        StartService(new Intent(this, typeof(DemoUserSignout)));
                    }
                }

            }
            else
            {
                // With no connection, the awaited alert is shown first. Navigation to the home
                // screen is then started and waited on synchronously.
                await Mvx.IoCProvider.Resolve<Core.Standard.Interface.UiService.IDialogService>().Alert("Please check your internet connection.", "EnCue");
                Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>().Navigate<HomeViewModel>().GetAwaiter().GetResult();
            }
        }
    }
}
