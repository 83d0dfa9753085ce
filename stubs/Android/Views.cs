// Stands in for Android.Views (View, ViewGroup, LayoutInflater, menus, window), Android.Views.Animations and Android.Views.InputMethods: views keep properties and raise events; nothing is drawn.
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
    public enum LayerType { None = 0, Software = 1, Hardware = 2 }
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80,
        Start = 0x800003, End = 0x800005
    }
    [Flags] public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }
    [Flags] public enum WindowManagerFlags { KeepScreenOn = 0x80, Fullscreen = 0x400, Secure = 0x2000, TranslucentStatus = 0x4000000, DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }
    [Flags] public enum SoftInput { StateUnspecified = 0, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 0x10, AdjustPan = 0x20, AdjustNothing = 0x30 }
    public enum WindowFeatures { NoTitle = 1, ActionBar = 8 }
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
        private IOnClickListener _onClick;
        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { if (attrs is XmlAttrs x) InitFromXml(x); }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }

        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public ViewStates Visibility { get => _visibility; set { UiCheck(); _visibility = value; } }
        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool Selected { get; set; }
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
        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : new Drawable { ResId = resid };
        public void SetBackgroundDrawable(Drawable d) => Background = d;
        public void SetPadding(int left, int top, int right, int bottom) { }
        public int Width => 0;
        public int Height => 0;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        protected void SetMeasuredDimension(int w, int h) { MeasuredWidth = w; MeasuredHeight = h; }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(0, 0);
        protected virtual void OnDraw(Canvas canvas) { }
        protected internal virtual void OnFinishInflate() { }
        public void Invalidate() { }
        public void RequestLayout() { }
        public LayerType LayerType { get; private set; }
        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;

        public event EventHandler Click;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public interface IOnClickListener { void OnClick(View v); }
        public void SetOnClickListener(IOnClickListener l) => _onClick = l;
        public bool HasOnClickListeners => Click != null || _onClick != null;
        public virtual bool PerformClick()
        {
            var handled = HasOnClickListeners;
            _onClick?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return handled;
        }
        public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }
        public bool IsFocused => Context?.P?.Focus == this;
        public bool RequestFocus()
        {
            var p = Context.P;
            if (p.Focus == this) return true;
            var old = p.Focus;
            p.Focus = this;
            old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }
        public void ClearFocus() { if (IsFocused) { Context.P.Focus = null; FocusChange?.Invoke(this, new FocusChangeEventArgs(false)); } }
        public IBinder WindowToken => RootView is DecorView d && d.Attached ? d : null;
        public bool IsShown
        {
            get
            {
                for (View v = this; ; v = v.Parent)
                {
                    if (v.Visibility != ViewStates.Visible) return false;
                    if (v.Parent == null) return v is DecorView d && d.Attached;
                }
            }
        }
        public bool Post(Action action) => Context.P.Looper.Post(action, 0, this);
        public bool PostDelayed(Action action, long delayMillis) => Context.P.Looper.Post(action, delayMillis, this);
        public bool RemoveCallbacks(Action action) { Context.P.Looper.Remove(this, action); return true; }
        public Android.Views.Animations.Animation Animation { get; private set; }
        public void StartAnimation(Android.Views.Animations.Animation animation) { Animation = animation; animation.Begin(this); }
        public void ClearAnimation() { Animation?.Cancel(); Animation = null; }

        public T FindViewById<T>(int id) where T : View => (T)FindView(id);
        public View FindViewById(int id) => FindView(id);
        internal virtual View FindView(int id) => Id == id ? this : null;
        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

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
            if (a["enabled"] == "false") Enabled = false;
            if (a["clickable"] == "true") Clickable = true;
            if (a["alpha"] is string al) Alpha = float.Parse(al, System.Globalization.CultureInfo.InvariantCulture);
            if (a["contentDescription"] is string cd) ContentDescription = r.Text(cd);
            if (a["tag"] is string tag) Tag = r.Text(tag);
            if (a["background"] is string bg)
            {
                if (bg.StartsWith("#")) SetBackgroundColor(Color.ParseColor(bg));
                else if (bg.StartsWith("@drawable/")) SetBackgroundResource(r.Ref(bg));
            }
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public int IndexOfChild(View child) => _children.IndexOf(child);
        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            UiCheck();
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.Parent = this;
            _children.Insert(index < 0 || index > _children.Count ? _children.Count : index, child);
        }
        public void AddView(View child, LayoutParams lp) { child.LayoutParameters = lp; AddView(child); }
        public virtual void RemoveView(View view) { UiCheck(); if (_children.Remove(view)) view.Parent = null; }
        public void RemoveViewAt(int index) => RemoveView(_children[index]);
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
            public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public int MarginStart { get; set; }
            public int MarginEnd { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        public static event Action<View> Inflated;
        public static readonly List<Func<string, Type>> ViewTypeResolvers = new List<Func<string, Type>>();
        public LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var v = Inflater.Inflate(Context, resource, root, attachToRoot);
            Inflated?.Invoke(v);
            return attachToRoot && root != null ? root : v;
        }
    }

    public interface IMenu
    {
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        void RemoveItem(int id);
        void Clear();
    }
    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        void SetShowAsAction(ShowAsAction actionEnum);
    }

    public class Window : Java.Lang.Object
    {
        internal Window(View decor) { DecorView = decor; }
        public View DecorView { get; }
        public WindowManagerFlags Flags { get; private set; }
        public SoftInput SoftInputMode { get; private set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        public void SetBackgroundDrawable(Drawable drawable) => DecorView.Background = drawable;
        public void SetBackgroundDrawableResource(int resId) => DecorView.SetBackgroundResource(resId);
        public bool RequestFeature(WindowFeatures featureId) => true;
    }
}

