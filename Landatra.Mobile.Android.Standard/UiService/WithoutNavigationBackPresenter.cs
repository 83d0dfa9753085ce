using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;

namespace Landatra.Mobile.Android.Standard.UiService
{
    /// <summary>
    /// "WithoutNavigationBackPresenter" in the presentation bundle starts the view on a new task
    /// with nothing to go back to; "WithoutPreviousView" closes the current view behind it.
    /// </summary>
    public class WithoutNavigationBackPresenter : MvxAndroidViewPresenter
    {
        public WithoutNavigationBackPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
        }

        protected override Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var intent = base.CreateIntentForRequest(request);
            if (request.PresentationValues.ContainsKey("WithoutNavigationBackPresenter"))
            {
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            }
            return intent;
        }

        protected override void ShowIntent(Intent intent, MvxViewModelRequest request)
        {
            var previous = CurrentActivity;
            base.ShowIntent(intent, request);
            if (previous != null && request.PresentationValues.ContainsKey("WithoutPreviousView"))
            {
                previous.Finish();
            }
        }
    }
}
