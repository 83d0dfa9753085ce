/*
 * Handles incoming Firebase data messages by reading a notification type and text and forwarding
 * them through EncueMessenger. Performance-updated messages are filtered. One is forwarded only
 * when its id matches the performance id stored as last downloaded in shared preferences. Before
 * forwarding, the stored performance gets the new modified date and is marked deprecated on the
 * main thread. Any exception raised directly in the handler, such as a missing data key, is caught
 * and discarded.
 */
using Android.App;
using Firebase.Messaging;
using Landatra.Mobile.Core.Standard.Enum;
using Landatra.Mobile.Core.Standard.Model;
using Newtonsoft.Json;
using Landatra.Mobile.Core.Standard.Helper;
using Android.Util;
using System;
using MvvmCross;
using MvvmCross.Base;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Android.Standard.Helper;

namespace Landatra.Mobile.Android.Standard
{

    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class EncueFirebaseMessagingService : FirebaseMessagingService
    {

        public override void OnMessageReceived(RemoteMessage message)
        {
            try
            {
                PerformanceModel performanceUpdatedModel;
                // Both keys must be present in the data payload. Otherwise the dictionary indexer
                // throws, and handling ends in the catch below.
                var notificationData = message.Data["notificationText"];
                var notificationType = message.Data["notificationType"];

                if (notificationType.Equals(NotificationTypeEnum.PerformanceUpdated))
                {
                    performanceUpdatedModel = JsonConvert.DeserializeObject<PerformanceModel>(notificationData);

                    if (performanceUpdatedModel == null)
                    {
                        return;
                    }

                    var lastDownloadedPerformanceId = SharedPreferenceHelper.GetLastDownloadedPerformanceId(this);

                    // Zero means no performance was recorded as downloaded. An update for any id
                    // other than the stored one is dropped without being published.
                    if (lastDownloadedPerformanceId != 0 && lastDownloadedPerformanceId == performanceUpdatedModel.Id)
                    {
                        var dispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();

                        // The repository update and the publish run on the main thread. The
                        // dispatch is not awaited, so the log line below may run first.
                        dispatcher
                            .ExecuteOnMainThreadAsync(
                                () =>
                                {
                                    var performanceRepository = Mvx.IoCProvider.Resolve<IPerformanceRepository>();
                                    var performanceModel = performanceRepository.GetDownloadedPerformance();
                                    performanceModel.ModifiedDate = performanceUpdatedModel.ModifiedDate;
                                    performanceModel.IsDeprecated = true;
                                    performanceRepository.UpdatePerformanceDateModified(performanceModel);
                                    EncueMessenger.Publish(notificationType, notificationData);
                                }
                            );
                    }
                }
                else
                {
                    EncueMessenger.Publish(notificationType, notificationData);
                }

                Log.Debug("notification ", "Received");
            }
            catch (Exception)
            {

            }
        }
    }
}
