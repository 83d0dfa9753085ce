// Stands in for the phone: the device runtime (a UI thread, the app's process with its activities, services, dialogs, files and preferences, layout inflation, the screen as text, a user's actions).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidStandIn
{
    public sealed class Device
    {
        private static readonly NetworkSwitch Proxy = new NetworkSwitch();
        private readonly object _lock = new object();
        private readonly List<System.Exception> _crashes = new List<System.Exception>();
        private readonly List<string> _intents = new List<string>();
        private HashSet<string> _granted = new HashSet<string>();
        private volatile bool _network = true, _location = true;
        internal Proc P;
        internal string AndroidId, PushToken;

        private Device(Assembly app, string dataFolder) { App = app; DataFolder = Path.GetFullPath(dataFolder); }
        public static Device Current { get; private set; }
        public static event Action ProcessEnding;
        public Assembly App { get; }
        public string DataFolder { get; }
        public TextWriter Output { get; set; } = Console.Out;
        public IReadOnlyList<System.Exception> Crashes { get { lock (_lock) return _crashes.ToList(); } }
        public IReadOnlyList<string> ExternalIntents { get { lock (_lock) return _intents.ToList(); } }

        #region device state
        public bool NetworkConnected { get => _network; set => _network = value; }
        public bool LocationEnabled
        {
            get => _location;
            set { _location = value; if (value) P?.DeliverLocation(); }
        }
        public (double Latitude, double Longitude)? Gps { get; private set; }
        public void SetGps(double latitude, double longitude) { Gps = (latitude, longitude); P?.DeliverLocation(); }
        public string FacebookToken { get; set; }
        internal bool IsGranted(string permission)
        {
            if (!Proc.Dangerous.Contains(permission)) return P?.Res.DeclaredPermissions.Contains(permission) == true;
            lock (_lock) return _granted.Contains(permission);
        }
        internal void Grant(string permission) { lock (_lock) _granted.Add(permission); SaveState(); }
        #endregion

        #region process
        public static Device Boot(Assembly app, string dataFolder)
        {
            Current?.Quit();
            var d = new Device(app, dataFolder);
            Current = d;
            d.Start();
            return d;
        }
        private void Start()
        {
            foreach (var dir in new[] { "", "Documents", ".local/share", ".config" }) Directory.CreateDirectory(Path.Combine(DataFolder, dir));
            Environment.SetEnvironmentVariable("HOME", DataFolder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(DataFolder, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(DataFolder, ".local/share"));
            if (HttpClient.DefaultProxy != Proxy) HttpClient.DefaultProxy = Proxy;
            LoadState();
            P = new Proc(this);
            Run(() =>
            {
                var appType = App.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t));
                P.App = appType == null ? new Application()
                    : (Application)(appType.GetConstructor(new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }) is ConstructorInfo c
                        ? c.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }) : Activator.CreateInstance(appType));
                P.App.OnCreate();
                var launcher = App.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                               ?? throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)]");
                P.StartActivity(P.App, new Intent(P.App, launcher).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).AddFlags(ActivityFlags.NewTask));
            });
        }
        private void End()
        {
            var p = P;
            if (p == null) return;
            p.Looper.Quit();
            if (!p.Looper.IsCurrentThread) p.Looper.Thread.Join(5000);
            P = null;
            Proc.Current = null;
            ProcessEnding?.Invoke();
        }
        public void Restart() { End(); Start(); }
        public void Quit() { End(); if (Current == this) Current = null; }

        private string StateFile => Path.Combine(DataFolder, "device.json");
        private void LoadState()
        {
            var s = File.Exists(StateFile) ? JsonSerializer.Deserialize<DeviceFile>(File.ReadAllText(StateFile)) : null;
            lock (_lock) _granted = new HashSet<string>(s?.Granted ?? new List<string>());
            AndroidId = s?.AndroidId ?? Guid.NewGuid().ToString("N").Substring(0, 16);
            PushToken = s?.PushToken ?? Guid.NewGuid().ToString("N");
            SaveState();
        }
        private void SaveState()
        {
            DeviceFile s;
            lock (_lock) s = new DeviceFile(_granted.OrderBy(x => x).ToList(), AndroidId, PushToken);
            File.WriteAllText(StateFile, JsonSerializer.Serialize(s));
        }
        private sealed record DeviceFile(List<string> Granted, string AndroidId, string PushToken);

        internal void Print(string line) { lock (_lock) Output?.WriteLine(line); }
        internal void OnCrash(System.Exception e)
        {
            lock (_lock) _crashes.Add(e);
            Print("FATAL EXCEPTION: " + e);
        }
        internal void RecordIntent(string text) { lock (_lock) _intents.Add(text); Print("[" + text + "]"); }
        #endregion

        #region UI thread
        private Proc Proc => P ?? throw new InvalidOperationException("The device is not running");
        public void Run(Action action) => Proc.Looper.Run(action);
        public T Run<T>(Func<T> f) { var r = default(T); Proc.Looper.Run(() => r = f()); return r; }
        public void WaitFor(Func<bool> condition, int timeoutMs = 15000)
        {
            var crashes = Crashes.Count;
            var end = Environment.TickCount64 + timeoutMs;
            while (true)
            {
                if (Run(condition)) return;
                var now = Crashes;
                if (now.Count > crashes) throw new InvalidOperationException("The app crashed:\n" + now[^1] + "\n" + Render(), now[^1]);
                if (Environment.TickCount64 > end) throw new TimeoutException("Condition not met within " + timeoutMs + " ms. Screen:\n" + Render());
                Thread.Sleep(20);
            }
        }
        public void WaitForText(string text, int timeoutMs = 15000) => WaitFor(() => RenderNow().Contains(text), timeoutMs);
        public void WaitForActivity(string typeName, int timeoutMs = 15000) => WaitFor(() => P.Top?.GetType().Name == typeName && P.Top.State == Activity.St.Resumed, timeoutMs);
        #endregion

        #region screen
        public Activity CurrentActivity => P?.Top;
        public IReadOnlyList<Activity> Activities => Run(() => P.Stack.ToList());
        public string Render() => Run(RenderNow);
        public View Find(string idName) => Run(() => Shown(idName).FirstOrDefault());
        public void Tap(string idName, int nth = 0) => Act(() =>
        {
            var v = Shown(idName).Skip(nth).FirstOrDefault();
            if (v != null)
            {
                if (Enabled(v)) v.PerformClick();
                else Print("(" + idName + " is disabled)");
                return;
            }
            var top = P.Top;
            if (idName == "home" && TopDialog == null && top != null)
            {
                if (Walk(top.Decor).OfType<AndroidX.AppCompat.Widget.Toolbar>().FirstOrDefault() is AndroidX.AppCompat.Widget.Toolbar tb) tb.PerformNavigationClick();
                return;
            }
            throw new ArgumentException("Nothing shown is named '" + idName + "'. Screen:\n" + RenderNow());
        });
        public void Type(string idName, string text) => Act(() =>
        {
            if (!(Shown(idName).FirstOrDefault() is TextView tv)) throw new ArgumentException("No shown text field '" + idName + "'. Screen:\n" + RenderNow());
            if (!Enabled(tv)) { Print("(" + idName + " is disabled)"); return; }
            tv.RequestFocus();
            tv.Text = text;
            tv.Error = null;
        });
        public void PickItem(string idName, int index) => Act(() =>
        {
            switch (Shown(idName).FirstOrDefault())
            {
                case AdapterView av:
                    av.PerformItemClick(av.GetChildAt(index) ?? throw new ArgumentOutOfRangeException(nameof(index)), index, av.Adapter.GetItemId(index));
                    break;
                case AndroidX.RecyclerView.Widget.RecyclerView rv:
                    (rv.GetChildAt(index) ?? throw new ArgumentOutOfRangeException(nameof(index))).PerformClick();
                    break;
                case AndroidX.ViewPager.Widget.ViewPager vp:
                    vp.SetCurrentItem(index, true);
                    break;
                default: throw new ArgumentException("No shown list '" + idName + "'. Screen:\n" + RenderNow());
            }
        });
        public void Swipe(string idName, int delta) => Act(() =>
        {
            if (!(Shown(idName).FirstOrDefault() is AndroidX.ViewPager.Widget.ViewPager vp)) throw new ArgumentException("No shown pager '" + idName + "'. Screen:\n" + RenderNow());
            vp.Swipe(delta);
        });
        public void TapDialogButton(string text) => Act(() =>
        {
            var d = TopDialog ?? throw new InvalidOperationException("No dialog is open. Screen:\n" + RenderNow());
            if (d is Android.App.AlertDialog a && (a.Press(text, StringComparison.Ordinal) || a.Press(text, StringComparison.OrdinalIgnoreCase))) return;
            throw new ArgumentException("The dialog has no button '" + text + "'. Screen:\n" + RenderNow());
        });
        public void Back() => Act(() =>
        {
            if (TopDialog is Dialog d) { if (d.Cancelable) d.Cancel(); return; }
            if (P.Keyboard != null) { P.Keyboard = null; return; }
            P.Top?.OnBackPressed();
        });
        /// <summary>What the shown page's own script does on a tap: calls a method of the interface the page registered.</summary>
        public void Page(string method, string arg)
        {
            var page = Run(() => P.Top?.Decor is View root ? Walk(root).OfType<Android.Webkit.WebView>().FirstOrDefault() : null)
                       ?? throw new ArgumentException("No page is shown. Screen:\n" + Render());
            page.CallJavascriptInterface(page.InterfaceName, method, arg);
        }
        public void DeliverPush(IDictionary<string, string> data)
        {
            var t = App.GetTypes().FirstOrDefault(x => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(x) && x.GetCustomAttribute<ServiceAttribute>() != null)
                    ?? throw new InvalidOperationException("The app has no messaging service");
            Firebase.Messaging.FirebaseMessagingService s = null;
            Run(() => { s = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(t); s.OnCreate(); });
            var th = new Thread(() =>
            {
                try { s.OnMessageReceived(new Firebase.Messaging.RemoteMessage(new Dictionary<string, string>(data), Guid.NewGuid().ToString("N"))); }
                catch (System.Exception e) { OnCrash(e); }
            }) { Name = "Firebase-Messaging" };
            th.Start();
            th.Join();
            Run(() => s.OnDestroy());
        }

        private void Act(Action a) => Run(() => { a(); });
        private Dialog TopDialog => P.Dialogs.LastOrDefault(d => d.IsShowing && d.Owner == P.Top);
        private static bool Enabled(View v) { for (; v != null; v = v.Parent) if (!v.Enabled) return false; return true; }
        private static IEnumerable<View> Walk(View v)
        {
            if (v.Visibility != ViewStates.Visible) yield break;
            yield return v;
            if (v is ViewGroup g) foreach (var c in g.ShownChildren.ToList()) foreach (var x in Walk(c)) yield return x;
        }
        private IEnumerable<View> Shown(string idName)
        {
            var root = TopDialog == null ? P.Top?.Decor : null;
            return root == null ? Enumerable.Empty<View>() : Walk(root).Where(v => v.Id != View.NoId && P.Res.NameOf(v.Id) == idName);
        }

        private string RenderNow()
        {
            var sb = new StringBuilder();
            var top = P.Top;
            if (top == null) sb.AppendLine("(no activity: the app is closed)");
            else if (top is ExternalActivity e) sb.AppendLine(e.Description);
            else
            {
                sb.AppendLine(top.GetType().Name + " \"" + top.Title + "\"");
                Draw(sb, top.Decor, 1);
                foreach (var d in P.Dialogs.Where(d => d.IsShowing && d.Owner == top).ToList())
                {
                    var a = d as Android.App.AlertDialog;
                    sb.AppendLine((d.IsSystem ? "[system dialog]" : d is ProgressDialog ? "[progress]" : "[dialog]") + (d.Title != null ? " \"" + d.Title + "\"" : ""));
                    if (a?.Message != null) sb.AppendLine("  " + a.Message);
                    var buttons = a?.Buttons.Where(b => b.text != null).Select(b => "[" + b.text + "]").ToList();
                    if (buttons?.Count > 0) sb.AppendLine("  " + string.Join(" ", buttons));
                }
            }
            if (P.Keyboard != null) sb.AppendLine("(keyboard shown)");
            return sb.ToString();
        }
        private void Draw(StringBuilder sb, View v, int depth)
        {
            if (v.Visibility != ViewStates.Visible) return;
            var line = v is DecorView ? null : Describe(v);
            if (line != null) sb.Append(' ', depth * 2).AppendLine(line);
            if (!(v is ViewGroup g)) return;
            var d = line != null ? depth + 1 : depth;
            var list = g is AdapterView || g is AndroidX.RecyclerView.Widget.RecyclerView;
            var i = 0;
            foreach (var c in g.ShownChildren.ToList())
            {
                if (list && c.Visibility == ViewStates.Visible) { sb.Append(' ', d * 2).AppendLine("[" + i + "]"); Draw(sb, c, d + 1); }
                else Draw(sb, c, d);
                i++;
            }
        }
        private string Describe(View v)
        {
            var id = v.Id == View.NoId ? null : P.Res.NameOf(v.Id) ?? "#" + v.Id.ToString("x");
            var s = new List<string>();
            switch (v)
            {
                case AndroidX.AppCompat.Widget.Toolbar t:
                    s.Add("\"" + t.Title + "\"" + (t.ShowsUp ? " [up]" : ""));
                    break;
                case TextView tv:
                    if (tv.Text != "") s.Add("\"" + (tv.IsPassword ? new string('*', tv.Text.Length) : tv.Text) + "\"");
                    else if (tv.Hint != null) s.Add("hint \"" + tv.Hint + "\"");
                    if (tv is CompoundButton cb) s.Add(cb.Checked ? "checked" : "unchecked");
                    if (tv.Error != null) s.Add("error \"" + tv.Error + "\"");
                    var icons = tv.CompoundDrawableIds.Where(x => x != 0).Select(x => P.Res.NameOf(x)).ToList();
                    if (icons.Count > 0) s.Add("icons " + string.Join(",", icons));
                    break;
                case ImageView iv when iv.Drawable != null:
                    s.Add(DrawableText(iv.Drawable));
                    break;
                case ProgressBar pb:
                    s.Add(pb.Indeterminate ? "busy" : pb.Progress + "/" + pb.Max);
                    break;
                case Android.Webkit.WebView wv:
                    s.Add(HtmlText(wv.Html));
                    break;
                case AdapterView av:
                    s.Add(av.Count + " items");
                    break;
                case AndroidX.RecyclerView.Widget.RecyclerView rv:
                    s.Add(rv.ChildCount + " items");
                    break;
                case AndroidX.ViewPager.Widget.ViewPager vp:
                    s.Add("page " + vp.CurrentItem + " of " + (vp.Adapter?.Count ?? 0));
                    break;
            }
            if (s.Count == 0 && id == null) return null;
            if (!v.Enabled) s.Add("disabled");
            return v.GetType().Name + (id != null ? " " + id : "") + (s.Count > 0 ? " " + string.Join(" ", s) : "");
        }
        private string DrawableText(Drawable d) => d switch
        {
            BitmapDrawable b => "bitmap " + (b.Bitmap.Width > 0 ? b.Bitmap.Width + "x" + b.Bitmap.Height : b.Bitmap.ByteCount + " bytes"),
            ColorDrawable c => "color " + c.Color,
            _ => d.ResId != 0 ? "@drawable/" + P.Res.NameOf(d.ResId) : "drawable"
        };
        private static string HtmlText(string html)
        {
            if (html == null) return "(blank)";
            var s = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var links = Regex.Matches(s, @"<a\s[^>]*href\s*=\s*[""']([^""']*)[""']", RegexOptions.IgnoreCase).Select(m => m.Groups[1].Value).ToList();
            var images = Regex.Matches(s, @"<img\s[^>]*src\s*=\s*[""']([^""']*)[""']", RegexOptions.IgnoreCase).Select(m => m.Groups[1].Value).ToList();
            s = Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(s, "<[^>]+>", " ")), @"\s+", " ").Trim();
            if (s.Length > 300) s = s.Substring(0, 300) + "...";
            return "\"" + s + "\"" + string.Concat(images.Select(i => " image " + i)) + string.Concat(links.Select(l => " link " + l));
        }
        #endregion

        /// <summary>
        /// Turning the network off only affects HttpClient instances that use
        /// HttpClient.DefaultProxy: their requests are sent through a local proxy address that
        /// refuses them, while a real phone without a network cuts every connection, including raw
        /// sockets.
        /// </summary>
        private sealed class NetworkSwitch : IWebProxy
        {
            public ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination) => new Uri("http://127.0.0.1:9");
            public bool IsBypassed(Uri host) => Current?.NetworkConnected != false;
        }
    }

    internal sealed class Proc
    {
        internal static Proc Current;
        /// <summary>
        /// Only these six permissions need the user's consent here, so any other dangerous
        /// permission that Android grants only at run time, such as camera-free ones like contacts
        /// or audio, counts as granted once the manifest declares it.
        /// </summary>
        internal static readonly HashSet<string> Dangerous = new HashSet<string>
        {
            Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessBackgroundLocation,
            Android.Manifest.Permission.Camera, Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage
        };
        internal readonly Device Dev;
        internal readonly Looper Looper;
        internal readonly Resources Res;
        internal Application App;
        internal readonly List<Activity> Stack = new List<Activity>();
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        internal readonly ContentResolver Resolver = new ContentResolver();
        internal Android.Net.ConnectivityManager Connectivity;
        internal LocationManager Locations;
        internal Android.Views.InputMethods.InputMethodManager Ime;
        internal AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager Broadcasts;
        internal Xamarin.Facebook.Login.LoginManager FacebookLogin;
        internal Xamarin.Facebook.AccessToken FacebookToken;
        internal View Focus, Keyboard;
        private readonly Dictionary<Type, Service> _services = new Dictionary<Type, Service>();
        private readonly Dictionary<string, Prefs> _prefs = new Dictionary<string, Prefs>();
        private readonly List<(object key, Looper looper, Action<Location> deliver)> _listeners = new List<(object, Looper, Action<Location>)>();
        private int _startId;

        internal Proc(Device dev)
        {
            Dev = dev;
            Res = new Resources(dev.App);
            Looper = new Looper("main") { Crashed = dev.OnCrash };
            Current = this;
        }
        internal Activity Top => Stack.LastOrDefault();
        internal void Post(Action a) => Looper.Post(a, 0, null);
        internal Java.IO.File Dir(string name) { var p = Path.Combine(Dev.DataFolder, name); Directory.CreateDirectory(p); return new Java.IO.File(p); }
        internal ISharedPreferences Prefs(string name)
        {
            lock (_prefs)
                return _prefs.TryGetValue(name, out var p) ? p : _prefs[name] = new Prefs(Path.Combine(Dev.DataFolder, "shared_prefs", name + ".json"));
        }
        internal Java.Lang.Object SystemService(Context c, string name) => name switch
        {
            Context.LayoutInflaterService => new LayoutInflater(c),
            Context.LocationService => Locations ??= new LocationManager(this),
            Context.ConnectivityService => Connectivity ??= new Android.Net.ConnectivityManager(Dev),
            Context.TelephonyService => new Android.Telephony.TelephonyManager(),
            Context.InputMethodService => Ime ??= new Android.Views.InputMethods.InputMethodManager(this),
            _ => null
        };

        #region activities and services
        internal void StartActivity(Context from, Intent intent)
        {
            if (!(from is Activity) && !intent.Flags.HasFlag(ActivityFlags.NewTask))
                throw new AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag. Is this really what you want?");
            var i = new Intent(intent);
            // Unlike Android, which resolves any implicit intent that an installed app can handle,
            // only these four actions resolve. Each of them opens an ExternalActivity that records
            // the intent instead of leaving the app.
            if (i.ComponentType == null ? !new[] { Intent.ActionView, Intent.ActionSend, Intent.ActionChooser, Intent.ActionDial }.Contains(i.Action)
                    : !typeof(Activity).IsAssignableFrom(i.ComponentType))
                throw new ActivityNotFoundException("No Activity found to handle " + i);
            Post(() => Launch(i));
        }
        private void Launch(Intent intent)
        {
            var t = intent.ComponentType;
            // SingleTop is honoured only together with ClearTop. Unlike Android, a SingleTop
            // intent for the activity already on top still creates a new instance instead of
            // calling OnNewIntent.
            if (intent.Flags.HasFlag(ActivityFlags.NewTask) && intent.Flags.HasFlag(ActivityFlags.ClearTask))
                foreach (var a in Stack.AsEnumerable().Reverse().ToList()) Destroy(a);
            else if (intent.Flags.HasFlag(ActivityFlags.ClearTop) && Stack.FindLastIndex(a => a.GetType() == t) is int k && k >= 0)
            {
                foreach (var a in Stack.Skip(k + 1).Reverse().ToList()) Destroy(a);
                if (intent.Flags.HasFlag(ActivityFlags.SingleTop)) { Stack[k].OnNewIntent(intent); Resume(Stack[k]); return; }
                Destroy(Stack[k]);
            }
            var prev = Top;
            if (prev != null) Pause(prev);
            Activity act;
            if (t == null) { act = new ExternalActivity(Intent.Describe(intent)); Dev.RecordIntent(((ExternalActivity)act).Description); }
            else act = (Activity)Activator.CreateInstance(t);
            act.Intent = intent;
            Stack.Add(act);
            act.State = Activity.St.Created;
            act.OnCreate(null);
            if (act.IsFinishing) return;
            act.OnStart();
            act.State = Activity.St.Started;
            act.OnPostCreate(null);
            Resume(act);
            if (prev == null || prev.IsDestroyed) return;
            Stop(prev);
            if (prev.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true && !prev.IsFinishing) Destroy(prev);
        }
        internal void FinishNow(Activity act)
        {
            if (!Stack.Contains(act)) return;
            var wasTop = act == Top;
            Pause(act);
            Stack.Remove(act);
            if (wasTop && Top is Activity next) Resume(next);
            Destroy(act);
        }
        private void Resume(Activity a)
        {
            if (a.State == Activity.St.Stopped) { a.OnRestart(); a.OnStart(); a.State = Activity.St.Started; }
            if (a.State == Activity.St.Resumed) return;
            a.OnResume();
            a.State = Activity.St.Resumed;
            a.Decor.Attached = true;
        }
        private void Pause(Activity a) { if (a.State != Activity.St.Resumed) return; a.OnPause(); a.State = Activity.St.Paused; }
        private void Stop(Activity a)
        {
            Pause(a);
            if (a.State != Activity.St.Paused && a.State != Activity.St.Started) return;
            a.OnStop();
            a.State = Activity.St.Stopped;
        }
        private void Destroy(Activity a)
        {
            Stack.Remove(a);
            if (a.State == Activity.St.Destroyed) return;
            Stop(a);
            a.OnDestroy();
            a.State = Activity.St.Destroyed;
            foreach (var d in Dialogs.Where(d => d.Owner == a).ToList()) d.Drop();
            if (Focus?.Context == a) Focus = null;
            if (Keyboard?.Context == a) Keyboard = null;
        }
        internal ComponentName StartService(Intent intent)
        {
            var t = intent.ComponentType ?? throw new Java.Lang.IllegalArgumentException("Service Intent must be explicit: " + intent);
            var i = new Intent(intent);
            Post(() =>
            {
                if (!_services.TryGetValue(t, out var s)) { s = (Service)Activator.CreateInstance(t); _services[t] = s; s.OnCreate(); }
                s.OnStartCommand(i, 0, ++_startId);
            });
            return new ComponentName(App, t);
        }
        #endregion

        #region system prompts
        internal void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var results = new Permission[permissions.Length];
            var ask = new List<int>();
            for (var i = 0; i < permissions.Length; i++)
            {
                if (!Res.DeclaredPermissions.Contains(permissions[i])) results[i] = Permission.Denied;
                else if (Dev.IsGranted(permissions[i])) results[i] = Permission.Granted;
                else { results[i] = Permission.Denied; ask.Add(i); }
            }
            if (ask.Count == 0) { Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results)); return; }
            var what = ask.All(i => permissions[i].Contains("LOCATION")) ? "location" : string.Join(", ", ask.Select(i => permissions[i].Split('.').Last()));
            Post(() => Prompt(activity, "Allow " + Res.Label + " to access this device's " + what + "?", null, "Allow", "Deny", allow =>
            {
                foreach (var i in ask)
                {
                    results[i] = allow ? Permission.Granted : Permission.Denied;
                    if (allow) Dev.Grant(permissions[i]);
                }
                activity.OnRequestPermissionsResult(requestCode, permissions, results);
            }));
        }
        internal void LocationPrompt(Activity activity, int requestCode) =>
            Post(() => Prompt(activity, "Turn on location services?", "Apps on this device can then use its location.", "OK", "No thanks", ok =>
            {
                if (ok) Dev.LocationEnabled = true;
                activity.OnActivityResult(requestCode, ok ? Result.Ok : Result.Canceled, null);
            }));
        private void Prompt(Activity activity, string title, string message, string yes, string no, Action<bool> answer)
        {
            if (activity.IsDestroyed) return;
            var done = false;
            void Answer(bool ok)
            {
                if (done) return;
                done = true;
                answer(ok);
                if (activity == Top) Resume(activity);
            }
            var d = new Android.App.AlertDialog(activity) { IsSystem = true };
            d.SetTitle(title);
            d.SetMessage(message);
            d.SetButton(-2, no, (s, e) => Answer(false));
            d.SetButton(-1, yes, (s, e) => Answer(true));
            d.CancelEvent += (s, e) => Answer(false);
            Pause(activity);
            d.Show();
        }
        #endregion

        #region location
        internal void RequireLocationPermission()
        {
            if (!Dev.IsGranted(Android.Manifest.Permission.AccessFineLocation) && !Dev.IsGranted(Android.Manifest.Permission.AccessCoarseLocation))
                throw new Java.Lang.SecurityException("Client must have ACCESS_FINE_LOCATION or ACCESS_COARSE_LOCATION permission to perform any location operations.");
        }
        /// <summary>
        /// The same GPS coordinates are returned for every provider name, with no accuracy, time or
        /// altitude set.
        /// </summary>
        internal Location Fix(string provider) =>
            Dev.LocationEnabled && Dev.Gps is (double lat, double lng) ? new Location(provider) { Latitude = lat, Longitude = lng } : null;
        internal void AddLocationListener(object key, Looper looper, Action<Location> deliver)
        {
            lock (_listeners) { _listeners.RemoveAll(x => x.key == key); _listeners.Add((key, looper ?? Looper, deliver)); }
            DeliverLocation(key);
        }
        internal void DeliverLocation(object only = null)
        {
            var fix = Fix(LocationManager.GpsProvider);
            if (fix == null) return;
            List<(object key, Looper looper, Action<Location> deliver)> ls;
            lock (_listeners) ls = _listeners.Where(x => only == null || x.key == only).ToList();
            foreach (var l in ls) l.looper.Post(() => { lock (_listeners) if (!_listeners.Contains(l)) return; l.deliver(fix); }, 0, l.key);
        }
        #endregion
    }

    internal sealed class DecorView : FrameLayout, IBinder
    {
        internal bool Attached;
        internal DecorView(Context context) : base(context) { }
    }

    internal sealed class ExternalActivity : Activity
    {
        internal readonly string Description;
        internal ExternalActivity(string description) { Description = description; }
    }

    internal sealed class Prefs : Java.Lang.Object, ISharedPreferences
    {
        private readonly string _file;
        private readonly Dictionary<string, object> _m = new Dictionary<string, object>();
        internal Prefs(string file)
        {
            _file = file;
            if (!File.Exists(file)) return;
            foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                _m[p.Name] = p.Value.ValueKind switch
                {
                    JsonValueKind.True => true, JsonValueKind.False => false, JsonValueKind.String => p.Value.GetString(),
                    JsonValueKind.Number => p.Value.TryGetInt64(out var l) ? l : (object)p.Value.GetDouble(), _ => null
                };
        }
        /// <summary>
        /// GetLong converts any stored number or numeric string through Convert.ToInt64, where
        /// Android throws ClassCastException for a value stored under another type.
        /// </summary>
        private T Get<T>(string key, T def, Func<object, T> conv) { lock (_m) return _m.TryGetValue(key, out var v) && v != null ? conv(v) : def; }
        public string GetString(string key, string defValue) => Get(key, defValue, v => (string)v);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue, v => (bool)v);
        public long GetLong(string key, long defValue) => Get(key, defValue, Convert.ToInt64);
        public ISharedPreferencesEditor Edit() => new Editor(this);
        private void Apply(List<Action<Dictionary<string, object>>> ops)
        {
            lock (_m)
            {
                foreach (var op in ops) op(_m);
                Directory.CreateDirectory(Path.GetDirectoryName(_file));
                File.WriteAllText(_file, JsonSerializer.Serialize(_m, new JsonSerializerOptions { WriteIndented = true }));
            }
        }
        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly Prefs _p;
            private readonly List<Action<Dictionary<string, object>>> _ops = new List<Action<Dictionary<string, object>>>();
            public Editor(Prefs p) { _p = p; }
            private ISharedPreferencesEditor Put(string k, object v) { _ops.Add(m => m[k] = v); return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => value == null ? Remove(key) : Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) { _ops.Add(m => m.Remove(key)); return this; }
            /// <summary>
            /// Unlike Android's apply, which updates memory at once and writes to disk in the
            /// background, this runs the queued edits and rewrites the JSON file synchronously
            /// under the lock. Edits queued after an Apply on the same editor are applied again
            /// with the earlier ones on the next Apply, because the list is never cleared.
            /// </summary>
            public void Apply() => _p.Apply(_ops);
        }
    }

    internal sealed class XmlAttrs : IAttributeSet
    {
        private readonly List<XAttribute> _list;
        internal readonly Dictionary<string, string> ByLocalName = new Dictionary<string, string>();
        internal XmlAttrs(XElement e)
        {
            // Attributes are keyed by local name only, so android:x and app:x collide.
            // Android-namespace attributes are ordered last so that they win, whereas Android's
            // AttributeSet keeps namespaces apart.
            _list = e.Attributes().Where(x => !x.IsNamespaceDeclaration).OrderBy(x => x.Name.NamespaceName == Inflater.AndroidNs ? 1 : 0).ToList();
            foreach (var x in _list) ByLocalName[x.Name.LocalName] = x.Value;
        }
        internal string this[string localName] => ByLocalName.TryGetValue(localName, out var v) ? v : null;
    }

    internal static class Inflater
    {
        internal const string AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly ConcurrentDictionary<string, Type> Types = new ConcurrentDictionary<string, Type>();

        internal static View Inflate(Context c, int resource, ViewGroup root, bool attach)
        {
            var path = c.Resources.FilePath(resource, "layout");
            var e = XDocument.Load(path, LoadOptions.SetLineInfo).Root;
            if (e.Name.LocalName == "merge")
            {
                if (root == null || !attach) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                Children(c, e, root, path);
                return root;
            }
            var v = Build(c, e, root, path);
            if (attach && root != null) root.AddView(v);
            return v;
        }
        private static void Children(Context c, XElement e, ViewGroup parent, string path)
        {
            foreach (var ch in e.Elements()) if (Build(c, ch, parent, path) is View v) parent.AddView(v);
        }
        private static View Build(Context c, XElement e, ViewGroup parent, string path)
        {
            var a = new XmlAttrs(e);
            var where = "Binary XML file " + Path.GetFileName(path) + " line #" + ((System.Xml.IXmlLineInfo)e).LineNumber + ": ";
            if (e.Name.LocalName == "include")
            {
                var ipath = c.Resources.FilePath(c.Resources.Ref(a["layout"] ?? throw new InflateException(where + "<include /> has no layout")), "layout");
                var ie = XDocument.Load(ipath, LoadOptions.SetLineInfo).Root;
                if (ie.Name.LocalName == "merge") { Children(c, ie, parent, ipath); return null; }
                var iv = Build(c, ie, parent, ipath);
                if (a["id"] != null) iv.Id = c.Resources.Ref(a["id"]);
                if (a["visibility"] is string vis) iv.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
                if (parent != null && a["layout_width"] != null) iv.LayoutParameters = Params(parent, a);
                return iv;
            }
            var type = Resolve(e.Name.LocalName) ?? throw new InflateException(where + "Error inflating class " + e.Name.LocalName);
            View v;
            try
            {
                v = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) }) is ConstructorInfo ci
                    ? (View)ci.Invoke(new object[] { c, a }) : (View)Activator.CreateInstance(type, c);
            }
            catch (TargetInvocationException x) { throw new InflateException(where + "Error inflating class " + e.Name.LocalName + ": " + x.InnerException?.Message, x.InnerException); }
            catch (MissingMethodException x) { throw new InflateException(where + "Error inflating class " + e.Name.LocalName + ": no (Context) constructor", x); }
            v.InitFromXml(a);
            if (parent != null) v.LayoutParameters = Params(parent, a);
            if (v is ViewGroup g) Children(c, e, g, path);
            v.OnFinishInflate();
            return v;
        }
        private static ViewGroup.LayoutParams Params(ViewGroup parent, XmlAttrs a)
        {
            // Dimensions keep only their leading integer, so "16dp", "16sp" and "16px" all become
            // 16 with no density scaling, and a value without a leading number becomes 0.
            static int Dim(string s) => s == null || s == "wrap_content" ? ViewGroup.LayoutParams.WrapContent
                : s == "match_parent" || s == "fill_parent" ? ViewGroup.LayoutParams.MatchParent
                : int.TryParse(Regex.Match(s, @"^-?\d+").Value, out var n) ? n : 0;
            var lp = parent.MakeLayoutParams(Dim(a["layout_width"]), Dim(a["layout_height"]));
            return lp;
        }
        private static Type Resolve(string name)
        {
            return Types.GetOrAdd(name, n =>
            {
                // Dotted class names are matched ignoring case and across every loaded assembly,
                // where Android's inflater needs the exact class name.
                if (!n.Contains('.'))
                    return new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(ns => typeof(View).Assembly.GetType(ns + n)).FirstOrDefault(t => t != null);
                return AppDomain.CurrentDomain.GetAssemblies().Where(x => !x.IsDynamic)
                    .Select(x => x.GetType(n, false, true)).FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t));
            });
        }
    }
}
