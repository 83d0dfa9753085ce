/*
 * Shows the social network settings: a Facebook login button, a switch for Facebook sharing and a
 * wait indicator bound to IsBusy. The switch's state is read from and written to
 * FacebookShareHelper, so the setting survives independently of the view model.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Landatra.Mobile.Android.Standard.Helper;
using Landatra.Mobile.Android.Standard.UiService;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class SocialNetworkView : BaseActivity<SocialNetworkViewModel>
    {
        WaitIndicator _waitIndicator;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Title = "Social Network";
            SetContentView(Resource.Layout.SocialNetworkScreen);
            IsShowBack = true;
            SetupToolbar();
            FindViewById<Button>(Resource.Id.btnFacebook).Click += (s, e) => LoginWithFacebook();
            var shareHelper = new FacebookShareHelper();
            var share = FindViewById<Switch>(Resource.Id.swFacebookShare);
            // The saved value is applied before CheckedChange is subscribed, so the first
            // assignment does not write the value straight back.
            share.Checked = shareHelper.GetFacebookShare(this);
            share.CheckedChange += (s, e) => shareHelper.SetFacebookShare(this, e.IsChecked);
            _waitIndicator = new WaitIndicator(this);
            var bindingSet = this.CreateBindingSet<SocialNetworkView, SocialNetworkViewModel>();
            bindingSet.Bind(_waitIndicator).For(p => p.Visible).To(vm => vm.IsBusy);
            bindingSet.Apply();
        }
    }
}
