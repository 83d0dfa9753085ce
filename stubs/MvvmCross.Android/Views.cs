// Stands in for MvvmCross's Android views: the application, activities bound to their view model, the splash screen and layout binding.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    public abstract class MvxAndroidApplication<TSetup, TApplication> : Application
        where TSetup : MvxAndroidSetup where TApplication : class, IMvxApplication, new()
    {
        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            MvxAndroidSetupSingleton.RegisterSetupType<TSetup>();
        }
    }

    /// <summary>Applies the "MvxBind" attributes of an inflated view tree to a binding context.</summary>
    public static class MvxLayoutBinder
    {
        public static void Bind(View view, MvxBindingContext context)
        {
            if (view.XmlAttributes != null && view.XmlAttributes.TryGetValue("MvxBind", out var description))
                context.BindDescription(view, description);
            if (view is ViewGroup group && !(view is MvvmCross.Platforms.Android.Binding.Views.MvxListView))
                for (var i = 0; i < group.ChildCount; i++) Bind(group.GetChildAt(i), context);
        }
    }

    /// <summary>The view models handed from the presenter to the activities it starts, by request id.</summary>
    public static class MvxViewModelHandOver
    {
        public const string ExtraKey = "MvxViewModelRequestId";
        private static readonly Dictionary<string, IMvxViewModel> Pending = new Dictionary<string, IMvxViewModel>();

        public static string Put(IMvxViewModel viewModel)
        {
            var id = Guid.NewGuid().ToString("N");
            lock (Pending) Pending[id] = viewModel;
            return id;
        }

        public static IMvxViewModel Take(string id)
        {
            lock (Pending)
            {
                if (id == null || !Pending.TryGetValue(id, out var viewModel)) return null;
                Pending.Remove(id);
                return viewModel;
            }
        }
    }

    public abstract class MvxActivity : AppCompatActivity, IMvxBindingContextOwner
    {
        public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

        public IMvxViewModel ViewModel
        {
            get => (IMvxViewModel)BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        protected virtual Type ViewModelType => null;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            MvxAndroidCurrentTopActivity.Instance.OnActivityShown(this);
            if (ViewModelType == null) return;
            // A view model made here is only constructed through IoC. MvvmCross's view model
            // loader would also run its Prepare and Initialize steps.
            ViewModel = MvxViewModelHandOver.Take(Intent?.GetStringExtra(MvxViewModelHandOver.ExtraKey))
                        ?? (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(ViewModelType);
        }

        public override void SetContentView(int layoutResId)
        {
            base.SetContentView(layoutResId);
            MvxLayoutBinder.Bind(FindViewById(global::Android.Resource.Id.Content) ?? ContentView, (MvxBindingContext)BindingContext);
        }

        protected override void OnResume()
        {
            base.OnResume();
            MvxAndroidCurrentTopActivity.Instance.OnActivityShown(this);
        }

        protected override void OnDestroy()
        {
            BindingContext.ClearAllBindings();
            MvxAndroidCurrentTopActivity.Instance.OnActivityDestroyed(this);
            base.OnDestroy();
        }
    }

    public abstract class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        protected override Type ViewModelType => typeof(TViewModel);
    }

    /// <summary>
    /// Shows its layout and makes sure the setup singleton exists; the app decides itself when to run the app start.
    /// </summary>
    public abstract class MvxSplashScreenActivity<TSetup, TApplication> : MvxActivity, IMvxSetupMonitor
        where TSetup : MvxAndroidSetup where TApplication : class, IMvxApplication, new()
    {
        private readonly int _resourceId;

        protected MvxSplashScreenActivity(int resourceId)
        {
            _resourceId = resourceId;
            MvxAndroidSetupSingleton.RegisterSetupType<TSetup>();
        }

        protected override void OnCreate(Bundle bundle)
        {
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext);
            base.OnCreate(bundle);
            SetContentView(_resourceId);
        }

        /// <summary>
        /// Nothing happens here, whereas MvvmCross's splash screen uses this call to run the app
        /// start once setup has finished.
        /// </summary>
        public virtual Task InitializationComplete() => Task.CompletedTask;
    }
}