namespace Android.Views.Animations
{
    public abstract class Animation : Java.Lang.Object
    {
        public const int Infinite = -1;
        private Looper _looper;
        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public bool FillAfter { get; set; }
        public int RepeatCount { get; set; }
        public bool HasStarted { get; private set; }
        public bool HasEnded { get; private set; }
        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;
        public class AnimationStartEventArgs : EventArgs { public AnimationStartEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }
        public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }
        public class AnimationRepeatEventArgs : EventArgs { public AnimationRepeatEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }
        internal void Begin(View v)
        {
            _looper = v.Context.P.Looper;
            _looper.Remove(this, null);
            HasStarted = true;
            HasEnded = false;
            _looper.Post(() => { AnimationStart?.Invoke(this, new AnimationStartEventArgs(this)); }, StartOffset, this);
            if (RepeatCount != Infinite) _looper.Post(End, StartOffset + Duration * (RepeatCount + 1), this);
        }
        public void Cancel() { if (HasStarted && !HasEnded) { _looper.Remove(this, null); End(); } }
        private void End()
        {
            if (HasEnded) return;
            HasEnded = true;
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }
    }
    public class AlphaAnimation : Animation
    {
        public AlphaAnimation(float fromAlpha, float toAlpha) { FromAlpha = fromAlpha; ToAlpha = toAlpha; }
        public float FromAlpha { get; }
        public float ToAlpha { get; }
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags { Implicit = 1, Forced = 2 }
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    public class InputMethodManager : Java.Lang.Object
    {
        private readonly Proc _p;
        internal InputMethodManager(Proc p) { _p = p; }
        public bool IsAcceptingText => _p.Keyboard != null;
        public bool ShowSoftInput(View view, ShowFlags flags) { _p.Keyboard = view; return true; }
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { var was = _p.Keyboard != null; _p.Keyboard = null; return was; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => _p.Keyboard = _p.Keyboard == null ? _p.Focus ?? _p.Top?.Decor : null;
    }
}
