/*
 * Sets up the home screen with three cards. Nearby and live both go through NavigateToPerformance
 * with a flag, and explore navigates by view model name. When the view model reports that the
 * live-performance flag has loaded, the card images are swapped on the UI thread. A side menu and
 * a busy indicator complete the screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Landatra.Mobile.Android.Standard.UiService;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class HomeView : BaseActivity<HomeViewModel>
    {
        WaitIndicator _waitIndicator;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            currentMenuName = "Home";
            Title = "Home";
            SetContentView(Resource.Layout.HomeScreen);
            SetupToolbar();
            InitSideDrawer();
            // false asks for nearby performances, and the live card below passes true.
            FindViewById<LinearLayout>(Resource.Id.llNearby).Click += (s, e) => ViewModel.NavigateToPerformance(false);
            FindViewById<LinearLayout>(Resource.Id.llLive).Click += (s, e) => ViewModel.NavigateToPerformance(true);
            FindViewById<LinearLayout>(Resource.Id.llExplore).Click += (s, e) => ViewModel.NavigationCommand.Execute(ViewModel.ViewModelNames.AllLocationViewModel);
            // With a live performance the three-card images replace the two-card ones.
            ViewModel.OnLivePerformanceFlagLoaded += (s, e) => RunOnUiThread(() =>
            {
                // Without a live performance the layout's own images stay. The handler runs
                // through RunOnUiThread because the views may only be changed on the UI thread.
                if (!ViewModel.HasLivePerformance) return;
                SetCardImage(Resource.Id.ivNearby, AppConstant.Home3CardNearbyImageName);
                SetCardImage(Resource.Id.ivLive, AppConstant.Home3CardLiveImageName);
                SetCardImage(Resource.Id.ivExplore, AppConstant.Home3CardExploreImageName);
            });
            _waitIndicator = new WaitIndicator(this);
            var bindingSet = this.CreateBindingSet<HomeView, HomeViewModel>();
            bindingSet.Bind(_waitIndicator).For(p => p.Visible).To(vm => vm.IsBusy);
            bindingSet.Apply();
        }

        /// <summary>
        /// Resolves the drawable's resource id from its name in this package, so the image names
        /// can come from AppConstant as strings.
        /// </summary>
        private void SetCardImage(int id, string drawableName)
        {
            FindViewById<ImageView>(id).SetImageResource(Resources.GetIdentifier(drawableName, "drawable", PackageName));
        }
    }
}
