/*
 * Sets up the login screen: a forgot-password link, a Facebook button that uses BaseActivity's
 * LoginWithFacebook, validation errors shown as alerts, and a busy indicator. After a successful
 * login, demo accounts get their login time recorded and the DemoUserSignout service started.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using Landatra.Mobile.Android.Standard.Helper;
using Landatra.Mobile.Android.Standard.UiService;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginView : BaseActivity<LoginViewModel>
    {
        WaitIndicator _waitIndicator;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Title = "Log in";
            SetContentView(Resource.Layout.LoginScreen);
            IsShowBack = true;
            SetupToolbar();
            var forgotPassword = FindViewById<TextView>(Resource.Id.tvForgotPassword);
            // The link's text comes from MessageConstant rather than the layout.
            forgotPassword.Text = MessageConstant.ForgotPasswordButtonLabel;
            forgotPassword.Click += (s, e) => ViewModel.NavigationCommand.Execute(ViewModel.ViewModelNames.ForgotPasswordViewModel);
            FindViewById<Button>(Resource.Id.btnFacebook).Click += (s, e) => LoginWithFacebook();
            // Each validation message is shown as an alert with the login-failure title. The
            // returned task is not awaited, so the handler returns at once.
            ViewModel.OnValidationError += (s, message) => Mvx.IoCProvider.Resolve<IDialogService>().Alert(message, MessageConstant.LoginFailedTitle);
            // Every successful login passes through StartDemoUserSignout, which filters for demo
            // users itself.
            ViewModel.OnLoginSuccess += (s, e) => StartDemoUserSignout();
            _waitIndicator = new WaitIndicator(this);
            var bindingSet = this.CreateBindingSet<LoginView, LoginViewModel>();
            bindingSet.Bind(_waitIndicator).For(p => p.Visible).To(vm => vm.IsBusy);
            bindingSet.Apply();
        }

        /// <summary>
        /// A demo account is signed out four hours after this login.
        /// </summary>
        private void StartDemoUserSignout()
        {
            // Only demo accounts get timed sign-out, and all other users return here.
            if (!Mvx.IoCProvider.Resolve<IAuthenticationRepository>().IsDemoUser()) return;
            // The login time is saved through DemoUserLoginUtility before the service is started.
            new DemoUserLoginUtility().SetLastLoginTime(this);
            StartService(new Intent(this, typeof(DemoUserSignout)));
        }
    }
}
