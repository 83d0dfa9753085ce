using Android.App;
using Android.Content.PM;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class PerformanceSlideView : BaseActivity<PerformanceSlideViewModel>
    {
        public void ShowImage(string url, int position)
        {
        }
    }
}
