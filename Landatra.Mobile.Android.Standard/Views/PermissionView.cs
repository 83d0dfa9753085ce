using Android.App;
using Android.Content.PM;
using Android.OS;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    /// <summary>
    /// Behind the location question that PermissionService asks on the activity on top.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class PermissionView : BaseActivity<PermissionViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PermissionScreen);
        }
    }
}
