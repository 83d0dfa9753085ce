/*
 * Drives the home screen: on construction it loads menu items and performance intros from the
 * content service, and it starts a background check for a live performance near the user. The live
 * check polls for a GPS fix through GetLocation and asks the HTTP service for a title. A non-empty
 * answer sets LivePerformanceTitle and HasLivePerformance, and OnLivePerformanceFlagLoaded is then
 * fired. NavigateToPerformance is the way out: after a connectivity check it packs the current
 * coordinates into PerformanceParams and opens PerformanceViewModel.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmValidation;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Exceptions;
using Landatra.Mobile.Core.Standard.Interface;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Landatra.Mobile.Core.Standard.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class HomeViewModel : LandatraBaseViewModel
    {
        private readonly IContentService _contentService;
        private readonly IDialogService _dialogService;
        private readonly IHttpService _httpService;
        private readonly IInternetConnection _internetConnection;
        private readonly IPermissionService _permissionService;
        private readonly IPlatformService _platformService;

        private bool _hasLivePerformance;

        /// <summary>
        /// Invoked with 0 when CheckLivePerformance ends its try block or either catch block, so a
        /// view can end its loading state whether a live performance was found, not found, or an
        /// error was caught.
        /// </summary>
        public System.EventHandler<int> OnLivePerformanceFlagLoaded;

        public HomeViewModel(IContentService contentService,
                             IHttpService httpService,
                             IPermissionService permissionService,
                             IPlatformService platformService,
                             IDialogService dialogService,
                             IInternetConnection internetConnection)
        {
            _contentService = contentService;
            _httpService = httpService;
            _permissionService = permissionService;
            _platformService = platformService;
            _dialogService = dialogService;
            this._internetConnection = internetConnection;

            // The base constructor has already run SetUserType, so UserType is set when LoadData
            // reads it for the menu.
            LoadData();

        }

        public async void NavigateToPerformance(bool isLive)
        {
            if (!await _internetConnection.IsConnectionAvailable())
            {
                await _dialogService.Alert("Please check your internet connection.", "EnCue");
                return;
            }

            // Uses the synchronous location call, not the polling GetLocation. A null result falls
            // back to 0, 0; for example, no fix gives Lat = 0 and Lng = 0, with IsLive as passed.
            var location = _permissionService.GetCurrentLocation();
            var param = new PerformanceParams
            {
                Lng = location?.Lng ?? 0,
                Lat = location?.Lat ?? 0,
                IsLive = isLive
            };

            Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<PerformanceViewModel, IParam>(param).GetAwaiter().GetResult();
        }

        private string _livePerformanceTitle;

        public bool HasLivePerformance
        {
            get { return _hasLivePerformance; }
            set
            {
                _hasLivePerformance = value;
                RaisePropertyChanged(() => HasLivePerformance);
            }
        }

        public string LivePerformanceTitle
        {
            get { return _livePerformanceTitle; }
            // RaiseAllPropertiesChanged notifies every property, so bindings also re-read
            // MenuItems and GpsLocationViewModel, whose setters raise nothing, whenever the title
            // changes.
            set { _livePerformanceTitle = value; RaiseAllPropertiesChanged(); }
        }

        public List<MvxViewModel> MenuItems { get; private set; }
        public GpsLocationViewModel GpsLocationViewModel { get; set; }

        public void LoadData()
        {
            // CheckLivePerformance is async void, so it returns at its first incomplete await and
            // MenuItems and GpsLocationViewModel can be assigned before the live check completes.
            CheckLivePerformance();
            MenuItems = _contentService.GetHomeSlidebarMenuItems(UserType);
            GpsLocationViewModel = _contentService.GetAllPerformanceIntros();
        }

        public async void CheckLivePerformance()
        {
            try
            {
                // Both checks must pass before a location is requested; otherwise the method only
                // warns when offline and leaves the live flags untouched.
                if (_permissionService.HasLocationAccess() && _permissionService.IsLocationPermissionGranted())
                {
                    var location = await GetLocation();

                    if (location.HasLocation())
                    {
                        string livePerformance = await _httpService.Get<string>(ApiConstant.CheckLivePerformance, new { location.Lat, location.Lng, isLive = true });

                        // An empty or null answer leaves HasLivePerformance and
                        // LivePerformanceTitle at their previous values; nothing here sets them
                        // back to false or null.
                        if (!string.IsNullOrEmpty(livePerformance))
                        {
                            LivePerformanceTitle = livePerformance;
                            HasLivePerformance = true;
                        }
                    }
                }
                else
                {
                    if (!await Mvx.IoCProvider.Resolve<IInternetConnection>().IsConnectionAvailable())
                    {
                        await Mvx.IoCProvider.Resolve<IDialogService>().Alert("Please check your internet connection.", "EnCue");
                    }
                }
                OnLivePerformanceFlagLoaded?.Invoke(this, 0);
            }
            catch (NoInterntException e)
            {
                // A no-internet failure shows its own message. Any other exception is only written
                // to the console, and both paths still fire OnLivePerformanceFlagLoaded.
                await _dialogService.Alert(e.Message, "EnCue");
                OnLivePerformanceFlagLoaded?.Invoke(this, 0);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("~~Error : {0}", e);
                OnLivePerformanceFlagLoaded?.Invoke(this, 0);
            }
        }

        /// <summary>
        /// Polls for a location up to 4 times, 1 second apart, so the wait is about 4 seconds at
        /// most. It stops early once both Lat and Lng are non-zero. IsBusy is set to true for the
        /// whole wait, and cleared however it ends.
        /// </summary>
        internal async Task<Location> GetLocation()
        {
            IsBusy = true;
            Location location = new Location();
            bool isDone = false;
            int reTry = 0;

            try
            {
                while (!isDone)
                {
                    reTry++;
                    // The delay comes before each read, so even a fix on the first try costs one
                    // second; a fix on the second read returns after about two seconds.
                    await Task.Delay(1000);
                    location = await _permissionService.GetCurrentLocationAsync();
                    // A reading with either coordinate exactly 0 counts as no fix yet.
                    isDone = location.Lat != 0 && location.Lng != 0;

                    // The fourth attempt ends the loop whatever it read, and that last reading is
                    // returned even if it is still 0, 0.
                    if (reTry == 4)
                        isDone = true;

                    if (isDone)
                        break;
                }
            }
            finally
            {
                IsBusy = false;
            }
            return location;
        }
    }
}
