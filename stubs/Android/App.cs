// Stands in for Android.App (Activity, Application, Service, dialogs, manifest attributes); the device runtime drives their lifecycles.
using System;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidStandIn;

namespace Android.App
{
    /// <summary>
    /// Only Canceled and Ok exist in this stub; Android's Result also has FirstUser.
    /// </summary>
    public enum Result { Canceled = 0, Ok = -1 }
    /// <summary>
    /// StartCommandResult has only Sticky and StartCommandFlags has no members here, unlike
    /// Android, which also defines NotSticky and RedeliverIntent, and the flags Redelivery and
    /// Retry.
    /// </summary>
    public enum StartCommandResult { Sticky = 1 }
    [Flags] public enum StartCommandFlags { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher, NoHistory;
        public string Label, Icon;
        public ScreenOrientation ScreenOrientation;
    }
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class ApplicationAttribute : Attribute
    {
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        /// <summary>
        /// This stub drops the actions, whereas the real attribute keeps them in its Actions
        /// property for the manifest.
        /// </summary>
        public IntentFilterAttribute(string[] actions) { }
    }

    public class Application : ContextWrapper
    {
        public Application() { }
        /// <summary>
        /// The Java handle and ownership are ignored here, unlike Xamarin.Android, which ties the
        /// object to that Java instance.
        /// </summary>
        public Application(IntPtr javaReference, JniHandleOwnership transfer) { }
        public override Context ApplicationContext => this;
        public static Context Context => Proc.Current?.App;
        public virtual void OnCreate() { }
    }

    public class Activity : ContextWrapper
    {
        internal enum St { New, Created, Started, Resumed, Paused, Stopped, Destroyed }
        internal St State;
        internal readonly DecorView Decor;
        private string _title;

        public Activity()
        {
            Decor = new DecorView(this) { Id = Android.Resource.Id.Content };
        }
        public Intent Intent { get; set; }
        public string Title
        {
            get => _title ?? P.Res.Text(GetType().GetCustomAttribute<ActivityAttribute>()?.Label) ?? P.Res.Label;
            set { _title = value; TitleChanged(); }
        }
        internal virtual void TitleChanged() { }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed => State == St.Destroyed;
        /// <summary>
        /// Each read builds a new inflater in this stub, while Android returns the window's one
        /// inflater.
        /// </summary>
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public ViewGroup ContentView => Decor;
        public virtual void SetContentView(int layoutResID) { Decor.RemoveAllViews(); LayoutInflater.Inflate(layoutResID, Decor, true); }
        public T FindViewById<T>(int id) where T : View => Decor.FindViewById<T>(id);
        public View FindViewById(int id) => Decor.FindViewById(id);
        public void RunOnUiThread(Action action) { if (P.Looper.IsCurrentThread) action(); else P.Looper.Post(action, 0, null); }
        public virtual void Finish() { if (IsFinishing) return; IsFinishing = true; P.Post(() => P.FinishNow(this)); }
        public virtual void OnBackPressed() => Finish();
        /// <summary>
        /// Does nothing in this stub, while Android marks the options menu to be recreated.
        /// </summary>
        public virtual void InvalidateOptionsMenu() { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        protected internal virtual void OnRestart() { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnPause() { }
        protected internal virtual void OnStop() { }
        protected internal virtual void OnDestroy() { }
        protected internal virtual void OnNewIntent(Intent intent) { }
        protected internal virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() { }
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnDestroy() { }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal bool Cancelable = true, IsSystem;
        internal string Title;
        private bool _created, _shown, _hidden;
        public Dialog(Context context)
        {
            Context = context;
        }
        public Context Context { get; }
        public bool IsShowing => _shown && !_hidden;
        internal Activity Owner => Context as Activity ?? (Context as ContextWrapper)?.BaseContext as Activity;
        public event EventHandler CancelEvent;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public virtual void SetTitle(string title) => Title = title;
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void Show()
        {
            if (Looper.MyLooper() == null) throw new Java.Lang.RuntimeException("Can't create handler inside thread that has not called Looper.prepare()");
            var owner = Owner;
            if (owner == null || owner.IsDestroyed) throw new WindowManagerBadTokenException("Unable to add window -- token null is not valid; is your activity running?");
            if (!_created) { _created = true; OnCreate(null); }
            _hidden = false;
            if (_shown) return;
            _shown = true;
            Context.P.Dialogs.Add(this);
        }
        public void Hide() => _hidden = true;
        public void Dismiss()
        {
            if (!Context.P.Looper.IsCurrentThread) { Context.P.Post(Dismiss); return; }
            if (!_shown) return;
            _shown = false;
            Context.P.Dialogs.Remove(this);
        }
        public void Cancel() { CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }
        internal void Drop() { _shown = false; Context.P.Dialogs.Remove(this); }
    }

    public class AlertDialog : Dialog
    {
        internal string Message;
        internal readonly (string text, EventHandler<DialogClickEventArgs> handler)[] Buttons = new (string, EventHandler<DialogClickEventArgs>)[3];
        public AlertDialog(Context context) : base(context) { }
        public void SetMessage(string message) => Message = message;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Buttons[-whichButton - 1] = (text, handler);
        internal bool Press(string text, StringComparison cmp)
        {
            for (var k = 0; k < 3; k++)
                if (Buttons[k].text != null && string.Equals(Buttons[k].text, text, cmp))
                {
                    Buttons[k].handler?.Invoke(this, new DialogClickEventArgs(-k - 1));
                    Dismiss();
                    return true;
                }
            return false;
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
    }
}

namespace AndroidStandIn
{
    using Android.App;
    public abstract class AlertBuilder<TB, TD> : Java.Lang.Object where TB : AlertBuilder<TB, TD> where TD : AlertDialog
    {
        private readonly Func<TD> _make;
        private string _title, _message;
        private bool _cancelable = true;
        private readonly (string, EventHandler<DialogClickEventArgs>)[] _buttons = new (string, EventHandler<DialogClickEventArgs>)[3];
        protected AlertBuilder(Func<TD> make) { _make = make; }
        private TB Me => (TB)this;
        public TB SetTitle(string title) { _title = title; return Me; }
        public TB SetMessage(string message) { _message = message; return Me; }
        public TB SetCancelable(bool cancelable) { _cancelable = cancelable; return Me; }
        public TB SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons[0] = (text, handler); return Me; }
        public TB SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons[1] = (text, handler); return Me; }
        public TD Create()
        {
            var d = _make();
            d.SetTitle(_title);
            d.Message = _message;
            d.SetCancelable(_cancelable);
            Array.Copy(_buttons, d.Buttons, 3);
            return d;
        }
    }
}
