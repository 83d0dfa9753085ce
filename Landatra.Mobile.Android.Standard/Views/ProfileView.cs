/*
 * Shows the profile's names for editing and leads to the password screen. GetProfile is started
 * before the layout is set. The Save button calls UpdateProfile, the password row navigates to
 * EditPasswordViewModel, and the wait indicator follows IsBusy through a binding set created after
 * the indicator exists.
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
    /// The stored profile's names, saved with UpdateProfile; a row leads to the password change.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProfileView : BaseActivity<ProfileViewModel>
    {
        WaitIndicator _waitIndicator;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            currentMenuName = "AppSetting";
            Title = "Profile";
            ViewModel.GetProfile();
            SetContentView(Resource.Layout.ProfileScreen);
            IsShowBack = true;
            SetupToolbar();
            FindViewById<Button>(Resource.Id.btnSave).Click += (s, e) => ViewModel.UpdateProfile();
            FindViewById<LinearLayout>(Resource.Id.llChangePassword).Click += (s, e) =>
            {
                ViewModel.NavigationCommand.Execute(ViewModel.ViewModelNames.EditPasswordViewModel);
            };
            _waitIndicator = new WaitIndicator(this);
            var bindingSet = this.CreateBindingSet<ProfileView, ProfileViewModel>();
            // The binding drives the wait indicator's visibility from IsBusy, so it shows while
            // GetProfile or UpdateProfile keep the view model busy.
            bindingSet.Bind(_waitIndicator).For(p => p.Visible).To(vm => vm.IsBusy);
            bindingSet.Apply();
        }
    }
}
