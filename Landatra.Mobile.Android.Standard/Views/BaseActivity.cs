using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.DrawerLayout.Widget;
using AndroidX.LocalBroadcastManager.Content;
using AndroidX.Preference;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Views;
using Landatra.Mobile.Android.Standard.Helper;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.ViewModel;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace Landatra.Mobile.Android.Standard.Views
{
    /// <summary>
    /// Base of the app's screens: the toolbar with its title and back button, the side menu of
    /// ContentService, and the "DEMO_LOG_OUT" broadcast that leads to the welcome screen.
    /// </summary>
    public class BaseActivity<TViewModel> : MvxActivity<TViewModel> where TViewModel : LandatraBaseViewModel
    {
        /// <summary>
        /// The menu entry of this screen, its title without spaces or the start of it.
        /// </summary>
        protected string currentMenuName;

        private DrawerLayout _drawerLayout;
        private DemoLogOutReceiver _demoLogOutReceiver;
        private ICallbackManager _callbackManager;

        public bool IsShowBack { get; set; }

        public bool CanGoBack { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _demoLogOutReceiver = new DemoLogOutReceiver(() => ViewModel.ShowViewModelWithoutBack<WelcomeViewModel>());
            LocalBroadcastManager.GetInstance(this).RegisterReceiver(_demoLogOutReceiver, new IntentFilter("DEMO_LOG_OUT"));
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) == Permission.Granted)
                LocationWatcher.Start(this);
        }

        protected override void OnDestroy()
        {
            LocalBroadcastManager.GetInstance(this).UnregisterReceiver(_demoLogOutReceiver);
            base.OnDestroy();
        }

        /// <summary>
        /// The system location prompt answers the activity on top: the question counts as answered,
        /// location updates start when granted, and the permission step finishes.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            var editor = PreferenceManager.GetDefaultSharedPreferences(this).Edit();
            editor.PutBoolean("is_location_permission_checked", true);
            editor.Apply();
            if (grantResults.Any(x => x == Permission.Granted))
                LocationWatcher.Start(this);
            (ViewModel as AuthenticationBaseViewModel)?.OnLocationPermissionFinish();
        }

        /// <summary>
        /// Request code 100 is the location settings prompt that CallBack waits for.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == 100)
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new LocationCallBack(this, resultCode == Result.Ok));
            _callbackManager?.OnActivityResult(requestCode, (int)resultCode, data);
        }

        /// <summary>
        /// Facebook sign-in for the screens of an AuthenticationBaseViewModel; the answer comes back
        /// through OnActivityResult.
        /// </summary>
        public void LoginWithFacebook()
        {
            _callbackManager = CallbackManagerFactory.Create();
            LoginManager.Instance.RegisterCallback(_callbackManager, new FacebookLoginCallback<LoginResult>(() =>
                (ViewModel as AuthenticationBaseViewModel)?.FacebookLogin(AccessToken.CurrentAccessToken.Token)));
            LoginManager.Instance.LogInWithReadPermissions(this, new[] { "public_profile", "email" });
        }

        /// <summary>
        /// The toolbar's button goes back when IsShowBack or CanGoBack is set, else opens the side
        /// menu.
        /// </summary>
        public void SetupToolbar()
        {
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = Title;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            toolbar.NavigationClick += (s, e) =>
            {
                if (IsShowBack || CanGoBack || _drawerLayout == null)
                    OnBackPressed();
                else
                    _drawerLayout.OpenDrawer((int)GravityFlags.Start);
            };
        }

        /// <summary>
        /// Fills the side menu for the user type; a disabled entry does nothing when picked.
        /// </summary>
        public void InitSideDrawer()
        {
            _drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            var items = Mvx.IoCProvider.Resolve<IContentService>().GetHomeSlidebarMenuItems(ViewModel.UserType).Cast<dynamic>().ToList();
            var menu = FindViewById<MvxListView>(Resource.Id.lvMenu);
            menu.ItemsSource = items;
            menu.ItemClick = new MvxCommand<object>(item =>
            {
                dynamic menuItem = item;
                if (menuItem.Disabled) return;
                _drawerLayout.CloseDrawers();
                menuItem.NavigationCommand.Execute();
            });
            var current = items.FindIndex(x => currentMenuName != null && ((string)x.Title).Replace(" ", "").StartsWith(currentMenuName));
            if (current >= 0) menu.SetSelection(current);
        }

        private class DemoLogOutReceiver : BroadcastReceiver
        {
            private readonly System.Action _onLogOut;

            public DemoLogOutReceiver(System.Action onLogOut)
            {
                _onLogOut = onLogOut;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                _onLogOut();
            }
        }
    }
}
