/*
 * Drives the slide screen for one performance. Prepare loads the performance from the local
 * repository by id. GetSlides refreshes its sync status from the server and loads its slides and
 * sections, then GetBroadcast fetches the live position. Live positions also arrive as
 * LiveSyncMessage messages subscribed in the constructor. TimelineSync applies each position to
 * the shared SectionsBackup list and then rebuilds Sections on the main thread. Prepare must run
 * before the other calls, since each server call and repository read uses Performance.Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Exceptions;
using Landatra.Mobile.Core.Standard.Helper;
using Landatra.Mobile.Core.Standard.Interface;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Landatra.Mobile.Core.Standard.Messaging;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class PerformanceSlideViewModel : LandatraBaseViewModel
    {
        private readonly IHttpService _httpService;
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IDialogService _dialogService;
        private readonly IPlatformService _platformService;
        private readonly IPerformanceRepository _performanceRepository;
        /// <summary>
        /// Keeps the messenger subscription from SubscribeSync alive; MvvmCross holds subscriptions
        /// weakly by default, so losing this token would stop live sync messages from arriving.
        /// </summary>
        private MvxSubscriptionToken _token;
        /// <summary>
        /// View callbacks: OnBoardcastUpdate after GetBroadcast applies a fetched position,
        /// OnPerformanceSynced on the main thread after each TimelineSync that runs to its end, and
        /// StartTimer when a status refresh makes the performance syncable.
        /// </summary>
        public EventHandler OnBoardcastUpdate;
        public EventHandler OnPerformanceSynced;
        public EventHandler StartTimer;
        private readonly PerformanceImageDownloadHelper _imageDownloadHelper;

        public PerformanceSlideViewModel(IPerformanceRepository performanceRepository, IHttpService httpService, IMvxMessenger mvxMessenger, IDialogService dialogService, IPlatformService platformService)
        {
            _performanceRepository = performanceRepository;
            _httpService = httpService;
            _mvxMessenger = mvxMessenger;
            _dialogService = dialogService;
            _platformService = platformService;
            _imageDownloadHelper = new PerformanceImageDownloadHelper(platformService);
            SubscribeSync();
        }

        public override void Prepare(IParam parameter)
        {
            // Either parameter type reloads the stored performance by id and then overlays the
            // slide index and library flag carried by the parameter; any other parameter leaves
            // Performance as it was.
            switch (parameter)
            {
                case PresentationParams presentationParams:
                    SetDownloadedPerformance(presentationParams.PerformanceId);
                    Performance.CurrentSlideIndex = presentationParams.CurrentSlideIndex;
                    Performance.IsLibraryPerformance = presentationParams.IsPerformanceLibrary;
                    break;
                case PerformanceModel performanceModel:
                    SetDownloadedPerformance(performanceModel.Id);
                    Performance.CurrentSlideIndex = performanceModel.CurrentSlideIndex;
                    Performance.IsLibraryPerformance = performanceModel.IsLibraryPerformance;
                    break;
            }

            base.Prepare(parameter);
        }

        public List<SlideModel> Slides { get; set; }
        public PerformanceModel Performance { get; set; }
        public List<SectionModel> Sections { get; set; }
        /// <summary>
        /// Every section, intermissions included; TimelineSync updates these entries and then
        /// rebuilds Sections from them without the intermissions.
        /// </summary>
        public List<SectionModel> SectionsBackup { get; set; }
        public SyncSlideModel BroadcastInfo { get; set; }

        /// <summary>
        /// Fetches a fresh timeline, downloads its piece images into a cleared folder, copies the
        /// detail fields, clears the deprecated flag, saves the performance and makes it current;
        /// returns true on success and false after an alert on any failure.
        /// </summary>
        public async Task<bool> ReDownloadDeprecatedPerformance(PerformanceModel performance, int index)
        {
            IsBusy = true;
            try
            {
                var downloadPerformance =
                    await _httpService.Get<TimelineViewModel>(
                        ApiConstant.DownloadPerformance,
                        new {performanceId = performance.Id});

                // The folder is cleared only after the download call has succeeded, so a failed
                // fetch leaves the previously downloaded images in place.
                await _platformService.ClearDownloadImages(AppConstant.PerformandceImageFolder);
                var updatedTimeline = await _imageDownloadHelper.DownloadImage(downloadPerformance.Pieces, AppConstant.PerformandceImageFolder);
                performance.IsDownloaded = true;
                performance.Timeline = updatedTimeline;
                MergePerformanceBasicInfo(performance, downloadPerformance);
                performance.IsDeprecated = false;
                await _performanceRepository.Add(performance);
                Performance = performance;
                await Task.Delay(200);
                return true;
            }
            catch (NoInterntException e)
            {
                // A no-connection failure shows its own message; every other exception gets a
                // generic alert and is written to the console.
                await _dialogService.Alert(e.Message, "EnCue");
            }
            catch (Exception e)
            {
                await _dialogService.Alert("Fail to download", "EnCue");
                Console.WriteLine("~~Error : {0}", e);
            }
            return false;
        }

        public void SetDownloadedPerformance(long performanceId)
        {
            Performance = _performanceRepository.GetPerformance(performanceId);
        }

        public async Task GetSlides()
        {
            IsBusy = true;
            // Only a performance that cannot sync yet is rechecked; a null status from any server
            // failure skips the update, and StartTimer fires only when the refreshed state turns
            // syncing on.
            if (!Performance.CanSync)
            {
                var newPerformance = await GetPerformanceStatus();
                if (newPerformance != null)
                {
                    Performance.Status = newPerformance.Status;
                    Performance.PerformanceState = newPerformance.PerformanceState;
                    _performanceRepository.UpdatePerformanceState(Performance);
                    if (Performance.CanSync)
                    {
                        StartTimer?.Invoke(this, null);
                    }
                }
            }
            // Slides and sections always come from the local repository, whether or not the status
            // refresh succeeded.
            Slides = _performanceRepository.GetSlides(Performance.Id);
            SectionsBackup = _performanceRepository.GetSections(Performance.Id);
            Sections = SectionsBackup.Where(x => !x.IsIntermission).ToList();
            // GetBroadcast is async void and is not awaited, so IsBusy is cleared before the
            // broadcast result arrives.
            GetBroadcast();
            IsBusy = false;
        }

        public async void GetBroadcast()
        {
            // A null result means the sync call failed; SyncSlide has already shown any alert.
            BroadcastInfo = await SyncSlide();
            if(BroadcastInfo == null)
                return;

            TimelineSync(BroadcastInfo);
            OnBoardcastUpdate?.Invoke(this, null);
        }


        public void ShowImage(string base64String)
        {
            // The string reaches the image screen in the Title field of a PieceModel, and this
            // call blocks until navigation completes.
            Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<PerformanceSlideImageViewModel, IParam>(new PieceModel
                {
                    Title = base64String
                }).GetAwaiter().GetResult();
        }


        /// <summary>
        /// Returns null on any failure and alerts only when there is no connection, so callers
        /// treat null as nothing to apply.
        /// </summary>
        public async Task<SyncSlideModel> SyncSlide()
        {
            try
            {
                return await _httpService.Get<SyncSlideModel>($"{ApiConstant.SyncSlide}?performanceId={Performance.Id}");
            }
            catch (NoInterntException e)
            {
                await _dialogService.Alert(e.Message, "EnCue");
                return null;
            }
            catch (Exception e)
            {
                Console.WriteLine("~~Error : {0}", e);
                return null;
            }
        }

        public void ShowTimeline()
        {
            Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<TimelineViewModel>().GetAwaiter().GetResult();
        }

        public void RequestSignupWIthBack()
        {
            Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(() =>
            {
                // These parameters let signup return to this screen for the same performance;
                // CurrentSlideIndex is the slide count, one past the last index, so 10 slides give
                // 10.
                var param = new PresentationParams
                {
                    SuccessViewModelName = ViewModelNames.PerformanceSlideViewModel.FullName,
                    PerformanceId = Performance.Id,
                    CurrentSlideIndex = Slides.Count
                };
                Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                    .Navigate<SignupViewModel, IParam>(param).GetAwaiter().GetResult();
            }, true).GetAwaiter().GetResult();
        }

        public async Task<PerformanceModel> GetPerformanceStatus()
        {
            try
            {
                // Unlike SyncSlide, every failure here returns null without an alert.
                return await _httpService.Get<PerformanceModel>($"{ApiConstant.GetPerformanceState}?id={Performance.Id}");
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Copies eight detail fields from the downloaded timeline; the caller sets Timeline and
        /// the download and deprecated flags, and Id is left unchanged.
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

        private void SubscribeSync()
        {
            _token = _mvxMessenger.Subscribe<LiveSyncMessage>(liveSync => { TimelineSync(liveSync.SyncSlideModel); });
        }

        public void TimelineSync(SyncSlideModel syncSlideModel)
        {
            // Nothing is updated until GetSlides has loaded the sections, so live positions that
            // arrive earlier are dropped.
            if (SectionsBackup == null)
                return;
            if(syncSlideModel.IsEndingIntermission)
            {
                foreach (var section in SectionsBackup)
                {
                    section.IsSelected = true;
                    section.Progress = section.MaxProgressValue;
                }
            }
            else
            {
                var currentSection = SectionsBackup.FirstOrDefault(
                    x => x.Id == syncSlideModel.CurrentSectionId && x.PieceId == syncSlideModel.CurrentPieceId);
                // A position whose section and piece pair is not in the list is ignored, and
                // OnPerformanceSynced is not raised.
                if (currentSection == null)
                    return;
                currentSection.IsSelected = !syncSlideModel.IsIntermission;

                // Progress is the one-based slide position: with slides s1, s2, s3 and s2 current,
                // FindIndex gives 1 and progress is 2; a slide id that is not in the section gives
                // -1, so progress is 0.
                var currentPosition = currentSection.Slides.FindIndex(x => x.Id == syncSlideModel.CurrentSlideId) + 1;
                currentSection.Progress = currentPosition;
                var shouldBeSelected = false;
                // Sections before the current one are marked finished and those after it are
                // reset; the current one is skipped so it keeps the values set above. With A, B, C
                // and B current, A is selected at full progress, B is left as set, and C is
                // unselected at 0.
                foreach (var section in SectionsBackup)
                {
                    if (!shouldBeSelected)
                    {
                        shouldBeSelected = section.Id == syncSlideModel.CurrentSectionId &&
                                           section.PieceId == syncSlideModel.CurrentPieceId;
                        if (shouldBeSelected)
                            continue;
                    }

                    if (!shouldBeSelected)
                    {
                        section.IsSelected = true;
                        section.Progress = section.MaxProgressValue;
                    }
                    else
                    {
                        section.IsSelected = false;
                        section.Progress = 0;
                    }
                }
            }

            // Sections is rebuilt and the view notified on the main thread, whichever thread
            // delivered the position through GetBroadcast or the messenger.
            Mvx.IoCProvider.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
            {
                Sections = SectionsBackup.Where(x => !x.IsIntermission).ToList();
                OnPerformanceSynced?.Invoke(this, null);
            });
        }
    }
}
