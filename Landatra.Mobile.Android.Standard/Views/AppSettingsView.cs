/*
 * Settings screen activity. It sets the menu name, title and layout, shows the toolbar and side
 * drawer, and wires two rows to the view model's navigation command.
 */
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Icu.Util;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Landatra.Mobile.Core.Standard;
using Landatra.Mobile.Core.Standard.ViewModel;
using Color = Android.Graphics.Color;

namespace Landatra.Mobile.Android.Standard.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class AppSettingsView : BaseActivity<AppSettingsViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            currentMenuName = "AppSetting";
            Title= "Settings";
            SetContentView(Resource.Layout.AppSettingsScreen);
            CanGoBack= true;
            SetupToolbar();
            InitSideDrawer();
            InitEvents();
        }

        /// <summary>
        /// Each row click passes a target view model name to NavigationCommand: the edit-profile
        /// row passes ProfileViewModel and the social-network row passes SocialNetworkViewModel.
        /// The navigation itself is left to the view model.
        /// </summary>
        private void InitEvents()
        {
            FindViewById<LinearLayout>(Resource.Id.llEditProfile).Click += (s, e) => {
                ViewModel.NavigationCommand.Execute(ViewModel.ViewModelNames.ProfileViewModel);
            };
            FindViewById<LinearLayout>(Resource.Id.llSocialNetwork).Click += (s, e) => {
                ViewModel.NavigationCommand.Execute(ViewModel.ViewModelNames.SocialNetworkViewModel);
            };
        }
    }
}
