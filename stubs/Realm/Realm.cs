// Stands in for Realm: an object store per file that keeps what was committed, saved as JSON with Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Realms
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute { }

    /// <summary>A stored object; its get-only lists are filled here, as the store owns them.</summary>
    public abstract class RealmObject
    {
        /// <summary>
        /// Properties stay plain here, so setting one outside a write does not throw, as it does on
        /// an object managed by Realm.
        /// </summary>
        protected RealmObject()
        {
            foreach (var property in GetType().GetProperties())
            {
                var type = property.PropertyType;
                if (property.CanWrite || !type.IsGenericType || type.GetGenericTypeDefinition() != typeof(IList<>)) continue;
                var field = GetType().GetField("<" + property.Name + ">k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
                field?.SetValue(this, Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments())));
            }
        }
    }

    public class RealmConfiguration
    {
        public RealmConfiguration(string optionalPath = null)
        {
            var name = optionalPath ?? "default.realm";
            DatabasePath = Path.IsPathRooted(name) ? name : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify), name);
        }
        public string DatabasePath { get; }
        /// <summary>
        /// Only kept here: changing it runs no migration, unlike Realm.
        /// </summary>
        public ulong SchemaVersion { get; set; }
    }

    public class Transaction : IDisposable
    {
        private readonly RealmStore _store;
        private bool _done;

        internal Transaction(RealmStore store)
        {
            _store = store;
            Monitor.Enter(store);
        }

        public void Commit()
        {
            _store.Save();
            _done = true;
        }

        /// <summary>Without a commit, what was changed is dropped by reading the file again.</summary>
        public void Dispose()
        {
            if (!_done) _store.Load();
            _done = true;
            Monitor.Exit(_store);
        }
    }

    public class Realm : IDisposable
    {
        private static readonly Dictionary<string, RealmStore> Stores = new Dictionary<string, RealmStore>();
        private readonly RealmStore _store;

        private Realm(RealmStore store) { _store = store; }

        public static Realm GetInstance(RealmConfiguration config)
        {
            lock (Stores)
            {
                if (!Stores.TryGetValue(config.DatabasePath, out var store))
                {
                    store = new RealmStore(config.DatabasePath);
                    store.Load();
                    Stores[config.DatabasePath] = store;
                }
                return new Realm(store);
            }
        }

        /// <summary>Drops every store from memory, as when the process ends; what was committed stays in the files.</summary>
        public static void CloseAllInstances()
        {
            lock (Stores) Stores.Clear();
        }

        /// <summary>
        /// Returns a copy of the objects taken at the time of the call, so later writes do not show
        /// in it; Realm's own results are live and follow later changes.
        /// </summary>
        public IQueryable<T> All<T>() where T : RealmObject
        {
            lock (_store) return _store.Objects<T>().ToList().AsQueryable();
        }

        public Transaction BeginWrite() => new Transaction(_store);

        public void Write(Action action)
        {
            using (var transaction = BeginWrite())
            {
                action();
                transaction.Commit();
            }
        }

        public Task WriteAsync(Action<Realm> action)
        {
            Write(() => action(this));
            return Task.CompletedTask;
        }

        /// <summary>
        /// The update argument is ignored, and only the very same instance counts as already
        /// stored; Realm with update set to true replaces the stored object that has the same
        /// primary key.
        /// </summary>
        public void Add(RealmObject obj, bool update = false)
        {
            RequireWrite();
            var list = _store.List(obj.GetType());
            if (!list.Contains(obj)) list.Add(obj);
        }

        public void Remove(RealmObject obj)
        {
            RequireWrite();
            _store.List(obj.GetType()).Remove(obj);
        }

        public void RemoveRange<T>(IQueryable<T> range) where T : RealmObject
        {
            foreach (var obj in range.ToList()) Remove(obj);
        }

        public void RemoveAll<T>() where T : RealmObject
        {
            RequireWrite();
            _store.List(typeof(T)).Clear();
        }

        private void RequireWrite()
        {
            if (!Monitor.IsEntered(_store)) throw new InvalidOperationException("Cannot modify managed objects outside of a write transaction.");
        }

        /// <summary>
        /// Does nothing in this stub; Realm's Dispose closes the instance.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>The objects of one file, by type; saved whole on each commit.</summary>
    internal class RealmStore
    {
        private readonly string _path;
        private Dictionary<Type, List<RealmObject>> _objects = new Dictionary<Type, List<RealmObject>>();

        public RealmStore(string path) { _path = path; }

        public List<RealmObject> List(Type type)
        {
            if (!_objects.TryGetValue(type, out var list)) _objects[type] = list = new List<RealmObject>();
            return list;
        }

        public IEnumerable<T> Objects<T>() => List(typeof(T)).Cast<T>();

        public void Save()
        {
            var json = new JObject();
            foreach (var pair in _objects) json[pair.Key.AssemblyQualifiedName] = JArray.FromObject(pair.Value);
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, json.ToString(Formatting.None));
        }

        public void Load()
        {
            var objects = new Dictionary<Type, List<RealmObject>>();
            if (File.Exists(_path))
            {
                foreach (var pair in JObject.Parse(File.ReadAllText(_path)))
                {
                    var type = Type.GetType(pair.Key);
                    if (type == null) continue;
                    objects[type] = pair.Value.Select(o => (RealmObject)o.ToObject(type)).ToList();
                }
            }
            _objects = objects;
        }
    }
}
