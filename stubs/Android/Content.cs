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
    public enum FileCreationMode { Private = 0 }
    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        ClearTop = 0x4000000, NewTask = 0x10000000, SingleTop = 0x20000000
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater", LocationService = "location", ConnectivityService = "connectivity",
            TelephonyService = "phone", InputMethodService = "input_method";
        internal Proc P;
        protected Context() { P = Proc.Current; }
        public virtual Context ApplicationContext => P.App;
        public virtual string PackageName => P.Res.Package;
        public virtual Resources Resources => P.Res;
        public virtual ContentResolver ContentResolver => P.Resolver;
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => P.Dir("app_" + name);
        public virtual Java.Lang.Object GetSystemService(string name) => P.SystemService(this, name);
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => P.Prefs(name);
        public virtual void StartActivity(Intent intent) => P.StartActivity(this, intent);
        public virtual ComponentName StartService(Intent service) => P.StartService(service);
        public virtual Permission CheckSelfPermission(string permission) => P.Dev.IsGranted(permission) ? Permission.Granted : Permission.Denied;
    }

    public class ContextWrapper : Context
    {
        protected ContextWrapper() { }
        /// <summary>
        /// Unlike Android's ContextWrapper, which forwards its calls to the base context, this stub
        /// only copies the base context's process, so overrides on the base context are never
        /// reached through the wrapper.
        /// </summary>
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; P = baseContext?.P ?? P; }
        public Context BaseContext { get; }
    }

    public class ComponentName : Java.Lang.Object
    {
        /// <summary>
        /// Both arguments are ignored and nothing is stored, whereas Android's ComponentName
        /// records the package and class name.
        /// </summary>
        public ComponentName(Context context, Type type) { }
    }
    public class ContentResolver : Java.Lang.Object { internal ContentResolver() { } }
    public class ActivityNotFoundException : Java.Lang.RuntimeException { public ActivityNotFoundException(string m) : base(m) { } }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN", ActionView = "android.intent.action.VIEW",
            ActionSend = "android.intent.action.SEND", ActionChooser = "android.intent.action.CHOOSER", ActionDial = "android.intent.action.DIAL",
            CategoryLauncher = "android.intent.category.LAUNCHER", CategoryBrowsable = "android.intent.category.BROWSABLE",
            ExtraText = "android.intent.extra.TEXT",
            ExtraSubject = "android.intent.extra.SUBJECT", ExtraIntent = "android.intent.extra.INTENT", ExtraTitle = "android.intent.extra.TITLE";
        private Bundle _extras;
        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, System.Type type) { ComponentType = type; }
        public Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Type = o.Type; ComponentType = o.ComponentType; Flags = o.Flags;
            if (o._extras != null) _extras = new Bundle(o._extras);
        }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public System.Type ComponentType { get; set; }
        public ActivityFlags Flags { get; set; }
        public Intent SetAction(string a) { Action = a; return this; }
        public Intent SetDataAndType(Android.Net.Uri u, string t) { Data = u; Type = t; return this; }
        public Intent SetFlags(ActivityFlags f) { Flags = f; return this; }
        public Intent AddFlags(ActivityFlags f) { Flags |= f; return this; }
        /// <summary>
        /// The category is dropped and the intent is returned unchanged, unlike Android, which adds
        /// it to the intent's category set.
        /// </summary>
        public Intent AddCategory(string c) => this;
        private Intent Put(string k, object v) { (_extras ??= new Bundle()).Put(k, v); return this; }
        public Intent PutExtra(string name, string v) => Put(name, v);
        public Intent PutExtra(string name, Intent v) => Put(name, v);
        public string GetStringExtra(string name) => _extras?.GetString(name);
        public object GetParcelableExtra(string name) => _extras?.Get(name);
        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        /// <summary>
        /// Unlike Android's "Intent { act=… dat=… }" form, this gives the component's type name or
        /// the readable summary from Describe.
        /// </summary>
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
        public IntentFilter(string action) { _actions.Add(action); }
        public bool HasAction(string action) => _actions.Contains(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface IDialogInterface { }
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        long GetLong(string key, long defValue);
        ISharedPreferencesEditor Edit();
    }
    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutLong(string key, long value);
        void Apply();
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }
    public enum ScreenOrientation { Portrait = 1 }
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

        /// <summary>
        /// Unlike Android, defPackage is ignored and any "package:" prefix is stripped, so a name
        /// resolves the same whatever package it names.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var i = name.IndexOf(':');
            if (i >= 0) name = name.Substring(i + 1);
            i = name.IndexOf('/');
            if (i >= 0) { defType = name.Substring(0, i); name = name.Substring(i + 1); }
            return _byName.TryGetValue((defType, name), out var id) ? id : 0;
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
