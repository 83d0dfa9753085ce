// Stands in for the AndroidX libraries the app uses: AppCompat, Core, Preference, LocalBroadcastManager, ViewPager, RecyclerView, DrawerLayout.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidStandIn;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
            if (toolbar != null) toolbar.Title = Title;
        }
        internal override void TitleChanged() { if (SupportActionBar != null) SupportActionBar.Title = Title; }
    }
    public class ActionBar : Java.Lang.Object
    {
        internal readonly AndroidX.AppCompat.Widget.Toolbar Toolbar;
        internal ActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { Toolbar = toolbar; }
        public string Title { get => Toolbar.Title; set => Toolbar.Title = value; }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => Toolbar.ShowsUp = showHomeAsUp;
    }
    public class AlertDialog : Android.App.AlertDialog
    {
        public AlertDialog(Context context) : base(context) { }
        public class Builder : AlertBuilder<Builder, AlertDialog> { public Builder(Context context) : base(() => new AlertDialog(context)) { } }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        internal bool ShowsUp;
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Title { get; set; }
        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        public class NavigationClickEventArgs : EventArgs { }
        internal void PerformNavigationClick()
        {
            if (NavigationClick != null) NavigationClick(this, new NavigationClickEventArgs());
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.P.RequestPermissions(activity, permissions, requestCode);
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
    }
}

namespace AndroidX.Preference
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
    }
}

