// Stands in for MvvmCross's Android platform setup: setup, setup singleton, main-thread dispatcher and current top activity.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Base;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    /// <summary>The activity last created or resumed, as the activities report it.</summary>
    public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public static MvxAndroidCurrentTopActivity Instance { get; } = new MvxAndroidCurrentTopActivity();
        public Activity Activity { get; private set; }

        public void OnActivityShown(Activity activity) => Activity = activity;

        public void OnActivityDestroyed(Activity activity)
        {
            if (Activity == activity) Activity = null;
        }
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    public class MvxAndroidMainThreadDispatcher : MvxMainThreadAsyncDispatcher
    {
        public override bool IsOnMainThread => Looper.MyLooper() == Looper.MainLooper;

        public override bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            if (IsOnMainThread) Run(action, maskExceptions);
            else new Handler(Looper.MainLooper).Post(() => Run(action, maskExceptions));
            return true;
        }
    }

    public abstract class MvxAndroidSetup : MvxSetup
    {
        /// <summary>
        /// The application context is ignored here, whereas MvvmCross's own Android setup stores
        /// the context it is given for later use.
        /// </summary>
        public virtual void PlatformInitialize(Context applicationContext) { }

        public override void InitializePrimary()
        {
            base.InitializePrimary();
            Mvx.IoCProvider.RegisterSingleton<IMvxAndroidCurrentTopActivity>(MvxAndroidCurrentTopActivity.Instance);
        }

        protected override MvxMainThreadAsyncDispatcher CreateMainThreadDispatcher() => new MvxAndroidMainThreadDispatcher();

        /// <summary>The assemblies searched for the activity of each view model.</summary>
        protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { GetType().Assembly };

        protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(AndroidViewAssemblies);

        protected override IMvxViewPresenter CreatePresenter() => CreateViewPresenter();
    }

    public abstract class MvxAndroidSetup<TApplication> : MvxAndroidSetup where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp() => new TApplication();
    }

    /// <summary>One setup of the registered type for the process, created on the application context.</summary>
    public class MvxAndroidSetupSingleton : MvxSetupSingleton
    {
        private static Type _setupType;

        private MvxAndroidSetupSingleton(Func<IMvxSetup> createSetup) : base(createSetup) { }

        /// <summary>When the device ends the app's process, the next start runs a new setup.</summary>
        static MvxAndroidSetupSingleton()
        {
            AndroidStandIn.Device.ProcessEnding += () =>
            {
                Reset();
                MvxAndroidCurrentTopActivity.Instance.OnActivityDestroyed(MvxAndroidCurrentTopActivity.Instance.Activity);
            };
        }

        public static void RegisterSetupType<TSetup>() where TSetup : MvxAndroidSetup => _setupType = typeof(TSetup);

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (typeof(MvxAndroidSetupSingleton))
            {
                if (Instance == null)
                {
                    Instance = new MvxAndroidSetupSingleton(() =>
                    {
                        var setup = (MvxAndroidSetup)Activator.CreateInstance(_setupType);
                        setup.PlatformInitialize(applicationContext);
                        return setup;
                    });
                }
                return (MvxAndroidSetupSingleton)Instance;
            }
        }
    }
}
