// Stands in for Android.Content (Context, Intent, preferences, broadcast types), Android.Content.PM and Android.Content.Res.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using AndroidStandIn;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0, Append = 0x8000 }
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1, NoAnimation = 0x10000, ReorderToFront = 0x20000, ClearTask = 0x8000,
        ClearTop = 0x4000000, NewTask = 0x10000000, SingleTop = 0x20000000, NoHistory = 0x40000000
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater", LocationService = "location", ConnectivityService = "connectivity",
            TelephonyService = "phone", InputMethodService = "input_method", NotificationService = "notification", WindowService = "window";
        internal Proc P;
        protected Context() { P = Proc.Current; }
        public virtual Context ApplicationContext => P.App;
        public virtual string PackageName => P.Res.Package;
        public virtual Resources Resources => P.Res;
        public virtual ContentResolver ContentResolver => P.Resolver;
        public virtual Java.IO.File FilesDir => P.Dir("files");
        public virtual Java.IO.File CacheDir => P.Dir("cache");
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => P.Dir("app_" + name);
        public virtual Java.Lang.Object GetSystemService(string name) => P.SystemService(this, name);
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => P.Prefs(name);
        public virtual void StartActivity(Intent intent) => P.StartActivity(this, intent, -1);
        public virtual ComponentName StartService(Intent service) => P.StartService(service);
        public virtual bool StopService(Intent service) => P.StopService(service.ComponentType);
        public virtual Permission CheckSelfPermission(string permission) => P.Dev.IsGranted(permission) ? Permission.Granted : Permission.Denied;
        public string GetString(int resId) => Resources.GetString(resId);
    }

    public class ContextWrapper : Context
    {
        protected ContextWrapper() { }
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; P = baseContext?.P ?? P; }
        public Context BaseContext { get; }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type) { PackageName = context?.PackageName; ClassName = type.FullName; }
        public string PackageName { get; }
        public string ClassName { get; }
    }
    public class ContentResolver : Java.Lang.Object { internal ContentResolver() { } }
    public class ActivityNotFoundException : Java.Lang.RuntimeException { public ActivityNotFoundException(string m) : base(m) { } }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN", ActionView = "android.intent.action.VIEW",
            ActionSend = "android.intent.action.SEND", ActionChooser = "android.intent.action.CHOOSER", ActionDial = "android.intent.action.DIAL",
            CategoryLauncher = "android.intent.category.LAUNCHER", CategoryBrowsable = "android.intent.category.BROWSABLE",
            CategoryDefault = "android.intent.category.DEFAULT", ExtraText = "android.intent.extra.TEXT",
            ExtraSubject = "android.intent.extra.SUBJECT", ExtraIntent = "android.intent.extra.INTENT", ExtraTitle = "android.intent.extra.TITLE";
        private Bundle _extras;
        private readonly List<string> _categories = new List<string>();
        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, System.Type type) { ComponentType = type; }
        public Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Type = o.Type; ComponentType = o.ComponentType; Flags = o.Flags;
            _categories.AddRange(o._categories);
            if (o._extras != null) _extras = new Bundle(o._extras);
        }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public System.Type ComponentType { get; set; }
        public ActivityFlags Flags { get; set; }
        public ICollection<string> Categories => _categories;
        public Bundle Extras => _extras;
        public Intent SetClass(Context c, System.Type t) { ComponentType = t; return this; }
        public Intent SetAction(string a) { Action = a; return this; }
        public Intent SetData(Android.Net.Uri u) { Data = u; return this; }
        public Intent SetType(string t) { Type = t; return this; }
        public Intent SetDataAndType(Android.Net.Uri u, string t) { Data = u; Type = t; return this; }
        public Intent SetFlags(ActivityFlags f) { Flags = f; return this; }
        public Intent AddFlags(ActivityFlags f) { Flags |= f; return this; }
        public Intent AddCategory(string c) { _categories.Add(c); return this; }
        private Intent Put(string k, object v) { (_extras ??= new Bundle()).Put(k, v); return this; }
        public Intent PutExtra(string name, string v) => Put(name, v);
        public Intent PutExtra(string name, int v) => Put(name, v);
        public Intent PutExtra(string name, long v) => Put(name, v);
        public Intent PutExtra(string name, bool v) => Put(name, v);
        public Intent PutExtra(string name, double v) => Put(name, v);
        public Intent PutExtra(string name, Bundle v) => Put(name, v);
        public Intent PutExtra(string name, Intent v) => Put(name, v);
        public Intent PutExtras(Bundle b) { (_extras ??= new Bundle()).PutAll(b); return this; }
        public void RemoveExtra(string name) => _extras?.Remove(name);
        public bool HasExtra(string name) => _extras?.ContainsKey(name) == true;
        public string GetStringExtra(string name) => _extras?.GetString(name);
        public int GetIntExtra(string name, int def) => _extras?.GetInt(name, def) ?? def;
        public long GetLongExtra(string name, long def) => _extras?.GetLong(name, def) ?? def;
        public bool GetBooleanExtra(string name, bool def) => _extras?.GetBoolean(name, def) ?? def;
        public double GetDoubleExtra(string name, double def) => _extras?.GetDouble(name, def) ?? def;
        public Bundle GetBundleExtra(string name) => _extras?.GetBundle(name);
        public object GetParcelableExtra(string name) => _extras?.Get(name);
        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        public override string ToString() => ComponentType != null ? "Intent { cmp=" + ComponentType.Name + " }" : Describe(this);
        internal static string Describe(Intent i)
        {
            switch (i.Action)
            {
                case ActionView: return "browser: " + (i.Data?.ToString() ?? "(no address)") + (i.Type != null ? " (" + i.Type + ")" : "");
                case ActionSend: return "share: " + string.Join(" | ", new[] { i.GetStringExtra(ExtraSubject), i.GetStringExtra(ExtraText) }.Where(s => s != null));
                case ActionChooser: return "chooser \"" + i.GetStringExtra(ExtraTitle) + "\": " + (i.GetParcelableExtra(ExtraIntent) is Intent t ? Describe(t) : "");
                default: return "intent: " + i.Action + " " + i.Data;
            }
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> _actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { _actions.Add(action); }
        public void AddAction(string action) => _actions.Add(action);
        public bool HasAction(string action) => _actions.Contains(action);
        public int CountActions() => _actions.Count;
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
    }

    public interface IDialogInterface { void Cancel(); void Dismiss(); }
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        bool Contains(string key);
        IDictionary<string, object> All { get; }
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        float GetFloat(string key, float defValue);
        ISharedPreferencesEditor Edit();
    }
    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6, SensorPortrait = 7, FullSensor = 10, Locked = 14 }
    [Flags]
    public enum ConfigChanges { Locale = 4, Keyboard = 0x10, KeyboardHidden = 0x20, Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800, Density = 0x1000 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        private readonly Dictionary<(string, string), int> _byName = new Dictionary<(string, string), int>();
        private readonly Dictionary<int, (string type, string name)> _byId = new Dictionary<int, (string, string)>();
        private Dictionary<string, string> _strings;
        internal readonly string Dir;
        internal readonly string Package, Label;
        internal readonly HashSet<string> DeclaredPermissions = new HashSet<string>();

        internal Resources(Assembly app)
        {
            var baseDir = Path.GetDirectoryName(app.Location);
            Dir = Path.Combine(baseDir, "Resources");
            var rt = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedTypes().Length > 0);
            foreach (var nt in rt?.GetNestedTypes() ?? Type.EmptyTypes)
                foreach (var f in nt.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    Add(nt.Name.ToLowerInvariant(), f.Name, (int)f.GetValue(null));
            foreach (var f in typeof(Android.Resource.Id).GetFields()) Add("id", f.Name.ToLowerInvariant(), (int)f.GetValue(null));
            var manifest = Path.Combine(baseDir, "AndroidManifest.xml");
            if (File.Exists(manifest))
            {
                var root = XDocument.Load(manifest).Root;
                XNamespace a = "http://schemas.android.com/apk/res/android";
                Package = (string)root.Attribute("package");
                Label = Text((string)root.Element("application")?.Attribute(a + "label"));
                foreach (var p in root.Elements("uses-permission")) DeclaredPermissions.Add((string)p.Attribute(a + "name"));
            }
            Package ??= rt?.Namespace?.ToLowerInvariant() ?? app.GetName().Name.ToLowerInvariant();
            Label ??= Package;
        }
        private void Add(string type, string name, int id) { _byName[(type, name)] = id; _byId.TryAdd(id, (type, name)); }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var i = name.IndexOf(':');
            if (i >= 0) name = name.Substring(i + 1);
            i = name.IndexOf('/');
            if (i >= 0) { defType = name.Substring(0, i); name = name.Substring(i + 1); }
            return _byName.TryGetValue((defType, name), out var id) ? id : 0;
        }
        public string GetResourceEntryName(int resid) => _byId.TryGetValue(resid, out var e) ? e.name : throw NotFound(resid);
        public string GetResourceTypeName(int resid) => _byId.TryGetValue(resid, out var e) ? e.type : throw NotFound(resid);
        public string GetResourceName(int resid) => Package + ":" + GetResourceTypeName(resid) + "/" + GetResourceEntryName(resid);
        public string GetString(int resid)
        {
            var n = GetResourceEntryName(resid);
            return Strings.TryGetValue(n, out var s) ? s : throw NotFound(resid);
        }
        internal string NameOf(int id) => _byId.TryGetValue(id, out var e) ? e.name : null;
        internal string FilePath(int id, string type)
        {
            if (!_byId.TryGetValue(id, out var e) || e.type != type) throw NotFound(id);
            var p = Path.Combine(Dir, type, e.name + ".xml");
            return File.Exists(p) ? p : throw new NotFoundException("File res/" + type + "/" + e.name + ".xml from resource ID #0x" + id.ToString("x") + " not found");
        }
        internal int Ref(string v)
        {
            var m = System.Text.RegularExpressions.Regex.Match(v ?? "", @"^@\+?(?:(\w+):)?(\w+)/(\w+)$");
            if (!m.Success) return 0;
            var id = m.Groups[1].Value == "android" ? GetIdentifier(m.Groups[3].Value.ToLowerInvariant(), m.Groups[2].Value, null) : GetIdentifier(m.Groups[3].Value, m.Groups[2].Value, null);
            return id != 0 ? id : throw new NotFoundException("No resource found that matches the given name " + v);
        }
        internal string Text(string v)
        {
            if (v == null || !v.StartsWith("@string/")) return v?.Replace("\\n", "\n").Replace("\\'", "'");
            return Strings.TryGetValue(v.Substring(8), out var s) ? s : throw new NotFoundException("No resource found that matches the given name " + v);
        }
        private Dictionary<string, string> Strings
        {
            get
            {
                if (_strings != null) return _strings;
                var d = new Dictionary<string, string>();
                var dir = Path.Combine(Dir, "values");
                if (Directory.Exists(dir))
                    foreach (var f in Directory.GetFiles(dir, "*.xml"))
                        foreach (var s in XDocument.Load(f).Root.Elements("string")) d[(string)s.Attribute("name")] = s.Value.Replace("\\n", "\n").Replace("\\'", "'");
                return _strings = d;
            }
        }
        private static NotFoundException NotFound(int id) => new NotFoundException("Resource ID #0x" + id.ToString("x"));
        public class NotFoundException : Java.Lang.RuntimeException { public NotFoundException(string m) : base(m) { } }
    }
}
