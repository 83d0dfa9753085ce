/*
 * Lists performances for one of several modes and lets each row download, open or remove one.
 * OnCreate picks the title, wires the guest buttons and subscribes to two view model events, then
 * binds the wait indicator and requests the list. A load event rebuilds the list; a download event
 * stores the id, rebuilds the list and opens the slides. ShowPerformances sets each item's
 * IsDownloaded from DownloadedPerformanceIds, then attaches a new adapter that reads
 * ViewModel.Performances directly. Each row's button goes through Open, which chooses between a
 * library download, a first download, an update prompt and showing the slides.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using Landatra.Mobile.Android.Standard.Helper;
using Landatra.Mobile.Android.Standard.UiService;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Landatra.Mobile.Core.Standard.Model;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Android.Standard.Views
{
    /// <summary>
    /// The nearby, live, city, demo or library performances; each item downloads or opens its
    /// slides, and shows its program and library removal where they apply.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class PerformanceView : BaseActivity<PerformanceViewModel>
    {
        /// <summary>
        /// Created in OnCreate before ManualBindings runs, because the IsBusy binding targets this
        /// instance.
        /// </summary>
        WaitIndicator _waitIndicator;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var param = ViewModel.PerformanceParams;
            currentMenuName = ViewModel.IsPerformanceLibrary ? "PerformanceLibrary" : "Home";
            // The library title takes precedence, then a non-empty city name, then the live flag;
            // for example a live list with CityName "Paris" is titled "Paris", and one with an
            // empty city name is titled "Live Performances".
            Title = ViewModel.IsPerformanceLibrary ? AppConstant.PerformanceLibraryMenuTitle
                : !string.IsNullOrEmpty(param.CityName) ? param.CityName : param.IsLive ? "Live Performances" : "Nearby Performances";
            SetContentView(Resource.Layout.PerformanceScreen);
            CanGoBack = !ViewModel.IsPerformanceLibrary;
            SetupToolbar();
            InitSideDrawer();
            FindViewById<Button>(Resource.Id.btnSignup).Click += (s, e) => ViewModel.RequestSignupWIthBack();
            FindViewById<Button>(Resource.Id.btnLogin).Click += (s, e) => ViewModel.RequestLoginWIthBack();
            FindViewById<Button>(Resource.Id.btnFacebook).Click += (s, e) =>
            {
                ViewModel.SetFacebookLoginParams();
                LoginWithFacebook();
            };
            // The events may be raised from background work, so any handler that touches views is
            // moved onto the UI thread.
            ViewModel.OnPerformanceLoaded += (s, e) => RunOnUiThread(ShowPerformances);
            // The push service reads the stored id to know which download a "PU" message outdates.
            ViewModel.OnPerformanceDownloaded += (s, e) => RunOnUiThread(() =>
            {
                SharedPreferenceHelper.SetLastDownloadedPerformanceId(this, ViewModel.DownloadedPerformance.Id);
                // The list is rebuilt before the slides open, so the row's download state is
                // recomputed from DownloadedPerformanceIds.
                ShowPerformances();
                ViewModel.ShowSlide(ViewModel.DownloadedPerformance);
            });
            _waitIndicator = new WaitIndicator(this);
            // Must follow the creation of _waitIndicator, since the binding set binds to that
            // object.
            ManualBindings();
            // The first load; its results come back through OnPerformanceLoaded rather than as a
            // return value.
            ViewModel.GetPerformance();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (!ViewModel.NeedReload) return;
            // The flag is cleared before reloading, so later resumes do not reload again until
            // something sets it.
            ViewModel.NeedReload = false;
            ViewModel.GetPerformance();
        }

        private void ManualBindings()
        {
            var bindingSet = this.CreateBindingSet<PerformanceView, PerformanceViewModel>();
            bindingSet.Bind(_waitIndicator)
                 .For(p => p.Visible)
                 .To(vm => vm.IsBusy);
            bindingSet.Apply();
        }

        private void ShowPerformances()
        {
            // Only a guest on the library screen gets the sign-in panel instead of a list message.
            var isGuestLibrary = ViewModel.IsPerformanceLibrary && ViewModel.UserType == "Guest";
            var message = FindViewById<TextView>(Resource.Id.tvMessage);
            // The message is chosen in a fixed order: a guest library gets the unauthorized text,
            // another library gets the empty-library text, and any other mode gets the
            // no-performance text.
            message.Text = isGuestLibrary ? MessageConstant.LibrayUnAuthorizedUserMessege
                : ViewModel.IsPerformanceLibrary ? AppConstant.NolibraryPerformanceText : MessageConstant.NoPerformanceMessege;
            // A guest library shows its message even when items exist; otherwise the message
            // appears only for an empty list.
            message.Visibility = isGuestLibrary || ViewModel.Performances.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            FindViewById(Resource.Id.llGuest).Visibility = isGuestLibrary ? ViewStates.Visible : ViewStates.Gone;
            // Every item's flag is overwritten on each rebuild, so a performance removed from
            // DownloadedPerformanceIds shows as not downloaded again.
            foreach (var performance in ViewModel.Performances)
                performance.IsDownloaded = ViewModel.DownloadedPerformanceIds.Contains(performance.Id);
            // A new adapter replaces the old one instead of being notified; its Count reads the
            // view model's list live.
            FindViewById<ListView>(Resource.Id.lvPerformances).Adapter = new PerformanceAdapter(this);
        }

        /// <summary>
        /// A library item is downloaded into the library; a new one is downloaded, an outdated
        /// download offers its update, and any other downloaded one opens.
        /// </summary>
        private async void Open(PerformanceModel performance, int index)
        {
            if (ViewModel.IsPerformanceLibrary)
            {
                await ViewModel.DownloadLibraryPerformance(performance);
                return;
            }
            if (!performance.IsDownloaded)
            {
                await ViewModel.Download(performance, index);
                return;
            }
            // DownloadedPerformance is read on the next line, so this call has to come first.
            ViewModel.SetDownloadedPerformance();
            // The dialog only appears for a deprecated download; accepting downloads it again, and
            // "Not Now" or any other answer opens the outdated slides.
            if (ViewModel.DownloadedPerformance.IsDeprecated && await Mvx.IoCProvider.Resolve<IDialogService>().ConfirmAsync(
                    MessageConstant.DeprecatedPerformanceMessage, MessageConstant.DeprecatedPerformanceTitle,
                    MessageConstant.DeprecatedPerformancePopupOkText, "Not Now"))
                await ViewModel.Download(performance, index);
            else
                ViewModel.ShowSlide(performance);
        }

        /// <summary>
        /// Rows are built from the view model by position; GetView ignores convertView, so each row
        /// is newly inflated and gets its click handlers only once.
        /// </summary>
        private class PerformanceAdapter : BaseAdapter
        {
            private readonly PerformanceView _view;

            public PerformanceAdapter(PerformanceView view)
            {
                _view = view;
            }

            public override int Count => _view.ViewModel.Performances.Count;

            /// <summary>
            /// Nothing reads items through the adapter; rows take their performance from
            /// ViewModel.Performances by position.
            /// </summary>
            public override Java.Lang.Object GetItem(int position) => null;

            /// <summary>
            /// The row position serves as the id, so ids change whenever the list order changes.
            /// </summary>
            public override long GetItemId(int position) => position;

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var viewModel = _view.ViewModel;
                var performance = viewModel.Performances[position];
                var view = _view.LayoutInflater.Inflate(Resource.Layout.performance_item, parent, false);
                view.FindViewById<TextView>(Resource.Id.tvTitle).Text = performance.Title;
                view.FindViewById<TextView>(Resource.Id.tvVenue).Text = performance.VenueName;
                // The pattern gives an abbreviated month, an unpadded day, the year, a 12-hour
                // clock and an AM/PM designator, formatted with the current culture.
                view.FindViewById<TextView>(Resource.Id.tvDate).Text = performance.BroadcastDateTime.ToString("MMM d, yyyy h:mm tt");
                var download = view.FindViewById<Button>(Resource.Id.btnDownload);
                download.Text = performance.DownloadButtonText;
                // The position is captured with the performance and passed on to Download as its
                // index.
                download.Click += (s, e) => _view.Open(performance, position);
                var pdf = view.FindViewById<Button>(Resource.Id.btnPdf);
                pdf.Visibility = performance.HasProgramPdf ? ViewStates.Visible : ViewStates.Gone;
                pdf.Click += (s, e) => viewModel.DownloadPdf(performance);
                var remove = view.FindViewById<Button>(Resource.Id.btnRemove);
                // The remove button appears only on the library screen.
                remove.Visibility = viewModel.IsPerformanceLibrary ? ViewStates.Visible : ViewStates.Gone;
                remove.Click += (s, e) => viewModel.RemoveFromLibrary(performance);
                return view;
            }
        }
    }
}
