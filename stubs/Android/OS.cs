// Stands in for Android.OS (Bundle, Handler, Looper, Build) and the Android namespace's Resource/Manifest constants.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AndroidStandIn;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessBackgroundLocation = "android.permission.ACCESS_BACKGROUND_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 0x01020002, Home = 0x0102002c;
        }
    }
}

namespace Android.OS
{
    public interface IBinder { }
    public enum BuildVersionCodes { P = 28, Q = 29, R = 30 }
    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// This always reports API level 29 whatever the host is, while Android reports the
            /// device's own level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _m = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle b) { if (b != null) PutAll(b); }
        internal void Put(string k, object v) => _m[k] = v;
        private T Get<T>(string k, T def) => _m.TryGetValue(k, out var v) && v is T t ? t : def;
        public object Get(string key) => _m.TryGetValue(key, out var v) ? v : null;
        public void PutAll(Bundle b) { foreach (var kv in b._m) _m[kv.Key] = kv.Value; }
        public string GetString(string k) => Get<string>(k, null);
    }

    public sealed class Looper : Java.Lang.Object
    {
        [ThreadStatic] private static Looper _mine;
        private readonly object _lock = new object();
        private readonly List<(long due, long seq, Action a, object owner)> _q = new List<(long, long, Action, object)>();
        private long _seq;
        private bool _quit;
        /// <summary>
        /// An exception thrown by a posted action goes to this callback and the loop keeps running,
        /// while an uncaught exception on Android's main looper ends the app process.
        /// </summary>
        internal Action<System.Exception> Crashed;
        internal Looper(string name)
        {
            Thread = new Thread(Loop) { IsBackground = true, Name = name };
            Thread.Start();
        }
        public Thread Thread { get; }
        public bool IsCurrentThread => Thread.CurrentThread == Thread;
        public static Looper MainLooper => Device.Current?.P?.Looper;
        public static Looper MyLooper() => _mine;

        internal bool Post(Action a, long delayMs, object owner)
        {
            lock (_lock)
            {
                if (_quit) return false;
                var item = (Environment.TickCount64 + Math.Max(0, delayMs), _seq++, a, owner);
                var i = _q.FindIndex(x => x.due > item.Item1);
                _q.Insert(i < 0 ? _q.Count : i, item);
                Monitor.PulseAll(_lock);
                return true;
            }
        }
        internal void Remove(object owner)
        {
            lock (_lock) _q.RemoveAll(x => x.owner == owner);
        }
        internal void Quit() { lock (_lock) { _quit = true; _q.Clear(); Monitor.PulseAll(_lock); } }
        internal void Run(Action a, int timeoutMs = 30000)
        {
            if (IsCurrentThread) { a(); return; }
            System.Exception err = null;
            using var done = new ManualResetEventSlim();
            if (!Post(() => { try { a(); } catch (System.Exception e) { err = e; } finally { done.Set(); } }, 0, null))
                throw new InvalidOperationException("The device is not running");
            if (!done.Wait(timeoutMs)) throw new TimeoutException("The UI thread is busy");
            if (err != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(err).Throw();
        }
        private void Loop()
        {
            _mine = this;
            SynchronizationContext.SetSynchronizationContext(new LooperContext(this));
            while (true)
            {
                Action a;
                lock (_lock)
                {
                    while (true)
                    {
                        if (_quit) return;
                        if (_q.Count > 0)
                        {
                            var wait = _q[0].due - Environment.TickCount64;
                            if (wait <= 0) { a = _q[0].a; _q.RemoveAt(0); break; }
                            Monitor.Wait(_lock, (int)Math.Min(wait, int.MaxValue));
                        }
                        else Monitor.Wait(_lock);
                    }
                }
                try { a(); }
                catch (System.Exception e) { Crashed?.Invoke(e); }
            }
        }
        private sealed class LooperContext : SynchronizationContext
        {
            private readonly Looper _l;
            public LooperContext(Looper l) { _l = l; }
            public override void Post(SendOrPostCallback d, object state) => _l.Post(() => d(state), 0, null);
            public override void Send(SendOrPostCallback d, object state) => _l.Run(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        public Handler() : this(Looper.MyLooper() ?? throw new Java.Lang.RuntimeException("Can't create handler inside thread that has not called Looper.prepare()")) { }
        public Handler(Looper looper) { Looper = looper; }
        public Looper Looper { get; }
        public bool Post(Action a) => Looper.Post(a, 0, this);
        public bool PostDelayed(Action a, long delayMillis) => Looper.Post(a, delayMillis, this);
        /// <summary>
        /// The token is ignored and every pending callback of this handler is removed, while
        /// Android removes only the messages whose object equals a token that is not null.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => Looper.Remove(this);
    }
}