namespace AndroidX.LocalBroadcastManager.Content
{
    public class LocalBroadcastManager : Java.Lang.Object
    {
        private readonly Proc _p;
        private readonly List<(BroadcastReceiver r, IntentFilter f)> _receivers = new List<(BroadcastReceiver, IntentFilter)>();
        private LocalBroadcastManager(Proc p) { _p = p; }
        public static LocalBroadcastManager GetInstance(Context context) => context.P.Broadcasts ??= new LocalBroadcastManager(context.P);
        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { lock (_receivers) _receivers.Add((receiver, filter)); }
        public void UnregisterReceiver(BroadcastReceiver receiver) { lock (_receivers) _receivers.RemoveAll(x => x.r == receiver); }
        public bool SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> targets;
            // Only the action is matched here, whereas AndroidX LocalBroadcastManager also matches
            // the filter's data, type, scheme and categories.
            lock (_receivers) targets = _receivers.Where(x => x.f.HasAction(intent.Action)).Select(x => x.r).ToList();
            foreach (var r in targets) _p.Post(() => { lock (_receivers) if (!_receivers.Any(x => x.r == r)) return; r.OnReceive(_p.App, intent); });
            return targets.Count > 0;
        }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        private readonly HashSet<View> _open = new HashSet<View>();
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        private static int Side(string g) => g == null ? 0 : g.Contains("start") || g.Contains("left") ? 3 : g.Contains("end") || g.Contains("right") ? 5 : 0;
        private static int Side(View v) => Side(v.XmlAttributes.TryGetValue("layout_gravity", out var g) ? g : null);
        private IEnumerable<View> Drawers => Enumerable.Range(0, ChildCount).Select(GetChildAt).Where(c => Side(c) != 0);
        private View DrawerFor(int gravity) => Drawers.FirstOrDefault(d => Side(d) == (gravity & 7)) ?? Drawers.FirstOrDefault();
        /// <summary>
        /// When no drawer has the requested side, this stub opens the first drawer, or does nothing
        /// if there is none, unlike AndroidX, which throws.
        /// </summary>
        public void OpenDrawer(int gravity) => OpenDrawer(DrawerFor(gravity));
        /// <summary>
        /// Opening and closing take effect at once here, with no animation or drawer listeners as
        /// in AndroidX.
        /// </summary>
        public void OpenDrawer(View drawerView) { if (drawerView != null) _open.Add(drawerView); }
        public void CloseDrawer(View drawerView) => _open.Remove(drawerView);
        public void CloseDrawers() { foreach (var d in _open.ToList()) CloseDrawer(d); }
        internal override IEnumerable<View> ShownChildren => Enumerable.Range(0, ChildCount).Select(GetChildAt).Where(c => Side(c) == 0 || _open.Contains(c));
        internal override ViewGroup.LayoutParams MakeLayoutParams(int w, int h) => new LayoutParams(w, h);
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1, PositionNone = -2;
        internal ViewPager Owner;
        public abstract int Count { get; }
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new Java.Lang.RuntimeException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new Java.Lang.RuntimeException("Required method destroyItem was not overridden");
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public void NotifyDataSetChanged() => Owner?.DataSetChanged();
    }

    public class ViewPager : ViewGroup
    {
        public const int ScrollStateIdle = 0, ScrollStateDragging = 1, ScrollStateSettling = 2;
        private readonly SortedDictionary<int, Java.Lang.Object> _pages = new SortedDictionary<int, Java.Lang.Object>();
        private readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        private PagerAdapter _adapter;
        private IPageTransformer _transformer;
        private int _current, _limit = 1;
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
        public interface IPageTransformer { void TransformPage(View page, float position); }
        public class PageSelectedEventArgs : EventArgs { public PageSelectedEventArgs(int position) { Position = position; } public int Position { get; } }
        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);
        /// <summary>
        /// The drawing-order flag is ignored in this stub, unlike AndroidX, which uses it to order
        /// page drawing.
        /// </summary>
        public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer) { _transformer = transformer; Transform(); }
        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null) { foreach (var kv in _pages.ToList()) _adapter.DestroyItem(this, kv.Key, kv.Value); _pages.Clear(); _adapter.Owner = null; }
                _adapter = value;
                _current = 0;
                if (value != null) { value.Owner = this; Populate(); }
            }
        }
        public int CurrentItem { get => _current; set => SetCurrentItem(value, true); }
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count == 0) return;
            item = Math.Clamp(item, 0, _adapter.Count - 1);
            var changed = item != _current;
            if (changed && smoothScroll) State(ScrollStateSettling);
            Move(item, changed);
            if (changed && smoothScroll) State(ScrollStateIdle);
        }
        internal void Swipe(int delta)
        {
            if (_adapter == null || _adapter.Count == 0) return;
            State(ScrollStateDragging);
            State(ScrollStateSettling);
            var item = Math.Clamp(_current + delta, 0, _adapter.Count - 1);
            Move(item, item != _current);
            State(ScrollStateIdle);
        }
        private void Move(int item, bool changed)
        {
            _current = item;
            Populate();
            if (changed)
            {
                foreach (var l in _listeners.ToList()) l.OnPageSelected(item);
                PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            }
            // Scroll callbacks come only once a page has settled, always with zero offsets,
            // whereas AndroidX reports fractional offsets throughout a swipe.
            foreach (var l in _listeners.ToList()) l.OnPageScrolled(item, 0, 0);
        }
        private void State(int s)
        {
            foreach (var l in _listeners.ToList()) l.OnPageScrollStateChanged(s);
        }
        internal void DataSetChanged()
        {
            foreach (var kv in _pages.ToList())
                if (kv.Key >= _adapter.Count || _adapter.GetItemPosition(kv.Value) == PagerAdapter.PositionNone)
                {
                    _adapter.DestroyItem(this, kv.Key, kv.Value);
                    _pages.Remove(kv.Key);
                }
            _current = Math.Max(0, Math.Min(_current, _adapter.Count - 1));
            Populate();
        }
        private void Populate()
        {
            var n = _adapter.Count;
            _adapter.StartUpdate(this);
            foreach (var kv in _pages.ToList())
                if (kv.Key < _current - _limit || kv.Key > _current + _limit || kv.Key >= n) { _adapter.DestroyItem(this, kv.Key, kv.Value); _pages.Remove(kv.Key); }
            for (var i = Math.Max(0, _current - _limit); i <= Math.Min(n - 1, _current + _limit); i++)
                if (!_pages.ContainsKey(i)) _pages[i] = _adapter.InstantiateItem(this, i);
            if (_pages.TryGetValue(_current, out var cur)) _adapter.SetPrimaryItem(this, _current, cur);
            _adapter.FinishUpdate(this);
            Transform();
        }
        private View PageView(Java.Lang.Object o) => Enumerable.Range(0, ChildCount).Select(GetChildAt).FirstOrDefault(c => _adapter.IsViewFromObject(c, o));
        private void Transform()
        {
            if (_transformer == null || _adapter == null) return;
            // Pages are transformed only at rest, with whole-number positions, so the transformer
            // never sees the fractional positions AndroidX passes while swiping.
            foreach (var kv in _pages.ToList()) if (PageView(kv.Value) is View v) _transformer.TransformPage(v, kv.Key - _current);
        }
        internal override IEnumerable<View> ShownChildren =>
            _adapter != null && _pages.TryGetValue(_current, out var o) && PageView(o) is View v ? new[] { v } : Enumerable.Empty<View>();
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        private Adapter _adapter;
        private List<ViewHolder> _holders = new List<ViewHolder>();
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void SetAdapter(Adapter adapter)
        {
            _adapter = adapter;
            RemoveAllViews();
            _holders.Clear();
            if (adapter != null) Refresh();
        }
        /// <summary>
        /// The layout manager is ignored in this stub, whereas AndroidX RecyclerView shows nothing
        /// without one.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout) { }
        internal void Refresh()
        {
            var next = new List<ViewHolder>();
            RemoveAllViews();
            // Every item is created and bound at once, unlike AndroidX, which binds only the items
            // in view and recycles their holders.
            for (var i = 0; i < _adapter.ItemCount; i++)
            {
                var type = _adapter.GetItemViewType(i);
                var h = i < _holders.Count && _holders[i].ItemViewType == type ? _holders[i] : _adapter.OnCreateViewHolder(this, type);
                h.ItemViewType = type;
                _adapter.OnBindViewHolder(h, i);
                next.Add(h);
                AddView(h.ItemView);
            }
            _holders = next;
        }
        internal override ViewGroup.LayoutParams MakeLayoutParams(int w, int h) => new LayoutParams(w, h);
        public new class LayoutParams : MarginLayoutParams { public LayoutParams(int width, int height) : base(width, height) { } }

        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
        }
        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null"); }
            public View ItemView { get; }
            public int ItemViewType { get; internal set; }
        }
        public abstract class LayoutManager : Java.Lang.Object { }
    }
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        /// <summary>
        /// Orientation and reverse layout are ignored in this stub.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { }
    }
}
