/*
 * Returns the device's Android ID from secure settings, read through the application context.
 */
using Android.App;
using Android.Provider;

namespace Landatra.Mobile.Android.Standard.Helper
{
    public static class Utility
    {
        public static string GetDeviceId()
        {
            return Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);
        }
    }
}
