using Android.App;
using Android.Content.PM;
using Android.OS;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    /// <summary>
    /// The FAQ titles; picking one opens its detail through ShowDetailsCommand (bound in the layout).
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class FaqsView : BaseActivity<FaqsViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            currentMenuName = "FAQs";
            Title = "FAQs";
            SetContentView(Resource.Layout.FaqsScreen);
            SetupToolbar();
            InitSideDrawer();
        }
    }
}
