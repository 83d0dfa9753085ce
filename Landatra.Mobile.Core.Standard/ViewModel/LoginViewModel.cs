/*
 * Backs the login screen: it holds a LoginModel, validates its email and password with
 * MvvmValidation rules, and on LoginCommand sends valid credentials to the authentication service.
 * Outcomes reach the view through events. OnValidationError carries a generic message for invalid
 * input, rejected logins and unexpected errors, while OnLoginSuccess follows navigation home.
 * ValidationErrors holds the per-field messages from the latest validation that wrote to it, and
 * UpdateValidator lets the view clear or re-announce them.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Commands;
using System.Threading.Tasks;
using Landatra.Mobile.Core.Standard.Interface;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Exceptions;
using Landatra.Mobile.Core.Standard.Interface.Service;
using System.Text.RegularExpressions;
using MvvmValidation;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Landatra.Mobile.Core.Standard.Model;
using Landatra.Mobile.Core.Standard.Interface.Repository;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class LoginViewModel : AuthenticationBaseViewModel
    {
        public event EventHandler<string> OnValidationError;
        public event EventHandler OnLoginSuccess;

        private readonly IAuthenticationService _authenticationService;
        private Dictionary<string, string> _validationErrors;
        private readonly IDialogService _dialogs;

        public LoginViewModel(IAuthenticationService authenticationService, IDialogService dialogs, IPermissionService permissionService) : base(permissionService)
        {
            // The command reads the service fields only when executed, by which point the
            // constructor has set them.
            InitCommands();
            LoginModel = new LoginModel();
            _authenticationService = authenticationService;
            _dialogs = dialogs;
            ValidationErrors = new Dictionary<string, string>();
        }

        public Dictionary<string, string> ValidationErrors
        {
            get { return _validationErrors; }
            set { _validationErrors = value; RaisePropertyChanged(() => ValidationErrors); }
        }

        public MvxAsyncCommand LoginCommand { get; private set; }

        public override void Prepare(IParam parameter)
        {
            // Only a PresentationParams parameter is passed to Init; any other IParam, or null, is
            // ignored.
            if (parameter is PresentationParams param)
                Init(param);
        }

        private void InitCommands()
        {
            LoginCommand = new MvxAsyncCommand(LoginCommandExecution);
        }

        private async Task LoginCommandExecution()
        {
            IsBusy = true;
            try
            {
                // Validate also replaces ValidationErrors, so the view can show per-field messages
                // beside the generic event message.
                if (!Validate())
                {
                    OnValidationError?.Invoke(this, "Please enter valid credentials");
                }
                else
                {
                    if (await _authenticationService.Login(LoginModel))
                    {
                        // GoToHome runs before OnLoginSuccess is raised.
                        GoToHome();
                        OnLoginSuccess?.Invoke(this, null);
                    }
                    else
                    {
                        OnValidationError?.Invoke(this, "Please enter valid credentials");
                    }
                }
            }
            catch (NoInterntException e)
            {
                // A no-internet failure shows an alert and raises no validation event; every other
                // exception is logged and reported as invalid credentials.
                await _dialogs.Alert(e.Message, "EnCue");
            }
            catch (Exception e)
            {
                Console.WriteLine("~~Error : {0}", e);
                OnValidationError?.Invoke(this, "Please enter valid credentials");
            }
            finally
            {
                IsBusy = false;
            }
        }

        public bool Validate()
        {
            // A fresh helper on each call means rules never pile up across calls.
            var helper = new ValidationHelper();
            helper.AddRequiredRule(() => LoginModel.Username, "Email address is required.");
            helper.AddRequiredRule(() => LoginModel.Password, "Password is required.");
            helper.AddRule(() => LoginModel.Username, () =>
            {
                return RuleResult.Assert(Regex.IsMatch(LoginModel.Username, AppConstant.EmailValidationRegularExpression), "Please enter a valid email address.");
            });

            var result = helper.ValidateAll();

            // The dictionary is replaced on every call, so a fully valid result clears errors left
            // by earlier attempts.
            ValidationErrors = result.AsDictionary();

            return result.IsValid;
        }

        public bool ValidateEmail(bool onlyValidate = false)
        {
            var helperEmail = new ValidationHelper();
            helperEmail.AddRequiredRule(() => LoginModel.Username, "Email address is required.");
            helperEmail.AddRule(() => LoginModel.Username, () =>
            {
                return RuleResult.Assert(Regex.IsMatch(LoginModel.Username, AppConstant.EmailValidationRegularExpression), "Please enter a valid email address.");
            });

            var result = helperEmail.ValidateAll();

            // Unlike Validate, errors are written only when the check fails and onlyValidate is
            // false. A now-valid value therefore leaves earlier messages in place until
            // UpdateValidator(true), and a new dictionary replaces any errors from the other field
            // rather than merging with them.
            if (!onlyValidate)
            {
                if (!result.IsValid)
                    ValidationErrors = result.AsDictionary();
            }

            return result.IsValid;
        }

        public bool ValidatePasssword(bool onlyValidate = false)
        {
            var helperPassword = new ValidationHelper();
            helperPassword.AddRequiredRule(() => LoginModel.Password, "Password is required.");
            helperPassword.AddRule(() => LoginModel.Password, () =>
            {
                // The pattern needs at least one word character, at least one character that is
                // neither a word character nor whitespace, and 8 or more characters in all;
                // "password1!" passes, and "password1" fails for lacking a symbol.
                return RuleResult.Assert(Regex.IsMatch(LoginModel.Password, "^(?=.*?[\\w])(?=.*?[^\\w\\s]).{8,}$"), "Your password must include at least one symbol and be 8 or more characters long.");
            });

            var result = helperPassword.ValidateAll();

            if (!onlyValidate)
            {
                if (!result.IsValid)
                    ValidationErrors = result.AsDictionary();
            }

            return result.IsValid;
        }

        public LoginModel LoginModel { get; set; }

        public void UpdateValidator(bool canClear = false)
        {
            // Without canClear the same dictionary is only re-announced, which makes bound views
            // refresh.
            if (canClear)
                ValidationErrors = new Dictionary<string, string>();


            RaisePropertyChanged(() => ValidationErrors);
        }
    }
}
