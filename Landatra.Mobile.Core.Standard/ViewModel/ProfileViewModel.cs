/*
 * Holds the user profile shown on the profile screen. GetProfile reads it from the local
 * repository. UpdateProfile trims the names, posts the profile to the server and stores it locally
 * once the post succeeds. Busy state is set for the whole update and cleared in every outcome.
 */
using System;
using MvvmCross.Navigation;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Exceptions;
using Landatra.Mobile.Core.Standard.Interface;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class ProfileViewModel : LandatraBaseViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly IHttpService _httpService;
        private readonly IUserProfileRepository _profileRepository;
        private UserProfile _userProfile;

        public ProfileViewModel(IUserProfileRepository profileRepository, IDialogService dialogService,
            IHttpService httpService)
        {
            _profileRepository = profileRepository;
            _dialogService = dialogService;
            _httpService = httpService;
        }

        public UserProfile UserProfile
        {
            get => _userProfile;
            // Raises a change notification so bound views refresh when GetProfile replaces the
            // profile.
            set
            {
                _userProfile = value;
                RaisePropertyChanged(() => UserProfile);
            }
        }

        public void GetProfile()
        {
            UserProfile = _profileRepository.GetProfile();
        }

        public async void UpdateProfile()
        {
            IsBusy = true;

            try
            {
                // A null first or last name makes Trim throw, and the general catch below then
                // shows the names-required alert.
                UserProfile.FirstName = UserProfile.FirstName.Trim();
                UserProfile.LastName = UserProfile.LastName.Trim();
                await _httpService.Post<object>(ApiConstant.UpdateProfile, UserProfile);
                // The profile is stored locally only after the post succeeds, so a failed post
                // leaves the stored profile unchanged.
                await _profileRepository.AddProfile(UserProfile);
            }
            catch (NoInterntException e)
            {
                await _dialogService.Alert("Please check your internet connection.", "EnCue");
            }
            catch (Exception e)
            {
                // Every failure except a missing connection, including a server error on the post,
                // shows this same names-required message.
                await _dialogService.Alert("Firstname and Lastname is required", MessageConstant.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
