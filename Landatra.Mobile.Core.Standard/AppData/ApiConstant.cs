/*
 * Builds every server endpoint URL the app uses by appending a path to one root address, and
 * builds file URLs from a second root. Each root comes from an environment variable that is read
 * once, with a built-in default when the variable is unset. Nothing here sends requests; callers
 * only read the strings.
 */
using System;

namespace Landatra.Mobile.Core.Standard.AppData
{
    /// <summary>
    /// Readonly fields run in textual order, so BaseAddress must stay above every field built from
    /// it, or those would see null. Expression-bodied entries rebuild the string on each read.
    /// </summary>
    public static class ApiConstant
    {
        /// <summary>
        /// Read once, at type initialization, so changing the variable later has no effect in this
        /// process. The default ends in "/", so appending "token" gives ".../token", and most paths
        /// below start without a slash.
        /// </summary>
        public static readonly string BaseAddress = Environment.GetEnvironmentVariable("LANDATRA_API_BASE_ADDRESS") ?? "https://api.performance-app.example/";

        /// <summary>
        /// The token endpoint sits at the root, not under "Api/".
        /// </summary>
        public static readonly string GetTokenUrl = BaseAddress + "token";
        public static readonly string AudienceRegisterUrl = BaseAddress + "/Api/Account/AudienceRegister";
        public static string CheckEmail => BaseAddress + "Api/Account/CheckEmail";
        public static string CheckLivePerformance => BaseAddress + "Api/Performances/CheckLivePerformance";
        public static string GetCityList => BaseAddress + "Api/City/GetCityHavingVenue";
        public static string GetCityPerformance => BaseAddress + "Api/Performances/GetCityPerformance";
        public static string GetNearByPerformance => BaseAddress + "Api/Performances/GetNearByPerformance";
        public static string GetLivePerformance => BaseAddress + "Api/Performances/GetLivePerformance";
        /// <summary>
        /// Despite the name, the path asks the server for the performance timeline.
        /// </summary>
        public static string DownloadPerformance => BaseAddress + "Api/Performances/GetPerformanceTimeline";
        /// <summary>
        /// SyncSlide reads from the broadcast endpoint, not from a Performances path.
        /// </summary>
        public static string SyncSlide => BaseAddress + "Api/Broadcast/GetPerformanceBroadcast";
        public static string DownloadProgramPdf => BaseAddress + "Api/Performances/DownloadProgramPdf";
        public static string RemoveFromLibrary => BaseAddress + "api/PerformanceLibrary/Delete";
        public static string GetPerformanceLibrary => BaseAddress + "Api/PerformanceLibrary/GetPerformanceLibrary";
        public static string GetUserProfile => BaseAddress + "api/User/GetProfile";
        public static string UpdateProfile => BaseAddress + "api/User/UpdateProfile";
        public static string ForgetPassword => BaseAddress + "api/Account/ForgotPassword";
        public static string ChangePassword => BaseAddress + "api/Account/ChangePassword";
        /// <summary>
        /// A web page path, not an API call.
        /// </summary>
        public static string PerformanceShare => BaseAddress + "PublicPerformance/Index";
        public static string GetDemoPerformance => BaseAddress + "/api/Performances/GetDemoPerformances";
        public static string GetPerformanceState => BaseAddress + "/api/Performances/GetPerformanceState";
        public static string GetPerformanceModifiedDate => BaseAddress + "/api/Performances/GetPerformanceModifiedDate";
        public static string GetStaticLinks => BaseAddress + "/api/Mobile/GetStaticLinks";
        /// <summary>
        /// Read once in the same way as BaseAddress. Fields declared below it, such as
        /// CityImageBaseUrl, can use it because they initialize later.
        /// </summary>
        public static readonly string S3BaseAddress = Environment.GetEnvironmentVariable("LANDATRA_FILES_BASE_ADDRESS") ?? "https://s3.amazonaws.com/encue/";

        public static readonly string CityImageBaseUrl = S3BaseAddress + "/cityimage/";
        /// <summary>
        /// Built from BaseAddress, not S3BaseAddress, so it follows the API host rather than the
        /// file store.
        /// </summary>
        public static readonly string PerformanceBaseImageUrl = BaseAddress + "/performance/";
    }
}
