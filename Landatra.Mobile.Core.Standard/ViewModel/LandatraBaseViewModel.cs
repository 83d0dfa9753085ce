/*
 * Shared base for the app's view models, taking an IParam navigation parameter. Its constructor
 * builds the navigation, back and logout commands, resolves the authentication repository from the
 * container, and sets UserType to "LoggedIn" or "Guest" from the stored token, so derived
 * constructors can already read UserType. It also offers navigation helpers that can gate on
 * connectivity and fall back to an alert, plus an IsBusy flag that the logout flow sets around its
 * work.
 */
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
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
    public class LandatraBaseViewModel : MvxViewModel<IParam>
    {
        public MvxCommand<Type> NavigationCommand { get; private set; }
        public MvxCommand NavigationBackCommand { get; private set; }
        public MvxAsyncCommand LogoutCommand { get; private set; }

        private readonly IAuthenticationRepository _authenticationRepository;

        private bool _isBusy;
        private string _userType;
        private string _version;

        public LandatraBaseViewModel()
        {
            InitCommands();
            ViewModelNames = new ViewModelNames();
            // Must be resolved before SetUserType runs on the next line, which calls CheckToken on
            // it.
            _authenticationRepository = Mvx.IoCProvider.Resolve<IAuthenticationRepository>();
            SetUserType();
            // Version starts as the current tick count, as a string, taken when the view model is
            // constructed.
            _version = DateTime.Now.Ticks.ToString();
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; RaisePropertyChanged(() => IsBusy); }
        }

        public string UserType
        {
            get
            {
                return _userType;
            }
            set
            {
                _userType = value; RaisePropertyChanged(() => UserType);
            }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value; RaisePropertyChanged(() => Version); }
        }
        public bool NeedReload { get; set; }
        public ViewModelNames ViewModelNames { get; set; }

        /// <summary>
        /// navigate doesnt have back button in action bar
        /// </summary>
        public void ShowViewModelWithoutBack<TViewModel>()
            where TViewModel : MvxViewModel
        {
            // The "WithoutNavigationBackPresenter" key with an empty value is the marker carried
            // in the bundle; NavigationWithInternetCheck passes the same key for its offline
            // fallback.
            var param = new MvxBundle(new Dictionary<string, string>
            {
                { "WithoutNavigationBackPresenter", "" }
            });

            Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<TViewModel>(param, default).GetAwaiter().GetResult();
        }

        private void InitCommands()
        {
            NavigationCommand = new MvxCommand<Type>(NavigationCommandExecute);
            NavigationBackCommand = new MvxCommand(() =>
            {
                // Closes this instance through the navigation service.
                Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this, default);
            });
            LogoutCommand = new MvxAsyncCommand(LogoutCommandExecution);
        }

        private void NavigationCommandExecute(Type viewModelType)
        {
            try
            {
                // Any navigation exception is logged and swallowed, so it does not leave the
                // command.
                Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate(viewModelType, default).GetAwaiter().GetResult();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("~~Error : {0}", e);
            }
        }

        /// <summary>
        /// Can be called again to refresh UserType from the current token; UserType raises a change
        /// notification on every set, even to the same value.
        /// </summary>
        public void SetUserType()
        {
            if (_authenticationRepository.CheckToken())
            {
                UserType = "LoggedIn";
            }
            else
            {
                UserType = "Guest";
            }
        }

        private async Task LogoutCommandExecution()
        {
            IsBusy = true;
            try
            {
                // The steps run in order: log off, clear the performance repository, open Welcome
                // without a back button, then clear the user profile. An exception at any step
                // skips the remaining steps and is only logged.
                await _authenticationRepository.LogOff();
                Mvx.IoCProvider.Resolve<IPerformanceRepository>().Clear();
                ShowViewModelWithoutBack<WelcomeViewModel>();
                Mvx.IoCProvider.Resolve<IUserProfileRepository>().Clear();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("~~Error : {0}", e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task NavigationWithInternetCheck<T>(Type defaultNav = null, object param = null) where T : MvxViewModel<IParam>
        {
            // The whole connectivity check and the navigation run on the main thread through the
            // dispatcher, and the call awaits them.
            await Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(async () =>
            {
                // A param that is null or not an IParam leads to navigation with no parameter
                // rather than an error.
                IParam paramObject = param as IParam;

                if (await Mvx.IoCProvider.Resolve<IInternetConnection>().IsConnectionAvailable())
                {
                    if (paramObject == null)
                    {
                        await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<T>(default);
                    }
                    else
                    {
                        await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<T, IParam>(paramObject, default);
                    }
                }
                else
                {
                    await Mvx.IoCProvider.Resolve<IDialogService>().Alert("Please check your internet connection.", "EnCue");

                    // defaultNav is read only when offline; with it, the user is sent there after
                    // the alert, carrying the no-back marker bundle.
                    if (defaultNav != null)
                    {
                        var bundle = new MvxBundle(new Dictionary<string, string>
                        {
                            { "WithoutNavigationBackPresenter", "" }
                        });
                        await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate(defaultNav, (IMvxBundle)bundle, default);
                    }
                }
            }, true);
        }

        public async Task NavigationWithoutInternetCheck<T>(Type defaultNav = null, object param = null) where T : MvxViewModel<IParam>
        {
            // Same parameter handling as NavigationWithInternetCheck, but with no connectivity
            // test and no dispatch to the main thread.
            IParam paramObject = param as IParam;

            if (paramObject == null)
            {
                await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<T>(default); 
            }
            else
            {
                await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<T, IParam>(paramObject, default);
            }
        }

        /// <summary>
        /// Check internet, if no internet throw an alert, else return task.Invoke()
        /// </summary>
        /// <param name="task">Use this function to run again after check internet connection</param>
        public async Task TaskWithInternetCheck(Action task)
        {
            IInternetConnection internetConnection = Mvx.IoCProvider.Resolve<IInternetConnection>();
            IDialogService dialogService = Mvx.IoCProvider.Resolve<IDialogService>();

            // When offline the action never runs; when online it runs synchronously once the check
            // completes.
            if (!await internetConnection.IsConnectionAvailable())
            {
                await dialogService.Alert("Please check your internet connection.", "EnCue");
                return;
            }

            task.Invoke();
        }

        /// <summary>
        /// Ignores the parameter; view models that need it, such as PerformanceSlideImageViewModel,
        /// override this.
        /// </summary>
        public override void Prepare(IParam parameter)
        {
        }
    }
}
