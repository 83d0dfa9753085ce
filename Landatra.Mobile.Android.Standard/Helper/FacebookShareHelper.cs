/*
 * Persists an on/off sharing flag in the default shared preferences. The getter reports false
 * until the setter has stored a value.
 */
using Android.Content;
using AndroidX.Preference;

namespace Landatra.Mobile.Android.Standard.Helper
{
    public class FacebookShareHelper
    {
        public void SetFacebookShare(Context context, bool isOn)
        {
            var sharedPreference = PreferenceManager.GetDefaultSharedPreferences(context);
            var editor = sharedPreference.Edit();
            editor.PutBoolean("__is_fb_share__", isOn);
            // Apply writes to disk in the background, but GetFacebookShare sees the new value at
            // once.
            editor.Apply();
        }

        public bool GetFacebookShare(Context context)
        {
            return PreferenceManager.GetDefaultSharedPreferences(context).GetBoolean("__is_fb_share__", false);
        }
    }
}
