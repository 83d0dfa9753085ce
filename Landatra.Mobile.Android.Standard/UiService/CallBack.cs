/*
 * Turns a Google Play services location-settings check into a single bool for the caller. Success
 * and SettingsChangeUnavailable report true, and unlisted statuses report false.
 * ResolutionRequired opens the system dialog for turning location on and waits for a
 * LocationCallBack message on the MvvmCross messenger to supply the answer. The caller's action
 * therefore runs at most once per OnResult: either at once, or when that message arrives.
 */
using Android.App;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Landatra.Mobile.Android.Standard.Helper;
using Landatra.Mobile.Core.Standard.Interface.Service;


namespace Landatra.Mobile.Android.Standard.UiService
{
    public class CallBack : Java.Lang.Object, IResultCallback
    {
        /// <summary>
        /// Subscription token kept so the handler can unsubscribe itself after the first
        /// LocationCallBack message arrives.
        /// </summary>
        private MvxSubscriptionToken _token;
        private readonly System.Action<bool> _onCallBack;
        private readonly Activity _activity;

        public CallBack(System.Action<bool> onCallBack, Activity activity)
        {
            _onCallBack = onCallBack;
            _activity = activity;
        }

        public void OnResult(Java.Lang.Object result)
        {
            // Assumes the result is a LocationSettingsResult; anything else makes settingsResult null
            // and the switch throws.
            var settingsResult = result as LocationSettingsResult;
            switch (settingsResult.Status.StatusCode)
            {
                case CommonStatusCodes.Success:
                    _onCallBack.Invoke(true);
                    break;
                case CommonStatusCodes.ResolutionRequired:
                {
                    var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                    // The subscription is made before the resolution starts, so a reply published
                    // after the dialog closes finds a listener. The handler unsubscribes before
                    // invoking the action, so later messages are ignored.
                    _token = messenger.Subscribe<LocationCallBack>(locationBack =>
                    {
                        var mv = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                        mv.Unsubscribe<LocationCallBack>(_token);
                        _token = null;
                        _onCallBack.Invoke(locationBack.IsSuccess);
                    });

                    // The activity receives the dialog outcome with request code 100. The
                    // subscription above completes only when a LocationCallBack message is
                    // published.
                    settingsResult.Status.StartResolutionForResult(_activity,
                        100);
                }

                    break;
                // Reported as true, so the caller carries on even though the settings cannot be
                // changed from here.
                case LocationSettingsStatusCodes.SettingsChangeUnavailable:
                    _onCallBack.Invoke(true);
                    break;
                // Any other status, such as an error or a cancel, leaves location off.
                default:
                    _onCallBack.Invoke(false);
                    break;
            }
        }
    }
}
