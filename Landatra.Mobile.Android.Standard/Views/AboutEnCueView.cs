/*
 * Shows the about screen in portrait from its own layout, and makes the open-browser row pass the
 * view model's link to whichever app handles viewing it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class AboutEnCueView : BaseActivity<AboutEnCueViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            currentMenuName = "AboutEncue";
            SetContentView(Resource.Layout.AboutEnCueScreen);
            // Opens ViewModel.Link in any app that handles ACTION_VIEW.
            FindViewById<LinearLayout>(Resource.Id.llOpenBrowser).Click+= (s, e) =>
            {
                // Uri here is Android.Net.Uri, from the using directive, not System.Uri.
                StartActivity(new Intent(Intent.ActionView, Uri.Parse(ViewModel.Link)));
            };
        }
    }
}
