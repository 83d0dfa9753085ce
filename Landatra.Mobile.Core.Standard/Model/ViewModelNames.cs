/*
 * Exposes the Type of each view model as an instance property named after it, so callers can pick
 * or compare view model types through one object. Each getter returns typeof of the class with the
 * same name in the ViewModel namespace; it is resolved at compile time, so renaming or removing a
 * view model breaks the build here. The object holds no state, and every instance returns the same
 * types.
 */
using Landatra.Mobile.Core.Standard.ViewModel;
using System;

namespace Landatra.Mobile.Core.Standard.Model
{
    public class ViewModelNames
    {
        /// <summary>
        /// Each property name equals its type's name, so the property name can stand for the view
        /// model's class name.
        /// </summary>
        public Type WelcomeViewModel
        {
            get
            {
                return typeof(WelcomeViewModel);
            }
        }
        public Type SignupViewModel
        {
            get
            {
                return typeof(SignupViewModel);
            }
        }
        public Type LoginViewModel
        {
            get
            {
                return typeof(LoginViewModel);
            }
        }

        public Type HomeViewModel
        {
            get
            {
                return typeof(HomeViewModel);
            }
        }
        public Type ForgotPasswordViewModel
        {
            get
            {
                return typeof(ForgotPasswordViewModel);
            }
        }
        /// <summary>
        /// PresentationParams.IsNull also matches the literal string "PerformanceViewModel";
        /// renaming this class does not update that string.
        /// </summary>
        public Type PerformanceViewModel
        {
            get
            {
                return typeof(PerformanceViewModel);
            }
        }
        /// <summary>
        /// PresentationParams.IsNull matches "PerformanceSlideViewModel" as a literal string in the
        /// same way.
        /// </summary>
        public Type PerformanceSlideViewModel
        {
            get
            {
                return typeof(PerformanceSlideViewModel);
            }
        }
        public Type GpsLocationViewModel
        {
            get
            {
                return typeof(GpsLocationViewModel);
            }
        }
        public Type AllLocationViewModel
        {
            get
            {
                return typeof(AllLocationViewModel);
            }
        }
        public Type PermissionViewModel
        {
            get
            {
                return typeof(PermissionViewModel);
            }
        }
        /// <summary>
        /// This points at TermsConditionsViewModel, not at the TermsAndConditionViewModelcs class
        /// in the Model namespace.
        /// </summary>
        public Type TermsConditionsViewModel
        {
            get
            {
                return typeof(TermsConditionsViewModel);
            }
        }
        public Type PrivacyPolicyViewModel
        {
            get
            {
                return typeof(PrivacyPolicyViewModel);
            }
        }
        public Type AppSettingsViewModel
        {
            get
            {
                return typeof(AppSettingsViewModel);
            }
        }
        public Type  AboutEnCueViewModel
        {
            get
            {
                return typeof(AboutEnCueViewModel);
            }
        }
        public Type SendFeedbackViewModel
        {
            get
            {
                return typeof(SendFeedbackViewModel);
            }
        }
        public Type FaqsViewModel
        {
            get
            {
                return typeof(FaqsViewModel);
            }
        }
        public Type ProfileViewModel
        {
            get
            {
                return typeof(ProfileViewModel);
            }
        }
        public Type EditPasswordViewModel
        {
            get
            {
                return typeof(EditPasswordViewModel);
            }
        }
        public Type SocialNetworkViewModel
        {
            get
            {
                return typeof(SocialNetworkViewModel);
            }
        }
       
    }
}
