/*
 * Gathers the texts shown to users, grouped by screen: sign-up and login validation, password
 * reset, location and Facebook permission prompts, performance download, sync and update states,
 * the library, and profile editing. Nothing here formats or picks a message; other code reads a
 * member and displays it. ResetSuccessfully is the only entry with a format placeholder.
 */
namespace Landatra.Mobile.Core.Standard.AppData
{
    /// <summary>
    /// User-facing texts. Some describe rules enforced elsewhere and must change with them.
    /// </summary>
    public static class MessageConstant
    {
        public const string EmailIsNotValid = "Please enter a valid email address.";
        public const string EmailIsRequired = "Email address is required.";
        public const string FirstNameIsRequired = "First name is required.";
        public const string LastNameIsRequired = "Last name is required.";
        public const string PasswordIsRequired = "Password is required.";
        /// <summary>
        /// LoginFailedTitle keeps a trailing period, unlike the static Error text below, so the two
        /// headings do not read alike.
        /// </summary>
        public const string LoginFailed = "Please enter valid credentials";
        public const string ResetPasswordAttemptFailed = "Your email was incorrect";
        public const string LoginFailedTitle = "Error.";
        public const string ResetPasswordAttemptFailedTitle = "Couldn't Reset Password";

        public const string LocationAccessPermissionMessage =
            "EnCue would like to know your location to find great performances nearby.";

        /// <summary>
        /// The escaped quotes put the app name in double quotes when shown, and
        /// FacebookLoginConfirmationDescription does the same.
        /// </summary>
        public const string LocationAccessPermissionTitle =
            "Allow \"EnCue\" to access your location while you use the app?";

        /// <summary>
        /// Describes PasswordValidationRegularExpression: one symbol and 8 or more characters.
        /// </summary>
        public const string PasswordIsNotValid = "Your password must include at least one symbol and be 8 or more characters long.";
        /// <summary>
        /// This is display text, separate from AppConstant.EmailAlreadExist, which is a short key
        /// string, so changing one does not change the other.
        /// </summary>
        public const string EmailAlreadyExist = "Error. An account with this email address already exists. Try logging in instead.";
        public const string BasicInfoTitleSignUp = "What's your name?";
        public const string EmailTitleSignUp = "What's your email?";
        public const string PasswordTitleSignUp = "Create a password";

        public const string FacebookLoginConfirmationTitle = "EnCue would like to access your Facebook";
        public const string FacebookLoginConfirmationDescription = "\"EnCue\" would like to access your email address, friends, and public profile to help you connect and share with your friends.";

        public static string Error = "Error";
        public static string AccountDoesNotExit = "Error. No account exisits for the requested email address.";
        /// <summary>
        /// The {0} placeholder means it must go through string.Format with the email text as the
        /// one argument, giving "we send an email to " followed by that text. Formatting it with no
        /// argument throws FormatException, and showing it unformatted prints the braces.
        /// </summary>
        public static string ResetSuccessfully = "we send an email to {0}. Tap the link in that email to reset your password.";
        /// <summary>
        /// Plain title text; the static strings in this class can be reassigned at run time, unlike
        /// the consts.
        /// </summary>
        public static string CheckYourEmail = "Check Your Email";

        public const string NoInternetConnectionMessage = "Please check your internet connection.";
        public const string ForgotPasswordButtonLabel = "Forgot your password";

        public const string FacebookLoginFail = "We can`t connect facebook. Please Try again.";
        public const string AppCloseText = "Are you sure are you want to exit?";
        /// <summary>
        /// Holds the same text as DownloadPerformance further down. They are separate constants, so
        /// editing one leaves the other unchanged.
        /// </summary>
        public const string PerformanceDownloadButtonText = "Download to View";
        public const string WelcomePageLoginLinkText = "Have an account? Log in";
        public const string ShowPerformance = "View Performance";
        public const string DownloadPerformance = "Download to View";
        public const string StartPerformance = "Start Performance";
        public static string PerformanceCannotSyncTitle = "Sync not available";
        public static string PerformanceCannotSyncMessage = "Sync feature will activate when the Live broadcast begins.";
        /// <summary>
        /// DeprecatedPerformancePopupOkText names the button "Update", matching the "Press update"
        /// wording here, so the two change together.
        /// </summary>
        public static string DeprecatedPerformanceMessage = "The content for this performance has been revised. Press update to download the latest version of this performance.";
        public static string DeprecatedPerformanceTitle = "Performance Updated.";
        public static string DeprecatedPerformancePopupOkText = "Update";
        /// <summary>
        /// The "\n" breaks fix the line layout. The *WithoutBreak entries below carry the same text
        /// on one line and must stay in step.
        /// </summary>
        public const string PerformanceSlideFooter = "Browse around or tap any slide to go to the \nfull screen experience";
        public const string NoPerformanceMessege = "Please check back soon for \nEnCue enabled performances in \nyour area";
        /// <summary>
        /// This broken version has two spaces after "or", while
        /// LibrayUnAuthorizedUserMessegeWithoutBreak has one, so the pair differs by more than line
        /// breaks.
        /// </summary>
        public const string LibrayUnAuthorizedUserMessege = "To save performances to your \nlibrary, register with EnCue or  \nsign in.";
        public const string NoPerformanceMessegeWithoutBreak = "Please check back soon for EnCue enabled performances in your area";
        public const string LibrayUnAuthorizedUserMessegeWithoutBreak = "To save performances to your library, register with EnCue or sign in.";
        public const string UpdateProfileFailDescription = "An error occurs. Please try again";
        /// <summary>
        /// UpdateProfileFail states the first and last name requirement, while
        /// UpdateProfileFailDescription is general wording that names no field.
        /// </summary>
        public const string UpdateProfileFail = "Firstname and Lastname is required";
        public const string UpdatePasswordFail = "Current Password is wrong.";
        public const string WrongPassword = "Password does not match";
        public const string Password = "Password";
        public const string FailToDownload = "Fail to download";
        /// <summary>
        /// These cover Location Services being switched off, separate from the permission prompt
        /// texts above.
        /// </summary>
        public const string LocationDisabledMessage = "Please enable Location Based Services for better results! We promise to keep your location private";
        public const string LocationDisabledTitle = "Location Services Disabled!";

    }
}
