/*
 * Drives a three-step sign-up form: name, then email, then password, held in ViewState as
 * "BaseInfo", "Email" and "Password". Title and Progress (33, 66, 100) change with the step.
 * SignupCommand validates the current step and advances it, and the email is checked against the
 * server before the password step. On the password step it registers through the authentication
 * service, may download the performance named by the presentation parameters, and then navigates
 * home. BackCommand steps back. After a command runs, the view is notified through
 * OnViewStateChange and OnValidatorUpdate, and ValidationErrors holds key-to-message pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmValidation;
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
    public class SignupViewModel : AuthenticationBaseViewModel
    {
        readonly IAuthenticationService _authenticationService;
        readonly IHttpService _httpService;
        readonly IPlatformService _platformService;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Maps a field or error key to its message; validation replaces the whole dictionary,
        /// while the commands clear it in place.
        /// </summary>
        private Dictionary<string, string> _validationErrors;

        private string _viewState;
        private int _progress;
        private string _title;

        
        /// <summary>
        /// Carries the current error dictionary after each back step and after each signup attempt
        /// that ends normally or with NoInterntException.
        /// </summary>
        public event EventHandler<Dictionary<string, string>> OnValidatorUpdate;
        /// <summary>
        /// The argument is true for a back step and false for a forward attempt, and the event
        /// fires whether or not the step actually changed.
        /// </summary>
        public event EventHandler<bool> OnViewStateChange;

        public SignupViewModel(
            IAuthenticationService authenticationService,
            IHttpService httpService,
            IPermissionService permissionService,
            IPlatformService platformService,
            IDialogService dialogService) : base(permissionService)
        {
            // Commands and the initial BaseInfo step are set up before the services are stored;
            // neither of these calls uses the services.
            InitCommands();
            SetBaseInfo();
            _authenticationService = authenticationService;
            _httpService = httpService;
            _platformService = platformService;
            _dialogService = dialogService;
        } 
        
        public SignupModel SignupModel { get; set; }

        /// <summary>
        /// Set only after Register has completed without an exception.
        /// </summary>
        public bool IsSungUpComplete { get; set; }

        public string ViewState
        {
            get => _viewState;
            set
            {
                _viewState = value; RaisePropertyChanged(() => ViewState);
            }
        }

        public int Progress
        {
            get => _progress;
            set { _progress = value; RaisePropertyChanged(() => Progress); }
        }
        public string Title
        {
            get => _title;
            set
            {
                _title = value; RaisePropertyChanged(() => Title);
            }
        }
        public Dictionary<string, string> ValidationErrors
        {
            get => _validationErrors;
            set { _validationErrors = value; RaisePropertyChanged(() => ValidationErrors); }
        }

        public override void Prepare(IParam parameter)
        {
            // Any other parameter type leaves PresentationParams as it was.
            if (parameter is PresentationParams param)
                PresentationParams = param;
        }

        #region Commnads


        public MvxAsyncCommand SignupCommand { get; private set; }
        public MvxCommand BackCommand { get; private set; }

     

        #endregion

        #region Command action & functions

        private void InitCommands()
        {
            SignupCommand = new MvxAsyncCommand(SignupCommandExecution);
            BackCommand = new MvxCommand(BackCommandExecution);
        }

        private void BackCommandExecution()
        {
            // At the first step the error dictionary is later replaced with a new one, while the
            // later steps clear the existing one in place before moving back.
            var isNeedClear = false;
            switch (ViewState)
            {
                case "BaseInfo":
                    isNeedClear = true;
                    break;
                // Email goes back to BaseInfo at 33 and Password goes back to Email at 66, the
                // reverse of the forward transitions.
                case "Email":
                    Title = "What's your name?";
                    ViewState = "BaseInfo";
                    Progress = 33;
                    ValidationErrors.Clear();
                    break;
                case "Password":
                    Title = "What's your email?";
                    ViewState = "Email";
                    Progress = 66;
                    ValidationErrors.Clear();
                    break;

            }
            // Both notifications fire even at BaseInfo, where the step does not change.
            UpdateViewState(back: true);
            UpdateValidator(isNeedClear);
        }

        private async Task SignupCommandExecution()
        {

            // Errors from the previous attempt are cleared first, so a step that passes validation
            // leaves none behind.
            ValidationErrors.Clear();
            try
            {
                switch (ViewState)
                {
                    case "BaseInfo":
                        BaseInfoState();
                        break;

                    case "Email":
                        await EmailState();
                        break;
                    case "Password":
                        await PasswordState();
                        break;

                }

                // These fire whether or not the step advanced: after a failed validation ViewState
                // is unchanged and the view receives the new errors.
                UpdateViewState();
                UpdateValidator();
            }
            catch (NoInterntException exe)
            {
                // Sends the errors present when the exception occurred to the view before the
                // alert; the view-state event is not raised on this path.
                UpdateValidator();
                await _dialogService.Alert(exe.Message, "EnCue");
            }
            catch (Exception ex)
            {
                // Any other failure, including a failed register or email check, is shown with its
                // message and the step stays put.
                Console.WriteLine("~~Error : {0}", ex);
                await _dialogService.Alert(ex.Message, MessageConstant.Error);
            }
            finally
            {
                // Resets the busy flag set by EmailCheck or SignUp, neither of which resets it on
                // its own path.
                if (IsBusy)
                    IsBusy = false;
            }

        }

        public void UpdateValidator(bool canClear = false)
        {
            // A new empty dictionary replaces the old one instead of clearing it, so the view
            // receives a distinct instance.
            if (canClear)
                ValidationErrors = new Dictionary<string, string>();

            RaisePropertyChanged(() => ValidationErrors);
            OnValidatorUpdate?.Invoke(this, ValidationErrors);
        }
        public void UpdateViewState(bool back = false)
        {
            OnViewStateChange?.Invoke(this, back);
        }

        private void SetBaseInfo()
        {
            SignupModel = new SignupModel();
            ValidationErrors = new Dictionary<string, string>();
            ViewState = "BaseInfo";
            Progress = 33;
            Title = "What's your name?";
        }

        private void BaseInfoState()
        {
            if (!ValidateBaseInfo()) return;
            Title = "What's your email?";
            ViewState = "Email";
            Progress = 66;
        }

        private async Task EmailState()
        {
            // The server check runs only when the format passes, so a malformed address such as
            // "abc" sends no request. The step advances only for a well-formed address that is not
            // already registered.
            var isInvalid = !ValidateEmail();
            if (!isInvalid)
                isInvalid = await EmailCheck();
            if (isInvalid) return;
            Title = "Create a password";
            ViewState = "Password";
            Progress = 100;

        }

        async Task PasswordState()
        {
            // Registration is attempted only after the password passes validation.
            if (!ValidatePasssword()) return;
            await SignUp();
        }

        async Task SignUp()
        {
            IsBusy = true;
            await _authenticationService.Register(SignupModel);
            IsSungUpComplete = true;
            // Without usable presentation parameters the user goes straight home. Download reports
            // failure by returning false, and the navigation home runs either way.
            if (PresentationParams != null && !PresentationParams.IsNull())
                await Download(new PerformanceModel { Id = PresentationParams.PerformanceId, CurrentSlideIndex = PresentationParams.CurrentSlideIndex });
            GoToHome();
        }


        public async Task<bool> Download(PerformanceModel performance)
        {
            IsBusy = true;
            try
            {
                var performanceRepository = MvvmCross.Mvx.IoCProvider.Resolve<IPerformanceRepository>();

                // The request carries the performance id and this device's id, and the reply
                // supplies the full performance detail and its timeline.
                var download = await _httpService.Get<PerformanceDownload>(ApiConstant.DownloadPerformance, new
                {
                    PerformanceId = performance.Id,
                    Eqid = _platformService.GetDeviceId()
                });
                // The server's detail replaces the passed model, so only the returned values are
                // marked downloaded and stored.
                performance = download.PerformanceDetail;
                performance.IsDownloaded = true;
                // The image folder is emptied before any image of this performance is fetched, so
                // earlier images are gone even if this download fails part-way.
                await _platformService.ClearDownloadImages(AppConstant.PerformandceImageFolder);
                performance.Timeline = await DownloadImage(download.Timeline.ToList());
                await performanceRepository.Add(performance);
                return true;

            }
            catch (NoInterntException exe)
            {
                await _dialogService.Alert(exe.Message, "EnCue");
            }
            catch (Exception ex)
            {
                Console.WriteLine("~~Error : {0}", ex);
            }
            finally
            {
                IsBusy = false;
            }

            // Reached only after one of the caught exceptions.
            return false;
        }
        private async Task<List<PieceModel>> DownloadImage(List<PieceModel> piceModels)
        {
            // Slides are visited one at a time, and each download is awaited before the next
            // starts. The slides are updated in place and the same list is returned.
            foreach (var piece in piceModels)
            {
                foreach (var section in piece.Sections)
                {
                    foreach (var slide in section.Slides)
                    {
                        // A slide with no image name gets an empty path and no download.
                        if (string.IsNullOrEmpty(slide.BackgroundImageName))
                            slide.BackgroundImagePath = string.Empty;
                        else
                        {
                            var imageurl = ImageUrlBuilder.SlideBackgroundImage(slide.BackgroundImageName);
                            slide.BackgroundImagePath =
                                await _platformService.DownloadImage(imageurl, slide.BackgroundImageName, AppConstant.PerformandceImageFolder);
                        }

                    }
                }
            }
            return piceModels;
        }
        async Task<bool> EmailCheck()
        {
            // IsBusy stays set here, and the finally block in SignupCommandExecution clears it.
            IsBusy = true;

            var isUserExist = await _httpService.Post<bool>(ApiConstant.CheckEmail, new
            {
                Email = SignupModel.Email
            });


            // An existing account replaces every error with a single entry under the key
            // EmailAlreadExist.
            if (isUserExist)
                ValidationErrors = new Dictionary<string, string>() { { "EmailAlreadExist", "Error. An account with this email address already exists. Try logging in instead." } };

            return isUserExist;
        }
        private bool ValidateBaseInfo()
        {
            var validationHelper = new ValidationHelper();
            validationHelper.AddRequiredRule(() => SignupModel.FirstName, "First name is required.");
            validationHelper.AddRequiredRule(() => SignupModel.LastName, "Last name is required.");
            var result = validationHelper.ValidateAll();
            // The dictionary is always replaced, so it is empty when both names pass.
            ValidationErrors = result.AsDictionary();
            return result.IsValid;
        }

        public bool ValidateEmail()
        {
            var validationHelper = new ValidationHelper();
            validationHelper.AddRequiredRule(() => SignupModel.Email, "Email address is required.");
            validationHelper.AddRule(() => SignupModel.Email,
                () => RuleResult.Assert(System.Text.RegularExpressions.Regex.IsMatch(SignupModel.Email, AppConstant.EmailValidationRegularExpression), "Please enter a valid email address."));
            var result = validationHelper.ValidateAll();
            // A passing result leaves the dictionary untouched, which is already empty because the
            // command cleared it first.
            if (!result.IsValid)
                ValidationErrors = result.AsDictionary();
            return result.IsValid;
        }

        public bool ValidatePasssword()
        {
            var validationHelper = new ValidationHelper();
            validationHelper.AddRequiredRule(() => SignupModel.Password, "Password is required.");

            // The pattern requires a word character, a character that is neither a word character
            // nor whitespace, and eight or more characters with no line break. For example,
            // "abcdefg!" passes, "abcdefgh" lacks a symbol, and "ab!" is too short.
            validationHelper.AddRule(() => SignupModel.Password,
                () => RuleResult.Assert(System.Text.RegularExpressions.Regex.IsMatch(SignupModel.Password, "^(?=.*?[\\w])(?=.*?[^\\w\\s]).{8,}$"), "Your password must include at least one symbol and be 8 or more characters long."));
            var result = validationHelper.ValidateAll();
            ValidationErrors = result.AsDictionary();
            return result.IsValid;
        }



        #endregion
    }
}
