// Stands in for MvvmCross's setup and setup singleton: fills the IoC container, creates and initialises the app.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Core
{
    public interface IMvxSetup
    {
        void InitializePrimary();
        void InitializeSecondary();
    }

    public interface IMvxSetupMonitor
    {
        Task InitializationComplete();
    }

    public abstract class MvxSetup : IMvxSetup
    {
        /// <summary>A fresh container with the log, messenger, dispatchers and navigation.</summary>
        public virtual void InitializePrimary()
        {
            Mvx.IoCProvider = new MvxIoCProvider();
            Mvx.IoCProvider.RegisterSingleton<IMvxIoCProvider>(Mvx.IoCProvider);
            Mvx.IoCProvider.RegisterSingleton<IMvxLog>(new MvxConsoleLog());
            Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            var dispatcher = CreateMainThreadDispatcher();
            Mvx.IoCProvider.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
            Mvx.IoCProvider.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(dispatcher);
            Mvx.IoCProvider.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());
        }

        /// <summary>Creates and initialises the app, then the presenter and the binding targets.</summary>
        public virtual void InitializeSecondary()
        {
            var app = CreateApp();
            Mvx.IoCProvider.RegisterSingleton(app);
            app.Initialize();
            var presenter = CreatePresenter();
            if (!Mvx.IoCProvider.CanResolve<IMvxViewPresenter>())
                Mvx.IoCProvider.RegisterSingleton(presenter);
            var registry = new MvxTargetBindingFactoryRegistry();
            FillTargetFactories(registry);
            Mvx.IoCProvider.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(registry);
        }

        protected abstract IMvxApplication CreateApp();
        protected abstract IMvxViewPresenter CreatePresenter();
        protected virtual MvxMainThreadAsyncDispatcher CreateMainThreadDispatcher() => new MvxMainThreadAsyncDispatcher();
        /// <summary>
        /// Nothing in this stub calls this hook, whereas MvvmCross calls InitializeFirstChance
        /// during setup initialisation.
        /// </summary>
        protected virtual void InitializeFirstChance() { }
        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) { }

        /// <summary>The creatable classes of the assembly that holds this setup.</summary>
        protected IEnumerable<Type> CreatableTypes() => GetType().GetTypeInfo().Assembly.CreatableTypes();
    }

    public abstract class MvxSetup<TApplication> : MvxSetup where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp() => new TApplication();
    }

    /// <summary>Runs one setup once for the process; later callers wait for it.</summary>
    public class MvxSetupSingleton
    {
        private static readonly object Gate = new object();
        private readonly Func<IMvxSetup> _createSetup;
        private Task _initialization;

        public static MvxSetupSingleton Instance { get; protected set; }

        protected MvxSetupSingleton(Func<IMvxSetup> createSetup) { _createSetup = createSetup; }

        /// <summary>Forgets the setup, so the next start runs a new one.</summary>
        public static void Reset()
        {
            lock (Gate) Instance = null;
        }

        private Task Start()
        {
            lock (Gate)
            {
                // Both setup phases run together on a pool thread here, while MvvmCross runs the
                // primary phase on the calling thread and only the secondary one in the
                // background.
                return _initialization ?? (_initialization = Task.Run(() =>
                {
                    var setup = _createSetup();
                    setup.InitializePrimary();
                    setup.InitializeSecondary();
                }));
            }
        }

        public void EnsureInitialized() => Start().GetAwaiter().GetResult();

        public async void InitializeAndMonitor(IMvxSetupMonitor monitor)
        {
            try
            {
                await Start();
                await monitor.InitializationComplete();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
