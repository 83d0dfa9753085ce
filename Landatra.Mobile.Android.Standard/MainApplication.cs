/*
 * Android application class that boots MvvmCross with Setup and App. After the base OnCreate, it
 * raises a private event whose handler runs MvvmCross setup initialization on a thread-pool
 * thread.
 */
using System;
using Android.App;
using Android.Runtime;
using MvvmCross;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views;
using Landatra.Mobile.Core.Standard;
using System.Threading.Tasks;

namespace Landatra.Mobile.Android.Standard
{
    [Application]
    public class MainApplication : MvxAndroidApplication<Setup, App>
    {
        private event EventHandler EnsureInitialized = delegate { };

        public MainApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
            // This assignment replaces the no-op delegate, leaving OnEnsureInitialized as the sole
            // handler.
            EnsureInitialized = OnEnsureInitialized;
        }

        private async void OnEnsureInitialized(object sender, EventArgs args)
        {
            await  Task.Run(() =>
            {
                MvxAndroidSetupSingleton
                      .EnsureSingletonAvailable(ApplicationContext)
                      .EnsureInitialized();
            });
        }


        public override void OnCreate()
        {
            base.OnCreate();
            // OnEnsureInitialized is async void, so OnCreate returns without waiting for
            // initialization to finish.
            EnsureInitialized.Invoke(this, EventArgs.Empty);
        }
    }
}
