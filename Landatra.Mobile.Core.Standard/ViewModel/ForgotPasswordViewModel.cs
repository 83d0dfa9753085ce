/*
 * Sends a password-reset request for an email address. The command clears earlier errors and
 * validates the address locally. If the address is invalid, it publishes the errors and stops.
 * Otherwise it checks connectivity, posts the address, shows a confirmation and goes back toward
 * the login screen. A lost connection and other failures get different alerts.
 */
using MvvmCross.Commands;
using MvvmValidation;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Common;
using Landatra.Mobile.Core.Standard.Exceptions;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class ForgotPasswordViewModel : LandatraBaseViewModel
    {
        #region Fields

        private readonly IDialogService _dialogs;
        private readonly IHttpService _httpService;
        private readonly IInternetConnection _internetConnection;
        /// <summary>
        /// Maps each rule target to its error text, so the view can show one message per field.
        /// </summary>
        private Dictionary<string, string> _validationErrors;

        #endregion

        #region Constructor
        public ForgotPasswordViewModel(IHttpService httpService, IDialogService dialogs, IInternetConnection internetConnection)
        {
            // Runs before the fields are set. This works because the command only uses those
            // fields when it executes.
            InitCommands();
            _httpService = httpService;
            _dialogs = dialogs;
            _internetConnection = internetConnection;
            ValidationErrors = new Dictionary<string, string>();
        }

        #endregion

        #region Commands

        public MvxAsyncCommand ResetPasswordCommand { get; private set; }
        #endregion

        #region Events

        /// <summary>
        /// Raised only when validation fails, with the same dictionary that ValidationErrors holds.
        /// </summary>
        public event EventHandler<Dictionary<string, string>> OnValidatorUpdate;

        #endregion

        #region Properties

        public string EmailAddress { get; set; }

        public Dictionary<string, string> ValidationErrors
        {
            get => _validationErrors;
            set
            {
                _validationErrors = value;
                RaisePropertyChanged(() => ValidationErrors);
            }
        }

        #endregion

        #region Methods

        private void InitCommands()
        {
            ResetPasswordCommand = new MvxAsyncCommand(ResetPasswordCommandExecution);
        }
        private async Task ResetPasswordCommandExecution()
        {
            // Clear empties the dictionary in place and raises no property change, so a view keeps
            // showing old errors until a later notification.
            ValidationErrors.Clear();

            if (!ValidateEmail())
            {
                // ValidateEmail may already have swapped in a new dictionary. The extra
                // notification and event also cover the views that listen only to
                // OnValidatorUpdate.
                RaisePropertyChanged(() => ValidationErrors);
                OnValidatorUpdate?.Invoke(this, ValidationErrors);
                return;
            }
            IsBusy = true;
            try
            {
                // The connectivity check runs after validation, so an invalid address gets field
                // errors even when offline.
                var isConnected = await _internetConnection.IsConnectionAvailable();
                if (!isConnected)
                {
                    await _dialogs.Alert("Please check your internet connection.", "EnCue");
                    return;
                }
                // The request goes out only for a non-empty address.
                if (!string.IsNullOrEmpty(EmailAddress))
                {
                    await _httpService.Post<ResponseModel<string>>(ApiConstant.ForgetPassword,
                        new
                        {
                            EmailAddress = EmailAddress
                        });

                    // The success message is built by formatting the email address into
                    // MessageConstant.ResetSuccessfully.
                    await _dialogs.ConfirmSingleButton(string.Format(MessageConstant.ResetSuccessfully, EmailAddress), MessageConstant.CheckYourEmail);
                    NavigationBackCommand.Execute(ViewModelNames.LoginViewModel);
                }
            }
            catch (NoInterntException)
            {
                await _dialogs.Alert("Please check your internet connection.", "EnCue");
            }
            catch (Exception exception)
            {
                Console.WriteLine("~~Error : {0}", exception);
                // Any failure other than a lost connection is reported with the
                // account-does-not-exist message.
                await _dialogs.Alert(MessageConstant.AccountDoesNotExit, "");
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Builds two rules on EmailAddress, required and format, and runs them together. A blank
        /// address may fail both. In that case AsDictionary keeps only the text of the last rule
        /// for that target.
        /// </summary>
        private bool ValidateEmail()
        {
            var validationHelper = new ValidationHelper();
            validationHelper.AddRequiredRule(() => EmailAddress, "Email address is required.");
            validationHelper.AddRule(() => EmailAddress,
            () => RuleResult.Assert(Regex.IsMatch(EmailAddress, AppConstant.EmailValidationRegularExpression), "Please enter a valid email address."));

            var results = validationHelper.ValidateAll();

            if (!results.IsValid)
            {
                ValidationErrors = results.AsDictionary();
            }

            return results.IsValid;
        }
        
        #endregion
    }
}
