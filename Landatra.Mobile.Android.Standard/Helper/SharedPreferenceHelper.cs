/*
 * Stores one long under a fixed key in the app's default shared preferences, so the value survives
 * restarts and any code that reads the same preferences sees it.
 */
using Android.Content;
using AndroidX.Preference;

namespace Landatra.Mobile.Android.Standard.Helper
{
    /// <summary>
    /// The id of the last downloaded performance, kept for the push service; 0 when none.
    /// </summary>
    public static class SharedPreferenceHelper
    {
        private const string LastDownloadedPerformanceIdKey = "__last_downloaded_performance_id__";

        public static long GetLastDownloadedPerformanceId(Context context)
        {
            // A key that was never written returns the default 0.
            return PreferenceManager.GetDefaultSharedPreferences(context).GetLong(LastDownloadedPerformanceIdKey, 0);
        }

        public static void SetLastDownloadedPerformanceId(Context context, long performanceId)
        {
            var editor = PreferenceManager.GetDefaultSharedPreferences(context).Edit();
            editor.PutLong(LastDownloadedPerformanceIdKey, performanceId);
            // Apply updates the in-memory preferences at once and writes to disk in the
            // background, so a following Get already sees the new id.
            editor.Apply();
        }
    }
}
