/*
 * Sets up the app's dependency container and chooses the first screen at startup. Initialize
 * registers six service interfaces by hand and then registers every creatable type whose name ends
 * in "Service" as a lazy singleton for its interfaces. After that it installs AppStart as the
 * custom start. AppStart checks the stored login through the authentication repository and pushes
 * the first view models in a fixed order.
 */
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Landatra.Mobile.Core.Standard.Model;
using Landatra.Mobile.Core.Standard.Service;
using Landatra.Mobile.Core.Standard.ViewModel;
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Landatra.Mobile.Core.Standard
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            // With RegisterType, the container builds a new instance each time the interface is
            // resolved.
            Mvx.IoCProvider.RegisterType<IErrorLoggingService, ErrorLoggingService>();
            Mvx.IoCProvider.RegisterType<IHttpService, HttpService>();
            Mvx.IoCProvider.RegisterType<IContentService, ContentService>();
            Mvx.IoCProvider.RegisterType<IAuthenticationService, AuthenticationService>();
            Mvx.IoCProvider.RegisterType<ILocationService, LocationService>();
            Mvx.IoCProvider.RegisterType<IStaticDataService, StaticDataService>();

            // Types named like "FooService" are found by reflection and registered against each
            // interface they implement, and each one is created on its first resolve.
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            // Without this, MvvmCross would not use AppStart, and the navigation below would not
            // run.
            RegisterCustomAppStart<AppStart>();
        }
    }

    /// <summary>
    /// Runs once at launch and decides which view models are pushed first.
    /// </summary>
    public class AppStart : MvxAppStart
    {
        public AppStart(
             IMvxApplication app, IMvxNavigationService mvxNavigationService)
            : base(app, mvxNavigationService)
        {
        }

        protected override async Task NavigateToFirstViewModel(object hint = null)
        {
            try
            {
                // IsLoginRequired is negated, so isUserExit is true when a stored login exists.
                var isUserExit = !Mvx.IoCProvider.Resolve<IAuthenticationRepository>().IsLoginRequired();
                // With a stored login the permission screen is pushed first, and the welcome
                // screen is still pushed after it.
                if (isUserExit)
                {
                    await NavigationService.Navigate<PermissionViewModel>();
                }
                await NavigationService.Navigate<WelcomeViewModel>();
            }
            catch (Exception ex)
            {
                // The exception is written to the console and then rethrown, so a failed start
                // still fails the launch.
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}
