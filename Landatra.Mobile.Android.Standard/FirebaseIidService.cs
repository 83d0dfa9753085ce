/*
 * Logs the current Firebase instance-id token each time Firebase reports a token refresh,
 * discarding any exception from reading it. The token is not stored or sent anywhere here.
 */
using Android.App;
using Android.Util;
using Firebase.Iid;
using System;

namespace Landatra.Mobile.Android.Standard
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseIidService : FirebaseInstanceIdService
    {
        public override async void OnTokenRefresh()
        {
            try
            {
                var refreshedToken = FirebaseInstanceId.Instance.Token;
                Log.Debug("refreshedToken", refreshedToken);
            }
            catch(Exception)
            {

            }
        }
    }
}
