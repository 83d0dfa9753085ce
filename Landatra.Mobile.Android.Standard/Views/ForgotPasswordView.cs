/*
 * Sets up the forgot-password screen with a toolbar back button and a wait indicator shown while
 * the view model's IsBusy is true.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using Landatra.Mobile.Android.Standard.UiService;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class ForgotPasswordView : BaseActivity<ForgotPasswordViewModel>
    {
        WaitIndicator _waitIndicator;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Title = "Forgot password";
            SetContentView(Resource.Layout.ForgotPasswordScreen);
            // The toolbar button goes back. No side drawer is initialised on this screen, so going
            // back is the only action it has.
            IsShowBack = true;
            SetupToolbar();
            _waitIndicator = new WaitIndicator(this);
            var bindingSet = this.CreateBindingSet<ForgotPasswordView, ForgotPasswordViewModel>();
            // The indicator's Visible follows IsBusy once the set is applied.
            bindingSet.Bind(_waitIndicator).For(p => p.Visible).To(vm => vm.IsBusy);
            bindingSet.Apply();
        }
    }
}
