/*
 * Sets up the password change screen. The layout is set before SetupToolbar and FindViewById,
 * because both need the inflated views. The update button calls the view model directly, and the
 * wait indicator follows IsBusy.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Landatra.Mobile.Android.Standard.UiService;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    /// <summary>
    /// Current, new and confirm fields bound to PasswordChangeModel; UpdatePassword goes back on success.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class EditPasswordView : BaseActivity<EditPasswordViewModel>
    {
        WaitIndicator _waitIndicator;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            currentMenuName = "AppSetting";
            Title = "Change Password";
            SetContentView(Resource.Layout.EditPasswordScreen);
            // With IsShowBack set, the toolbar button calls OnBackPressed instead of opening a
            // side menu.
            IsShowBack = true;
            SetupToolbar();
            FindViewById<Button>(Resource.Id.btnUpdatePassword).Click += (s, e) => ViewModel.UpdatePassword();
            _waitIndicator = new WaitIndicator(this);
            var bindingSet = this.CreateBindingSet<EditPasswordView, EditPasswordViewModel>();
            // Binds the indicator's Visible to IsBusy. The binding only takes effect once Apply
            // runs.
            bindingSet.Bind(_waitIndicator).For(p => p.Visible).To(vm => vm.IsBusy);
            bindingSet.Apply();
        }
    }
}
