/*
 * Runs a sign-up form in steps named by ViewModel.ViewState: "BaseInfo", "Email" and "Password".
 * Each OnViewStateChange event reruns ShowStep, which shows only the current step's fields and
 * raises the keyboard on its first field. Back presses step backwards through BackCommand until
 * the first step, where they leave the screen. Of the validator errors, only an existing-email
 * error is shown here, as an alert; the wait indicator follows IsBusy.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using Landatra.Mobile.Android.Standard.CustomBinding;
using Landatra.Mobile.Android.Standard.UiService;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class SignupView : BaseActivity<SignupViewModel>
    {
        WaitIndicator _waitIndicator;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Title = "Sign up";
            SetContentView(Resource.Layout.SignupScreen);
            IsShowBack = true;
            SetupToolbar();
            // The event's direction argument is ignored, because ShowStep reads the new state from
            // the view model.
            ViewModel.OnViewStateChange += (s, back) => ShowStep();
            ViewModel.OnValidatorUpdate += (s, errors) =>
            {
                // Any other error keys are left for the view model or the layout to present.
                if (errors.TryGetValue(AppConstant.EmailAlreadExist, out var message))
                    Mvx.IoCProvider.Resolve<IDialogService>().Alert(message, MessageConstant.Error);
            };
            // Called once directly, since no state-change event fires for the starting step.
            ShowStep();
            _waitIndicator = new WaitIndicator(this);
            var bindingSet = this.CreateBindingSet<SignupView, SignupViewModel>();
            bindingSet.Bind(_waitIndicator).For(p => p.Visible).To(vm => vm.IsBusy);
            bindingSet.Apply();
        }

        /// <summary>
        /// Back goes to the previous step, and leaves the screen from the first one.
        /// </summary>
        public override void OnBackPressed()
        {
            // Any state other than "BaseInfo", including an unexpected one, is treated as a later
            // step.
            if (ViewModel.ViewState == "BaseInfo")
                base.OnBackPressed();
            else
                ViewModel.BackCommand.Execute();
        }

        /// <summary>
        /// Shows the fields of the current step and opens the keyboard on its first field.
        /// </summary>
        private void ShowStep()
        {
            var state = ViewModel.ViewState;
            FindViewById(Resource.Id.llBaseInfo).Visibility = state == "BaseInfo" ? ViewStates.Visible : ViewStates.Gone;
            FindViewById(Resource.Id.txtEmail).Visibility = state == "Email" ? ViewStates.Visible : ViewStates.Gone;
            FindViewById(Resource.Id.txtPassword).Visibility = state == "Password" ? ViewStates.Visible : ViewStates.Gone;
            // "Email" maps to the email field and "Password" to the password field; every other
            // state, including "BaseInfo", maps to the first-name field.
            var field = state == "Email" ? AppConstant.EmailFieldName : state == "Password" ? AppConstant.PasswordFieldName : AppConstant.FirstNameFieldName;
            // The constant must equal an EditText's id name in the layout, because GetIdentifier
            // returns 0 for a name it does not know.
            new ShowKeyboardBinding(FindViewById<EditText>(Resources.GetIdentifier(field, "id", PackageName))).SetValue(true);
        }
    }
}
