/*
 * Shows a performance's slides in a ViewPager and its sections in a horizontal timeline. Three
 * flags share the state. _isSynced says whether the pager follows the live broadcast. _isMoving
 * marks page changes made by code, so PageSelected can tell them from user swipes. _isPolling
 * keeps a single polling loop on the handler. The view model drives the screen through its
 * StartTimer, broadcast-update and synced events. EncueMessenger messages naming this performance
 * reload the slides or offer a re-download.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using Landatra.Mobile.Android.Standard.Adapters;
using Landatra.Mobile.Android.Standard.UiService;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Enum;
using Landatra.Mobile.Core.Standard.Helper;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Landatra.Mobile.Core.Standard.Model;
using Landatra.Mobile.Core.Standard.ViewModel;
using Newtonsoft.Json;

namespace Landatra.Mobile.Android.Standard.Views
{
    /// <summary>
    /// The slides of a downloaded performance with its timeline. While the performance can sync,
    /// the broadcast is polled and the pager follows it until the user pages away; the sync
    /// button follows it again.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class PerformanceSlideView : BaseActivity<PerformanceSlideViewModel>
    {
        WaitIndicator _waitIndicator;
        ViewPager _pager;
        RecyclerView _timeline;
        ImageView _sync;
        PerformanceSlideAdapter _adapter;
        Handler _handler;
        bool _isSynced, _isMoving, _isPolling;
        /// <summary>
        /// GetHashCode makes the name differ per instance, so each open screen subscribes and
        /// unsubscribes under its own name.
        /// </summary>
        string _subscriberName;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Title = ViewModel.Performance.Title;
            SetContentView(Resource.Layout.PerformanceSlideScreen);
            IsShowBack = true;
            SetupToolbar();
            _pager = FindViewById<ViewPager>(Resource.Id.vpSlides);
            _pager.PageSelected += (s, e) =>
            {
                // Programmatic moves and an already unsynced state are ignored. A user swipe while
                // synced turns following off and switches the icon to its unsynced image.
                if (_isMoving || !_isSynced) return;
                _isSynced = false;
                ShowSyncState();
            };
            _timeline = FindViewById<RecyclerView>(Resource.Id.rvTimeline);
            _timeline.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));
            _sync = FindViewById<ImageView>(Resource.Id.ivSync);
            _sync.Click += (s, e) => Sync();
            // The parameterless Handler binds to the looper of the thread running OnCreate, which
            // is the UI thread, so Poll runs there.
            _handler = new Handler();
            ViewModel.StartTimer += (s, e) => RunOnUiThread(() =>
            {
                // The StartTimer event also turns following back on before polling starts.
                _isSynced = true;
                StartTimer();
            });
            ViewModel.OnBoardcastUpdate += (s, e) => RunOnUiThread(MoveToBroadcast);
            ViewModel.OnPerformanceSynced += (s, e) => RunOnUiThread(ShowTimeline);
            _waitIndicator = new WaitIndicator(this);
            ManualBindings();
            // Messages published before this screen opened are already in the stored performance.
            _subscriberName = nameof(PerformanceSlideView) + GetHashCode();
            EncueMessenger.ClearCacheData(NotificationTypeEnum.PerformanceUpdated);
            EncueMessenger.ClearCacheData(NotificationTypeEnum.PerformanceStateUpdated);
            EncueMessenger.Subscribe(NotificationTypeEnum.PerformanceUpdated, new EncueMessengerSubscriber
            {
                SubscriberName = _subscriberName,
                SubscriberFunc = data => OnNotification(data, OfferUpdate)
            });
            EncueMessenger.Subscribe(NotificationTypeEnum.PerformanceStateUpdated, new EncueMessengerSubscriber
            {
                SubscriberName = _subscriberName,
                SubscriberFunc = data => OnNotification(data, LoadSlides)
            });
            // Following starts on only when the performance can sync.
            _isSynced = ViewModel.Performance.CanSync;
            // LoadSlides is async void. It runs to its first await, and the rest of OnCreate
            // continues before the slides arrive.
            LoadSlides();
            if (ViewModel.Performance.IsDeprecated) OfferUpdate();
        }

        protected override void OnDestroy()
        {
            // Passing null removes every pending callback, which ends the Poll loop. Without this,
            // Poll would keep rescheduling itself after the screen closes.
            _handler.RemoveCallbacksAndMessages(null);
            EncueMessenger.UnSubscribe(NotificationTypeEnum.PerformanceUpdated, _subscriberName);
            EncueMessenger.UnSubscribe(NotificationTypeEnum.PerformanceStateUpdated, _subscriberName);
            // The adapter is still null if LoadSlides has not finished.
            _adapter?.RemoveAll();
            base.OnDestroy();
        }

        /// <summary>
        /// Called from the slide's JavaScript interface, off the UI thread.
        /// </summary>
        public void ShowImage(string url, int position)
        {
            RunOnUiThread(() =>
            {
                // LoadSlides later restores the pager to this index.
                ViewModel.Performance.CurrentSlideIndex = position;
                ViewModel.ShowImage(url);
            });
        }

        private void ManualBindings()
        {
            var bindingSet = this.CreateBindingSet<PerformanceSlideView, PerformanceSlideViewModel>();
            bindingSet.Bind(_waitIndicator)
                 .For(p => p.Visible)
                 .To(vm => vm.IsBusy);
            bindingSet.Apply();
        }

        private async void LoadSlides()
        {
            await ViewModel.GetSlides();
            _adapter = new PerformanceSlideAdapter(this, ViewModel, string.Empty);
            // _isMoving brackets the code-driven page change, so PageSelected does not treat it as
            // a swipe and drop sync.
            _isMoving = true;
            _pager.Adapter = _adapter;
            _pager.SetCurrentItem(ViewModel.Performance.CurrentSlideIndex, false);
            _isMoving = false;
            ShowTimeline();
            // StartTimer ignores repeat calls, so a reload after a notification does not start a
            // second poll loop.
            if (ViewModel.Performance.CanSync) StartTimer();
            ShowSyncState();
        }

        /// <summary>
        /// Deserializes the payload as a performance and runs the action on the UI thread only when
        /// its Id matches this screen's performance. Messages for other performances are ignored,
        /// and the method returns true in every case.
        /// </summary>
        private bool OnNotification(string data, System.Action action)
        {
            if (JsonConvert.DeserializeObject<PerformanceModel>(data)?.Id == ViewModel.Performance.Id)
                RunOnUiThread(action);
            return true;
        }

        private async void OfferUpdate()
        {
            // "Not Now" keeps the current slides. Accepting re-downloads the performance, passing
            // the current page, and then reloads.
            if (!await Mvx.IoCProvider.Resolve<IDialogService>().ConfirmAsync(MessageConstant.DeprecatedPerformanceMessage,
                    MessageConstant.DeprecatedPerformanceTitle, MessageConstant.DeprecatedPerformancePopupOkText, "Not Now"))
                return;
            await ViewModel.ReDownloadDeprecatedPerformance(ViewModel.Performance, _pager.CurrentItem);
            LoadSlides();
        }

        private void StartTimer()
        {
            if (_isPolling) return;
            _isPolling = true;
            // The idle time is in seconds and is converted to milliseconds for PostDelayed. The
            // first poll waits one full period.
            _handler.PostDelayed(Poll, (long)(AppConstant.PerfromanceSlideAutoSyncIdleTimeInSec * 1000));
        }

        /// <summary>
        /// Skipped while offline, so a lost connection does not stack an alert every few seconds.
        /// </summary>
        private async void Poll()
        {
            if (await Mvx.IoCProvider.Resolve<IInternetConnection>().IsConnectionAvailable())
                ViewModel.GetBroadcast();
            // Reschedules itself every time, whether or not it was online, so one loop runs until
            // OnDestroy clears the handler.
            _handler.PostDelayed(Poll, (long)(AppConstant.PerfromanceSlideAutoSyncIdleTimeInSec * 1000));
        }

        private void MoveToBroadcast()
        {
            var broadcast = ViewModel.BroadcastInfo;
            // Finds the slide whose Id and SectionId both match the broadcast. Null Slides gives
            // -1.
            var index = ViewModel.Slides?.FindIndex(x => x.Id == broadcast.CurrentSlideId && x.SectionId == broadcast.CurrentSectionId) ?? -1;
            // Nothing moves while not following, when the broadcast slide is not loaded, or before
            // the adapter is set.
            if (!_isSynced || index < 0 || _pager.Adapter == null) return;
            _isMoving = true;
            _pager.SetCurrentItem(index, true);
            _isMoving = false;
        }

        private void ShowTimeline()
        {
            // A new adapter is built on each call, so a sync replaces the whole timeline with the
            // current sections.
            _timeline.SetAdapter(new TimelineAdapter(ViewModel.Sections, this));
        }

        private void Sync()
        {
            if (!ViewModel.Performance.CanSync)
            {
                Mvx.IoCProvider.Resolve<IDialogService>().Alert(MessageConstant.PerformanceCannotSyncMessage, MessageConstant.PerformanceCannotSyncTitle);
                return;
            }
            // Tapping sync turns following back on and fetches the broadcast at once instead of
            // waiting for the next poll.
            _isSynced = true;
            ShowSyncState();
            ViewModel.GetBroadcast();
        }

        private void ShowSyncState()
        {
            // Shows the disabled image when the performance cannot sync. Otherwise it shows the
            // enabled or unsynced image, depending on whether the pager follows the broadcast.
            var image = !ViewModel.Performance.CanSync ? AppConstant.SyncButtonDisabledImage
                : _isSynced ? AppConstant.SyncButtonEnabledImage : AppConstant.SyncButtonUnSyncImage;
            _sync.SetImageResource(Resources.GetIdentifier(image, "drawable", PackageName));
        }
    }
}
