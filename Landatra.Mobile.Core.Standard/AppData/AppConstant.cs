/*
 * Holds the app's fixed strings and numbers in one static class: display name, storyboard names,
 * validation keys and regular expressions, social-login endpoints, image asset names, menu titles
 * and user-facing messages. Most members are const, but the last few are static fields and can be
 * reassigned at runtime.
 */
namespace Landatra.Mobile.Core.Standard.AppData
{
    /// <summary>
    /// Const values are copied into each calling assembly at compile time, so changing one means
    /// rebuilding every project that uses it.
    /// </summary>
    public static class AppConstant
    {
        public const string AppName = "EnCue";
        public const string IosMainStoryBoardName = "Main";
        public const string IosSettingsStoryBoardName = "Settings";
        public const string EmailValidationKey = "SignupModel.Email";
        public const string EmailAlreadExist = "EmailAlreadExist";
        public const string FirstNameValidationKey = "SignupModel.FirstName";
        public const string LastNameValidationKey = "SignupModel.LastName";
        public const string PasswordValidationKey = "SignupModel.Password";
        public const string LoginEmailValidationKey = "LoginModel.Username";
        public const string LoginPasswordValidationKey = "LoginModel.Password";
        public const string LocationAccessAllowButtonText = "Allow";
        public const string LocationAccessDisallowButtonText = "Don't Allow";



        public const string EmailValidationRegularExpression =
            "^[_a-zA-Z0-9+-]+(\\.[_a-zA-Z0-9+-]+)*@[a-zA-Z0-9-]+(\\.[a-zA-Z0-9-]+)*(\\.[a-zA-Z]{2,})$";

        public const string NameValidationRegularExpression = "[A-Za-z ]";

        /// <summary>
        /// The password needs at least eight characters, at least one word character and at least
        /// one character that is neither a word character nor whitespace: abcdefg! passes, abcdefgh
        /// fails for lacking a symbol, and ab!12 fails for length.
        /// </summary>
        public const string PasswordValidationRegularExpression = @"^(?=.*?[\w])(?=.*?[^\w\s]).{8,}$";


        /// <summary>
        ///  facebookbook login
        /// </summary>
        public const string FacebookAppKey = "YOUR_FACEBOOK_APP_ID";

        /// <summary>
        /// These are Facebook's OAuth dialog endpoint and its standard login-success redirect page.
        /// </summary>
        public const string FaceebookAuthURI = "https://m.facebook.com/dialog/oauth/";
        public const string FaceebookLoginSuccessCallBackURI = "http://www.facebook.com/connect/login_success.html";

        public const string TearmsAndConditionUrl = "https://www.performance-app.example/terms-conditions/";

        public const string SuccessImageName = "check";
        public const string ErrorImageName = "ic_priority_high_white";

        public const string EmailFieldName = "txtEmail";
        public const string FirstNameFieldName = "txtFirstname";
        public const string PasswordFieldName = "txtPassword";

        public const string Home2CardExploreImageName = "home2CardExplore";
        public const string Home2CardNearbyImageName = "home2CardNearby";
        public const string Home3CardExploreImageName = "home3CardExplore";
        public const string Home3CardLiveImageName = "home3CardLive";
        public const string Home3CardNearbyImageName = "home3CardNearby";
        public const string Home1CardExploreImageName = "home2CardExplore";

        public const string DownloadPerformanceImageLogoName = "iconDownload";
        public const bool RunInSimulator = false;
        public const string PerformanceDefaultPlacholderImage = "placeholder";
        public const string DefaultBackgroundImage = "bckgdImage";
        public const string TimelineSliderThumbImageName = "timelinePuller";
        public const string NoPerformanceText = "Please check back for EnCue enabled performances in your area";
        public const string NolibraryPerformanceText =
            "To save performances to your library, please download from the performance list.";

        public const string PerformanceLibraryMenuTitle = "Performance Library";
        public const string AppSettingsMenuTitle = "App Settings";
        public const string AboutEnCueMenuTitle = "About EnCue";
        public const string SendFeedbackMenuTitle = "Send Feedback";
        public const string FAQSMenuTitle = "FAQs";
        public const string HomeMenuTitle = "Home";
        public const string PlaceholderImage = "placeholder";
        public const string PlaceholderSlideBackgroundPlaceholderImage = "no_bg_img";

        /// <summary>
        /// These are plain double constants whose units follow their names.
        /// </summary>
        public const double PerfromanceSlideAutoSyncIdleTimeInSec = 3d;
        public const double DemoUserLogoutTimeInHour = 4d;
        public const string BrightnessSliderThumbImageName = "iconBrightnessPuller";
        public const string TermsAndConditionContentFileName = "TermsAndCondition.html";
        public const string PrivacyPolicyContentFileName = "TermsAndCondition.html";
        public const string BackFromUrlNotification = "BackFromUrlNotification";

        public const string PerformandceImageFolder = "performance";
        public const string LibraryPerformandceImageFolder = "libraryPref";
        /// <summary>
        /// Unlike the constants above, these static strings are read at runtime, and any
        /// reassignment affects every later reader.
        /// </summary>
        public static string LibraryPerformanceRemoveMessage = "Are you sure you want to delete this performance?";
        public static string SyncButtonDisabledImage = "iconSync";
        public static string SyncButtonEnabledImage = "iconSyncedAgua";
        public static string SyncButtonUnSyncImage = "iconUnsyncedWhite";
        public static string NotificationNamePopupShouldClose = "PopupShouldClose";
    }
}
