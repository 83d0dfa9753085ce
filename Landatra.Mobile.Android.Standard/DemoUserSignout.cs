/*
 * Android service that, once started, schedules an automatic sign-out for a demo account. The
 * sign-out fires four hours after the hours counted by DemoUserLoginUtility. It then tells
 * in-process listeners through a local broadcast.
 */
using System;
using Android.Content;
using Android.OS;
using Android.App;
using Android.Runtime;
using AndroidX.LocalBroadcastManager.Content;
using MvvmCross;
using Landatra.Mobile.Android.Standard.Helper;
using Landatra.Mobile.Core.Standard.Interface.Repository;

namespace Landatra.Mobile.Android.Standard
{
    [Service]
    public class DemoUserSignout : Service
    {
        /// <summary>
        /// Returning null makes this a started-only service that clients cannot bind to.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            // Remaining hours before sign-out, floored at zero. If GetHours returns 1, this gives
            // 3 and a delay of 3*60*60*1000 = 10,800,000 ms. If it returns 6, this gives -2,
            // clamped to 0, so the callback is posted with no delay.
            var time = 4 - new DemoUserLoginUtility().GetHours(this);
            if (time < 0)
            {
                time = 0;
            }
            new Handler().PostDelayed(async () => {
                var authenticationRepository = Mvx.IoCProvider
                                 .Resolve<IAuthenticationRepository>();
                // Demo status is checked when the delay ends, so a user who is not a demo user at
                // that moment stays signed in.
                if (authenticationRepository.IsDemoUser())
                {
                    await authenticationRepository.LogOff();
                    var logOutIntent = new Intent("DEMO_LOG_OUT");
                    logOutIntent.PutExtra("DATA", "DATA");
                    LocalBroadcastManager
                       .GetInstance(this)
                       .SendBroadcast(logOutIntent);
                }
            }, Convert.ToInt64(time * 60 * 60 * 1000));
            return base.OnStartCommand(intent, flags, startId);
        }
    }
}
