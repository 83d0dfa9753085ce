/*
 * Loads the list of cities when the view model is built and opens the performance list for the
 * city the user picks. The constructor reads the demo flag, wires the command and then starts the
 * load without waiting for it. A demo user gets an extra entry at the top of the list. Once the
 * list is assigned, OnLocationLoaded tells listeners that the list is ready.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Landatra.Mobile.Core.Standard.AppData;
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
    public class AllLocationViewModel : LandatraBaseViewModel
    {
        #region  Fields

        private readonly IHttpService _httpService;
        private readonly IInternetConnection _internetConnection;
        private readonly IDialogService _dialogService;
        private readonly IPlatformService _platformService;
        private readonly IAuthenticationRepository _authenticationRepository;
        /// <summary>
        /// Starts as an empty list, so bindings see an empty collection until the fetch completes.
        /// </summary>
        private List<SingleLocationModel> _allPerformanceLocations;

        #endregion

        #region  Events

        /// <summary>
        /// A public delegate field, not an event. It is raised with null event args after
        /// AllPerformanceLocations is replaced.
        /// </summary>
        public EventHandler OnLocationLoaded;

        #endregion  

        #region Constructor

        public AllLocationViewModel(
            IHttpService httpService,
            IInternetConnection internetConnection,
            IDialogService dialogService,
            IPlatformService platformService,
            IAuthenticationRepository authenticationRepository
        )
        {
            _httpService = httpService;
            _internetConnection = internetConnection;
            _dialogService = dialogService;
            _platformService = platformService;
            _authenticationRepository = authenticationRepository;
            _allPerformanceLocations = new List<SingleLocationModel>();
            // Must be read before GetCityList runs, because that method decides on the demo entry
            // from this flag.
            IsDemoUser = _authenticationRepository.IsDemoUser();

            InitCommands();
            // This is an async void call, so the constructor returns before the fetch completes.
            // Fetch errors are only logged, and the list stays empty.
            GetCityList();
        }

        #endregion

        #region  Properties

        public List<SingleLocationModel> AllPerformanceLocations
        {
            get => _allPerformanceLocations;
            set
            {
                _allPerformanceLocations = value;
                RaisePropertyChanged(() => AllPerformanceLocations);
            }
        }
        public bool IsDemoUser { get; set; }
        /// <summary>
        /// Bound to a tap on a city; the selected SingleLocationModel arrives as the parameter.
        /// </summary>
        public MvxAsyncCommand<SingleLocationModel> CitySelectCommand { get; private set; }

        #endregion

        #region Methods

        private void InitCommands()
        {
            CitySelectCommand = new MvxAsyncCommand<SingleLocationModel>(CitySelectCommandExecute);
        }

        private async Task CitySelectCommandExecute(SingleLocationModel singleLocationModel)
        {
            // Connectivity is checked before navigating. When offline, the user gets an alert and
            // stays on this screen.
            var isConnected = await _internetConnection.IsConnectionAvailable();
            if (isConnected)
            {
                // The selected city's id and name go to PerformanceViewModel through IParam.
                var parameter = new PerformanceParams
                {
                    CityId = singleLocationModel.Id,
                    CityName = singleLocationModel.Name
                };
                await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<PerformanceViewModel, IParam>(parameter);
            }
            else
            {
                await _dialogService.Alert("Please check your internet connection.", "EnCue");
            }
        }

        private async void GetCityList()
        {
            // IsBusy stays true for the whole fetch and is reset in finally, whether the fetch
            // succeeds or fails.
            IsBusy = true;
            try
            {
                var locationList = await _httpService.Get<List<SingleLocationModel>>(ApiConstant.GetCityList);

                // Add this at 0 position only when demo user is login.
                if (IsDemoUser)
                {
                    // The demo entry uses Id -1 and sits at index 0, so for example a fetched list
                    // of 3 cities shows 4 rows, with the demo first.
                    locationList.Insert(0, new SingleLocationModel
                    {
                        Id = -1,
                        Name = "EnCue Performance Demos",
                        ImageName = "city_2"
                    });
                }
                AllPerformanceLocations = locationList;
                OnLocationLoaded?.Invoke(this, null);
            }
            catch (Exception e)
            {
                // Failures are only written to the console, and no dialog is shown.
                Console.WriteLine("~~Error : {0}", e);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion
    }
}
