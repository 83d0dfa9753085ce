/*
 * Shows the welcome slider with login and sign-up links. InitSlides gives the pager an adapter
 * over a copy of the slider items. It stacks one background image per item in a frame layout, lets
 * FadePageTransformer fade those images as pages move, and adds CircularViewPagerHandler before
 * choosing the starting page. The login text and the sign-up button navigate to their view models
 * through NavigationCommand.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Landatra.Mobile.Android.Standard.Adapters;
using Landatra.Mobile.Android.Standard.Helper;
using Landatra.Mobile.Android.Standard.Trans;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class WelcomeView : BaseActivity<WelcomeViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.WelcomeScreen);
            InitSlides();
            var login = FindViewById<TextView>(Resource.Id.tvLogin);
            login.Text = MessageConstant.WelcomePageLoginLinkText;
            login.Click += (s, e) => ViewModel.NavigationCommand.Execute(ViewModel.ViewModelNames.LoginViewModel);
            FindViewById<Button>(Resource.Id.btnSignup).Click += (s, e) => ViewModel.NavigationCommand.Execute(ViewModel.ViewModelNames.SignupViewModel);
        }

        /// <summary>
        /// The adapter pads the four slides to six; each padded page gets its own background image,
        /// which the transformer fades with its page.
        /// </summary>
        private void InitSlides()
        {
            // The adapter receives this copy rather than the view model's list; the loop below
            // runs over the same copy after the adapter is built, so image order follows page
            // order item for item.
            var items = new List<WelcomeSliderItemViewModel>(ViewModel.SliderItems);
            var pager = FindViewById<ViewPager>(Resource.Id.vpWelcome);
            pager.Adapter = new WelcomePagerAdapter(this, items);
            var backgrounds = FindViewById<FrameLayout>(Resource.Id.flBackgrounds);
            var images = new List<ImageView>();
            foreach (var item in items)
            {
                var image = new ImageView(this);
                // An unknown drawable name resolves to 0, which leaves that image empty.
                image.SetImageResource(Resources.GetIdentifier(item.BackgroundImageName, "drawable", PackageName));
                // Later images are drawn over earlier ones in the frame layout, so the fading
                // transformer decides which background shows through.
                backgrounds.AddView(image);
                images.Add(image);
            }
            pager.SetPageTransformer(false, new FadePageTransformer(images));
            pager.AddOnPageChangeListener(new CircularViewPagerHandler(pager));
            // This is set after the page-change listener is added, so CircularViewPagerHandler
            // also receives this first move.
            pager.SetCurrentItem(1, false);
        }
    }
}
