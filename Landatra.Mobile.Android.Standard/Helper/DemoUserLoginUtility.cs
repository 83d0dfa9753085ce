/*
 * Stores a demo-user login timestamp in the default shared preferences and reports how many hours
 * have passed since then.
 */
using System;
using Android.Content;
using AndroidX.Preference;
using Landatra.Mobile.Core.Standard.Helper;

namespace Landatra.Mobile.Android.Standard.Helper
{
    public class DemoUserLoginUtility
    {
        public void SetLastLoginTime(Context context)
        {
            var sharedPreference = PreferenceManager.GetDefaultSharedPreferences(context);
            var editor = sharedPreference.Edit();
            // The time is saved one minute in the past, so GetHours called right after login
            // returns about 0.0167 (1/60 hour) rather than 0.
            editor.PutLong("__demo_user_login_time__", DateTime.Now.AddMinutes(-1).ToUnixTime());
            editor.Apply();
        }

        public double GetHours(Context context)
        {
            var time = PreferenceManager.GetDefaultSharedPreferences(context).GetLong("__demo_user_login_time__", 0);
            // A stored 0 means no login was recorded and yields 0 hours. For example, a time saved
            // 90 minutes ago gives 1.5.
            if (time != 0) return DateTime.Now.Subtract(time.FromUnixTime()).TotalHours;
            return 0;
        }
    }
}
