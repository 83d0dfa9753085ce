/*
 * Configures the MvvmCross Android startup. It builds the core App, wires repository and service
 * interfaces into the IoC container, adds custom binding targets that views can use by name, and
 * installs the view presenter. MvvmCross calls these overrides during setup, so the registrations
 * in CreateApp are in place before view models resolve their dependencies.
 */
using Android.Content;
using MvvmCross;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using Landatra.Mobile.Android.Standard.CustomBinding;
using Landatra.Mobile.Android.Standard.Helper;
using Landatra.Mobile.Android.Standard.UiService;
using Landatra.Mobile.Core.Standard;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Interface.UiService;
using Landatra.Mobile.Database.Standard.Repository;

namespace Landatra.Mobile.Android.Standard
{
    public class Setup : MvxAndroidSetup<Core.Standard.App>
    {
        protected override IMvxApplication CreateApp()
        {
            var app = new Core.Standard.App();
            // Each RegisterType mapping creates a new instance on every resolve, unlike the lazy
            // singletons registered below.
            Mvx.IoCProvider.RegisterType<IAuthenticationRepository, AuthenticationRepository>();
            Mvx.IoCProvider.RegisterType<IInternetConnection, InternetConnection>();
            Mvx.IoCProvider.RegisterType<IPerformanceRepository, PerformanceRepository>();
            Mvx.IoCProvider.RegisterType<IUserProfileRepository, UserProfileRepository>();
            Mvx.IoCProvider.RegisterType<IStaticLinksRepository, StaticLinksRepository>();
            Mvx.IoCProvider.RegisterType<IPlatformService, PlatformService>();
            Mvx.IoCProvider.RegisterType<IDialogService, DialogService>();
            Mvx.IoCProvider.RegisterType<IPermissionService, PermissionService>();
            // Convention pass: every creatable type whose name ends in "Service" is registered
            // under each interface it implements, built once on first resolve and shared after
            // that.
            CreatableTypes()
                   .EndingWith("Service")
                   .AsInterfaces()
                   .RegisterAsLazySingleton();
            InitializeFirstChance();
            return app;
        }
        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // The base call runs first so the standard MvvmCross target factories exist. Each line
            // below adds a named target: a binding on "Visibility" for any View, or on
            // "ImageFromUrl" for an ImageView, is handled by the binding class given.
            base.FillTargetFactories(registry);
            registry.RegisterCustomBindingFactory<global::Android.Views.View>("Visibility", x => new VisibilityBinding(x));
            registry.RegisterCustomBindingFactory<global::Android.Widget.EditText>("InputStates", x => new EditTextStatusIconBinding(x));
            registry.RegisterCustomBindingFactory<global::Android.Widget.EditText>("ShowKeyboard", x => new ShowKeyboardBinding(x));
            registry.RegisterCustomBindingFactory<global::Android.Widget.ImageView>("ImageFromUrl", x => new ImageFromUrl(x));
            registry.RegisterCustomBindingFactory<global::Android.Widget.ImageView>("ImageFromBase", x => new ImageFromBase(x));
        }
        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            var presenter = new WithoutNavigationBackPresenter(AndroidViewAssemblies);
            // The same presenter instance is also registered as IMvxViewPresenter, so anything
            // that resolves that interface gets this one and not a new one.
            Mvx.IoCProvider.RegisterSingleton<IMvxViewPresenter>(presenter);
            return presenter;
        }
    }
}
