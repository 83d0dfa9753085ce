/*
 * Init or Prepare stores the list source in PerformanceParams, and GetPerformance turns it into a
 * request through GetUrl and GetParams, then marks which items are already stored before raising
 * OnPerformanceLoaded. Download and DownloadLibraryPerformance fetch a performance, replace the
 * images in their own folder, save the model through the repository and then notify the view or
 * open the slide screen. The login and signup helpers rebuild PresentationParams from the same
 * PerformanceParams so the list can be reopened afterwards. PerformanceParams must be set before
 * GetPerformance or GetPresentationParams runs, because both read its members without a null
 * check.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Exceptions;
using Landatra.Mobile.Core.Standard.Helper;
using Landatra.Mobile.Core.Standard.Interface;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    /// <summary>
    /// Performance list for the nearby, live, city, demo or library source, and the entry point for
    /// downloading and opening performances.
    /// </summary>
    public class PerformanceViewModel : AuthenticationBaseViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly IHttpService _httpService;
        private readonly IPerformanceRepository _performanceRepository;
        private readonly IPlatformService _platformService;
        /// <summary>
        /// Backing field for Performances; assigning a new list goes through the setter, but
        /// changing the list in place does not.
        /// </summary>
        private List<PerformanceModel> _performances;
        /// <summary>
        /// The int argument is the index passed to Download, so the view can update that one list
        /// item.
        /// </summary>
        public EventHandler<int> OnPerformanceDownloaded;
        private readonly PerformanceImageDownloadHelper _imageDownloadHelper;
        /// <summary>
        /// Every call in this class passes 0, because the view only needs to know that the list
        /// changed.
        /// </summary>
        public EventHandler<int> OnPerformanceLoaded;
        /// <summary>
        /// Holds the repository's downloaded performance after a public list load, or the model
        /// that Download just saved.
        /// </summary>
        public PerformanceModel DownloadedPerformance;
        /// <summary>
        /// Read by GetPerformance, GetUrl, GetParams and GetPresentationParams, so Init or Prepare
        /// must set it first.
        /// </summary>
        public PerformanceParams PerformanceParams;

        public PerformanceViewModel(
            IHttpService httpService,
            IPerformanceRepository performanceRepository,
            IDialogService dialogService,
            IPlatformService platformService,
            IPermissionService permissionService)
            : base(permissionService)
        {
            _httpService = httpService;
            _performanceRepository = performanceRepository;
            _dialogService = dialogService;
            _platformService = platformService;
            _imageDownloadHelper = new PerformanceImageDownloadHelper(platformService);
            // The list starts empty so bindings and RemoveFromLibrary never see null before the
            // first load.
            Performances = new List<PerformanceModel>();
        }

        public List<PerformanceModel> Performances
        {
            get => _performances;
            set
            {
                _performances = value;
                // Fires only when a whole new list is assigned; Add or Remove on the current list
                // raises nothing.
                RaisePropertyChanged(() => Performances);
            }
        }

        public string CityName { get; set; }

        public bool IsPerformanceLibrary { get; set; }

        public List<long> DownloadedPerformanceIds { get; set; }

        /// <summary>
        /// Does the same work as Prepare for a typed parameter, but with no null check, so a null
        /// argument throws at the IsPerformanceLibrary line.
        /// </summary>
        public void Init(PerformanceParams performanceParams)
        {
            try
            {
                DownloadedPerformanceIds = new List<long>();
                IsPerformanceLibrary = performanceParams.IsPerformanceLibrary;
                PerformanceParams = performanceParams;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // The bare throw rethrows after logging and keeps the original stack trace.
                throw;
            }
        }

        public override void Prepare(IParam parameter)
        {
            try
            {
                // Re-created on each navigation so ids from an earlier list don't mark items as
                // downloaded.
                DownloadedPerformanceIds = new List<long>();
                // Any other parameter type becomes null here, and the earlier IsPerformanceLibrary
                // and PerformanceParams are kept.
                var performanceParams = parameter as PerformanceParams;
                if (performanceParams != null)
                {
                    IsPerformanceLibrary = performanceParams.IsPerformanceLibrary;
                    PerformanceParams = performanceParams;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Downloads the timeline and its images and saves the performance. When reDownload is
        /// true, OnPerformanceDownloaded is not raised so the list isn't refreshed by the event.
        /// </summary>
        public async Task<bool> Download(PerformanceModel performance, int index, bool reDownload = false)
        {
            IsBusy = true;
            try
            {
                // Unlike the slide view's re-download, this request also sends the device id.
                var downloadPerformance =
                    await _httpService.Get<TimelineViewModel>(
                        ApiConstant.DownloadPerformance,
                        new {performanceId = performance.Id, deviceId = _platformService.GetDeviceId()});

                // Only one performance's images are kept under "performance"; downloading a new
                // one replaces the images of the previous one.
                await _platformService.ClearDownloadImages(AppConstant.PerformandceImageFolder);
                // The returned timeline, built from the downloaded pieces, is the one saved on the
                // model.
                var updatedTimeline = await _imageDownloadHelper.DownloadImage(downloadPerformance.Pieces, AppConstant.PerformandceImageFolder);

                // The flags are set before Add, so the stored copy is saved as downloaded and not
                // deprecated.
                performance.IsDownloaded = true;
                performance.IsDeprecated = false;
                performance.Timeline = updatedTimeline;
                MergePerformanceBasicInfo(performance, downloadPerformance);

                await _performanceRepository.Add(performance);
                // Short pause after saving, before the id list is read back from the repository.
                await Task.Delay(200);

                // Reloaded from the repository after saving so the list sees the new id.
                DownloadedPerformanceIds = _performanceRepository.GetPerformanceIdList();
                DownloadedPerformance = performance;
                if (!reDownload)
                    OnPerformanceDownloaded?.Invoke(this, index);

                return true;
            }
            catch (NoInterntException e)
            {
                await _dialogService.Alert(e.Message, "EnCue");
            }
            catch (Exception e)
            {
                await _dialogService.Alert("Fail to download", "EnCue");
                Console.WriteLine("~~Error : {0}", e);
            }
            finally
            {
                // IsBusy is cleared on every path, including after an alert has been shown.
                IsBusy = false;
            }
            // Reached only after one of the catch blocks has handled a failure.
            return false;
        }

        /// <summary>
        /// Copies eight detail fields from the server response over the list item's values, using
        /// the same mapping as PerformanceSlideViewModel.
        /// </summary>
        private void MergePerformanceBasicInfo(PerformanceModel performance, TimelineViewModel downloadPerformance)
        {
            performance.ModifiedDate = downloadPerformance.PerformanceDetail.ModifiedDate;
            performance.BroadcastDateTime = downloadPerformance.PerformanceDetail.BroadcastDateTime;
            performance.Status = downloadPerformance.PerformanceDetail.Status;
            performance.Description = downloadPerformance.PerformanceDetail.Description;
            performance.CityName = downloadPerformance.PerformanceDetail.CityName;
            performance.Title = downloadPerformance.PerformanceDetail.Title;
            performance.PerformanceState = downloadPerformance.PerformanceDetail.PerformanceState;
            performance.VenueName = downloadPerformance.PerformanceDetail.VenueName;
        }

        public void ShowSlide(PerformanceModel performanceModel)
        {
            // PerformanceSlideViewModel.Prepare loads the stored copy by Id and takes
            // CurrentSlideIndex and IsLibraryPerformance from this model; GetResult blocks until
            // navigation completes.
            Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<PerformanceSlideViewModel, IParam>(performanceModel).GetAwaiter().GetResult();
        }

        public async Task DownloadPdf(PerformanceModel performanceModel)
        {
            IsBusy = true;
            try
            {
                // The link is built only from the performance id and is opened by the platform
                // service.
                var pdfLink = ImageUrlBuilder.GetPerformancePdf(performanceModel.Id);
                await _platformService.OpenFile(pdfLink);
            }
            catch (Exception e)
            {
                // Failures are only logged, so the user sees no alert.
                Console.WriteLine("~~Error : {0}", e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Does nothing unless the user confirms. The item is removed locally only after the server
        /// call succeeds, and NeedReload asks for a fresh list later.
        /// </summary>
        public async Task RemoveFromLibrary(PerformanceModel performanceModel)
        {
            try
            {
                // Returns false when the user picks "Not Now", and nothing else runs.
                var requireConfirm = await _dialogService.ConfirmAsync(
                    AppConstant.LibraryPerformanceRemoveMessage,
                    string.Empty, "OK", "Not Now");
                if (!requireConfirm)
                    return;
                // Busy is set only after the dialog, so the confirmation is not covered by the
                // busy state.
                IsBusy = true;
                await _httpService.Post<object>(ApiConstant.RemoveFromLibrary, new {performanceId = performanceModel.Id});
                // Removed in place only after the Post succeeds, so the setter's property change
                // is not raised and the OnPerformanceLoaded call below is what updates the view.
                Performances.Remove(performanceModel);
                NeedReload = true;
                IsBusy = false;
                // Index 0 is passed only so the view reloads the list.
                OnPerformanceLoaded?.Invoke(this, 0);
            }
            catch (Exception e)
            {
                // Errors are logged without an alert; if the Post failed, the item is still in the
                // list.
                Console.WriteLine("~~Error : {0}", e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Library downloads use their own "libraryPref" image folder, so they don't remove the
        /// images of a regular download. Without a callback it goes straight to the slide view.
        /// </summary>
        public async Task DownloadLibraryPerformance(PerformanceModel performanceModel, Action<PerformanceModel, int> showSlideViewAction = null, int index = 0)
        {
            IsBusy = true;
            try
            {
                // The response is read as a PerformanceModel, and its Timeline is what gets passed
                // to the image download.
                var downloadPerformance = await _httpService.Get<PerformanceModel>(ApiConstant.DownloadPerformance,
                    new {performanceId = performanceModel.Id, deviceId = _platformService.GetDeviceId()});
                await _platformService.ClearDownloadImages("libraryPref");
                performanceModel.Timeline = await _imageDownloadHelper.DownloadImage(downloadPerformance.Timeline, "libraryPref");

                // Set before saving, and carried to the slide view because
                // PerformanceSlideViewModel.Prepare copies IsLibraryPerformance from the model it
                // receives.
                performanceModel.IsLibraryPerformance = true;
                await _performanceRepository.Add(performanceModel);
                await Task.Delay(100);
                if (showSlideViewAction == null)
                    ShowSlide(performanceModel);
                else
                    showSlideViewAction(performanceModel, index);
            }
            catch (Exception e)
            {
                // There is no separate no-connection case here, so every failure shows the same
                // generic alert.
                await _dialogService.Alert("Fail to download", "EnCue");
                Console.WriteLine("~~Error : {0}", e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void RequestSignupWIthBack()
        {
            var preparePresentationParams = GetPresentationParams();
            // The parameters carry this view model's name as SuccessViewModelName, so the list can
            // be shown again after signup.
            Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<SignupViewModel, IParam>(preparePresentationParams).GetAwaiter().GetResult();
        }

        public void RequestLoginWIthBack()
        {
            var preparePresentationParams = GetPresentationParams();
            Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<LoginViewModel, IParam>(preparePresentationParams).GetAwaiter().GetResult();
        }

        public void SetFacebookLoginParams()
        {
            // Stores the parameters on PresentationParams instead of navigating, for use once the
            // Facebook login returns.
            PresentationParams = GetPresentationParams();
        }

        /// <summary>
        /// Captures the current list source so that, after login or signup, the same list can be
        /// shown again.
        /// </summary>
        public PresentationParams GetPresentationParams()
        {
            // PerformanceId and CurrentSlideIndex are left at their defaults, because a list, not
            // a slide, is being restored.
            return new PresentationParams
            {
                SuccessViewModelName = ViewModelNames.PerformanceViewModel.FullName,
                IsLive = PerformanceParams.IsLive,
                IsPerformanceLibrary = PerformanceParams.IsPerformanceLibrary,
                Lat = PerformanceParams.Lat,
                Lng = PerformanceParams.Lng,
                CityId = PerformanceParams.CityId,
                CityName = PerformanceParams.CityName
            };
        }

        public async Task GetPerformance()
        {
            IsBusy = true;
            try
            {
                // The inner try handles the request errors, so the outer finally still clears
                // IsBusy after the no-connection alert and back navigation.
                try
                {
                    // Guests have no library, so an empty list is shown without a request.
                    if (IsPerformanceLibrary && UserType == "Guest")
                    {
                        Performances = new List<PerformanceModel>();
                    }
                    else
                    {
                        // Both values come from the same PerformanceParams, so the URL and the
                        // query always describe the same source.
                        var url = GetUrl(PerformanceParams);
                        var param = GetParams(PerformanceParams);
                        // CityName is only overwritten when the parameters carry one; otherwise
                        // the previous value stays.
                        if (!string.IsNullOrEmpty(PerformanceParams.CityName))
                            CityName = PerformanceParams.CityName;
                        // Assigning through the setter raises the Performances property change.
                        Performances = await _httpService.Get<List<PerformanceModel>>(url, param);

                        // Downloaded ids only mark items in the public lists; library lists skip
                        // this.
                        if (!PerformanceParams.IsPerformanceLibrary)
                        {
                            DownloadedPerformanceIds = _performanceRepository.GetPerformanceIdList();
                            SetDownloadedPerformance();
                        }
                    }

                    // Also raised on the guest path, so the view shows the empty list.
                    OnPerformanceLoaded?.Invoke(this, 0);
                }
                catch (NoInterntException e)
                {
                    await _dialogService.Alert(e.Message, "EnCue");
                    // With no connection the screen is left after the alert.
                    NavigationBackCommand.Execute();
                }
                catch (Exception e)
                {
                    // On any other error the previous Performances list stays and
                    // OnPerformanceLoaded is not raised.
                    Console.WriteLine("~~Error : {0}", e);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void SetDownloadedPerformance()
        {
            // Replaces DownloadedPerformance with whatever the repository currently reports as
            // downloaded.
            DownloadedPerformance = _performanceRepository.GetDownloadedPerformance();
        }

        /// <summary>
        /// Order matters: library comes first, CityId -1 selects the demo list, a positive CityId
        /// selects a city, and otherwise IsLive chooses between live and nearby.
        /// </summary>
        private string GetUrl(PerformanceParams performanceParams)
        {
            if (performanceParams.IsPerformanceLibrary)
                return ApiConstant.GetPerformanceLibrary;
            // Example: CityId -1 with IsLive true still returns the demo URL, because IsLive is
            // only checked after both city tests.
            if(performanceParams.CityId == -1)
                return ApiConstant.GetDemoPerformance;
            if (performanceParams.CityId > 0)
                return ApiConstant.GetCityPerformance;
            // Example: CityId 0 and IsLive false gives the nearby URL; IsLive true gives the live
            // URL.
            return !performanceParams.IsLive ? ApiConstant.GetNearByPerformance : ApiConstant.GetLivePerformance;
        }

        /// <summary>
        /// Must follow the same order as GetUrl. The library needs no query, and the demo list
        /// (CityId -1) gets lat/lng.
        /// </summary>
        private object GetParams(PerformanceParams performanceParams)
        {
            // Returning null sends the library request with no query values.
            if (performanceParams.IsPerformanceLibrary)
                return null;
            // A positive CityId sends only cityId, with no coordinates.
            if (performanceParams.CityId > 0)
                return new {cityId = performanceParams.CityId};
            // Reached for CityId 0, -1 or any other non-positive value, so the demo, live and
            // nearby lists all send lat and lng.
            return new { lat = performanceParams.Lat, lng= performanceParams.Lng};
        }
    }
}
