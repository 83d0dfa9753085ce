/*
 * Shows one FAQ's title and description in portrait; the toolbar button goes back, since
 * IsShowBack is set and no side drawer is built.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    /// <summary>
    /// Title and description of the chosen FAQ, bound in the layout.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class FaqsDetailView : BaseActivity<FaqsDetailViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Marks the FAQs menu entry, though only InitSideDrawer reads it.
            currentMenuName = "FAQs";
            Title = "FAQs";
            SetContentView(Resource.Layout.FaqsDetailScreen);
            IsShowBack = true;
            SetupToolbar();
        }
    }
}
