/*
 * Changes the signed-in user's password after checking it locally first. UpdatePassword reads the
 * profile to see if the user is a social-media user, trims the three fields and checks them in
 * order. The checks are emptiness, then an exact match, then a pattern rule. After that it posts
 * the change and goes back. Network failures and other failures get different alerts.
 */
using MvvmCross.Commands;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Exceptions;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Landatra.Mobile.Core.Standard.Model;
using System;
using System.Text.RegularExpressions;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class EditPasswordViewModel : LandatraBaseViewModel
    {

        #region Fields
        private readonly IHttpService _httpService;
        private readonly IDialogService _dialogService;
        private readonly IUserProfileRepository _userProfileRepository;
        /// <summary>
        /// Set by CheckUser at the start of each update. A social-media user may leave the current
        /// password empty.
        /// </summary>
        private bool _isSocialUser;

        #endregion

        #region Constructor
        public EditPasswordViewModel(IHttpService httpService, IDialogService dialogService, IUserProfileRepository userProfileRepository)
        {
            _httpService = httpService;
            _dialogService = dialogService;
            _userProfileRepository = userProfileRepository;
            // Starts with an empty model for the view to bind its three password fields to.
            PasswordChangeModel = new PasswordChangeModel();
        }
        #endregion

        #region Proeprties

        public PasswordChangeModel PasswordChangeModel { get; set; }


        #endregion

        #region Methods

        public async void UpdatePassword()
        {
            IsBusy = true;
            try
            {
                // Must run before the empty check, which depends on _isSocialUser.
                CheckUser();
                PasswordChangeModel.CurrentPassword = PasswordChangeModel.CurrentPassword.Trim();
                PasswordChangeModel.NewPassword = PasswordChangeModel.NewPassword.Trim();
                PasswordChangeModel.ConfirmPassword = PasswordChangeModel.ConfirmPassword.Trim();
                // Returns silently when the new or confirm password is empty, or the current one for
                // a user who signs in with a password.
                if ((!_isSocialUser && string.IsNullOrEmpty(PasswordChangeModel.CurrentPassword)) || string.IsNullOrEmpty(PasswordChangeModel.NewPassword) || string.IsNullOrEmpty(PasswordChangeModel.ConfirmPassword)) return;
                // Matching is exact, so "Abc!" and "abc!" differ.
                if (!PasswordChangeModel.NewPassword.Equals(PasswordChangeModel.ConfirmPassword, StringComparison.Ordinal))
                {
                    await _dialogService.Alert("Password does not match", "Password");
                    return;
                }
                //Atleast 8 characters with 1 special character
                var guidelineCheck = Regex.IsMatch(PasswordChangeModel.ConfirmPassword, @"^(?=.*?[\w])(?=.*?[^\w\s]).{8,}$");
                if (!guidelineCheck)
                {
                    await _dialogService.Alert("Your password must include at least one symbol and be 8 or more characters long.", "Password");
                    return;
                }
                IsBusy = true;
                // On success the screen goes back. Any failure other than a lost connection is
                // reported as a wrong current password.
                await _httpService.Post<object>(ApiConstant.ChangePassword, PasswordChangeModel);
                NavigationBackCommand.Execute();
            }
            catch (NoInterntException)
            {
                await _dialogService.Alert("Please check your internet connection.", "EnCue");
            }
            catch (Exception e)
            {
                Console.WriteLine("~~Error : {0}", e);
                await _dialogService.Alert("Current Password is wrong.", "Password");
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void CheckUser()
        {
            var profile = _userProfileRepository.GetProfile();
            _isSocialUser = profile.IsSocialMediaUser;
        }
        
        #endregion
    }
}
