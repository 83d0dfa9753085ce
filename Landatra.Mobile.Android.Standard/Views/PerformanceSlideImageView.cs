using Android.App;
using Android.Content.PM;
using Android.OS;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    /// <summary>
    /// A slide's image on its own, bound from the view model's base64 Image.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class PerformanceSlideImageView : BaseActivity<PerformanceSlideImageViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PerformanceSlideImageScreen);
        }
    }
}
