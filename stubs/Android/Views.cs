// Stands in for Android.Views (View, ViewGroup, LayoutInflater), Android.Views.Animations and Android.Views.InputMethods: views keep properties and raise events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views.Animations;
using AndroidStandIn;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum LayerType { Software = 1 }
    [Flags]
    public enum GravityFlags
    {
        Start = 0x800003
    }
    public class InflateException : Java.Lang.RuntimeException { public InflateException(string m, System.Exception inner = null) : base(m, inner) { } }
    public class WindowManagerBadTokenException : Java.Lang.RuntimeException { public WindowManagerBadTokenException(string m) : base(m) { } }
    public static class ViewRootImpl
    {
        public class CalledFromWrongThreadException : Java.Lang.RuntimeException { public CalledFromWrongThreadException(string m) : base(m) { } }
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        private ViewStates _visibility;
        private bool _inflated;
        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { if (attrs is XmlAttrs x) InitFromXml(x); }

        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public ViewStates Visibility { get => _visibility; set { UiCheck(); _visibility = value; } }
        public virtual bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public float Alpha { get; set; } = 1;
        public float Rotation { get; set; }
        public string ContentDescription { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public ViewGroup Parent { get; internal set; }
        public View RootView { get { var v = this; while (v.Parent != null) v = v.Parent; return v; } }
        public IDictionary<string, string> XmlAttributes { get; } = new Dictionary<string, string>();
        public Drawable Background { get; set; }
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        protected internal virtual void OnFinishInflate() { }
        public LayerType LayerType { get; private set; }
        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;

        public event EventHandler Click;
        public bool HasOnClickListeners => Click != null;
        public virtual bool PerformClick()
        {
            var handled = HasOnClickListeners;
            Click?.Invoke(this, EventArgs.Empty);
            return handled;
        }
        public bool RequestFocus()
        {
            // Always returns true and sets focus even on hidden or unfocusable views, while
            // Android's requestFocus returns false when the view cannot take focus.
            Context.P.Focus = this;
            return true;
        }
        public IBinder WindowToken => RootView is DecorView d && d.Attached ? d : null;
        public bool Post(Action action) => Context.P.Looper.Post(action, 0, this);
        public void StartAnimation(Android.Views.Animations.Animation animation) { animation.Begin(this); }

        public T FindViewById<T>(int id) where T : View => (T)FindView(id);
        public View FindViewById(int id) => FindView(id);
        internal virtual View FindView(int id) => Id == id ? this : null;

        internal void UiCheck()
        {
            if (RootView is DecorView d && d.Attached && !d.Context.P.Looper.IsCurrentThread)
                throw new ViewRootImpl.CalledFromWrongThreadException("Only the original thread that created a view hierarchy can touch its views.");
        }
        internal void InitFromXml(XmlAttrs a)
        {
            if (_inflated) return;
            _inflated = true;
            foreach (var kv in a.ByLocalName) XmlAttributes[kv.Key] = kv.Value;
            ApplyAttributes(a);
        }
        internal virtual void ApplyAttributes(XmlAttrs a)
        {
            var r = Context.Resources;
            if (a["id"] != null) Id = r.Ref(a["id"]);
            if (a["visibility"] is string v) _visibility = v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (a["tag"] is string tag) Tag = r.Text(tag);
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            UiCheck();
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.Parent = this;
            // An index past the end appends the child in this stub, while Android's ViewGroup
            // throws IndexOutOfBoundsException for an index greater than the child count.
            _children.Insert(index < 0 || index > _children.Count ? _children.Count : index, child);
        }
        public virtual void RemoveView(View view) { UiCheck(); if (_children.Remove(view)) view.Parent = null; }
        public virtual void RemoveAllViews() { UiCheck(); foreach (var c in _children) c.Parent = null; _children.Clear(); }
        internal override View FindView(int id)
        {
            if (Id == id) return this;
            foreach (var c in _children) { var r = c.FindView(id); if (r != null) return r; }
            return null;
        }
        internal virtual IEnumerable<View> ShownChildren => _children;
        internal virtual LayoutParams MakeLayoutParams(int w, int h) => new MarginLayoutParams(w, h);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public int MarginStart { get; set; }
            /// <summary>
            /// Drops the left and top values in this stub, while Android's MarginLayoutParams
            /// stores all four margins.
            /// </summary>
            public void SetMargins(int left, int top, int right, int bottom) { RightMargin = right; BottomMargin = bottom; }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        public LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var v = Inflater.Inflate(Context, resource, root, attachToRoot);
            return attachToRoot && root != null ? root : v;
        }
    }
}

namespace Android.Views.Animations
{
    public abstract class Animation : Java.Lang.Object
    {
        private Looper _looper;
        public long Duration { get; set; }
        public bool HasEnded { get; private set; }
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }
        internal void Begin(View v)
        {
            _looper = v.Context.P.Looper;
            _looper.Remove(this);
            HasEnded = false;
            _looper.Post(End, Duration, this);
        }
        private void End()
        {
            if (HasEnded) return;
            HasEnded = true;
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }
    }
    public class AlphaAnimation : Animation
    {
        /// <summary>
        /// Ignores both alpha values, and the animation only fires AnimationEnd after Duration,
        /// while Android's AlphaAnimation fades the view between the two values.
        /// </summary>
        public AlphaAnimation(float fromAlpha, float toAlpha) { }
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags { Implicit = 1 }
    public enum HideSoftInputFlags { None = 0 }
    public class InputMethodManager : Java.Lang.Object
    {
        private readonly Proc _p;
        internal InputMethodManager(Proc p) { _p = p; }
        public bool ShowSoftInput(View view, ShowFlags flags) { _p.Keyboard = view; return true; }
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { var was = _p.Keyboard != null; _p.Keyboard = null; return was; }
    }
}
