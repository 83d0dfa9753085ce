// Stands in for Android.Widget, Android.Webkit, Android.Text and Android.Graphics: widgets keep their state and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using AndroidStandIn;

namespace Android.Widget
{
    public class TextView : View
    {
        private string _text = "";
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Text
        {
            get => _text;
            set
            {
                value ??= "";
                // Setting text equal to the current text raises no events here, while Android's
                // setText notifies its text watchers even when the text is unchanged.
                if (value == _text) return;
                UiCheck();
                var old = _text;
                _text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, old.Length, value.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(value)));
            }
        }
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public string Hint { get; set; }
        public string Error { get; set; }
        public InputTypes InputType { get; set; }
        public int[] CompoundDrawableIds { get; private set; } = new int[4];
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) => CompoundDrawableIds = new[] { left, top, right, bottom };
        internal override void ApplyAttributes(XmlAttrs a)
        {
            base.ApplyAttributes(a);
            var r = Context.Resources;
            if (a["text"] != null) _text = r.Text(a["text"]);
            if (a["hint"] != null) Hint = r.Text(a["hint"]);
            if (a["inputType"] is string it)
                foreach (var p in it.Split('|'))
                    InputType |= p switch
                    {
                        "text" => InputTypes.ClassText, "number" => InputTypes.ClassNumber, "phone" => InputTypes.ClassPhone,
                        "textPassword" => InputTypes.ClassText | InputTypes.TextVariationPassword,
                        "textEmailAddress" => InputTypes.ClassText | InputTypes.TextVariationEmailAddress,
                        "numberPassword" => InputTypes.ClassNumber | InputTypes.NumberVariationPassword, _ => 0
                    };
        }
        internal bool IsPassword => (InputType & (InputTypes.TextVariationPassword | InputTypes.NumberVariationPassword)) != 0;
    }
    public class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public class CompoundButton : Button
    {
        private bool _checked;
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Checked
        {
            get => _checked;
            set { if (_checked == value) return; UiCheck(); _checked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
        }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; } public bool IsChecked { get; } }
        public virtual void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }
    }
    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context, null) { }
    }
    public class Switch : CompoundButton
    {
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Drawable Drawable { get; private set; }
        public void SetImageDrawable(Drawable drawable) { UiCheck(); Drawable = drawable; }
        public void SetImageResource(int resId) => SetImageDrawable(resId == 0 ? null : new Drawable { ResId = resId });
        public void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm == null ? null : new BitmapDrawable(bm));
        internal override void ApplyAttributes(XmlAttrs a)
        {
            base.ApplyAttributes(a);
            var src = a["src"];
            if (src != null && src.StartsWith("@drawable/")) Drawable = new Drawable { ResId = Context.Resources.Ref(src) };
        }
    }

    public class ProgressBar : View
    {
        private int _progress, _max = 100;
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Indeterminate { get; set; }
        public int Max { get => _max; set { _max = Math.Max(0, value); if (_progress > _max) Progress = _max; } }
        public int Progress
        {
            get => _progress;
            set { var v = Math.Clamp(value, 0, _max); if (v == _progress) return; _progress = v; OnProgress(v); }
        }
        internal virtual void OnProgress(int progress) { }
        internal override void ApplyAttributes(XmlAttrs a)
        {
            base.ApplyAttributes(a);
            if (a["max"] != null) _max = int.Parse(a["max"]);
            Indeterminate = (a["style"] ?? "").IndexOf("Horizontal", StringComparison.Ordinal) < 0 && a["max"] == null;
        }
    }
    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context, null) { }
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        internal override void OnProgress(int p) => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, p, false));
        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override ViewGroup.LayoutParams MakeLayoutParams(int w, int h) => new LayoutParams(w, h);
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override ViewGroup.LayoutParams MakeLayoutParams(int w, int h) => new LayoutParams(w, h);
        public new class LayoutParams : MarginLayoutParams { public LayoutParams(int width, int height) : base(width, height) { } }
    }
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override ViewGroup.LayoutParams MakeLayoutParams(int w, int h) => new LayoutParams(w, h);
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }
    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public interface IListAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }
    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class AdapterView : ViewGroup
    {
        private IListAdapter _adapter;
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual IListAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                Refresh();
            }
        }
        public int Count => _adapter?.Count ?? 0;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public bool PerformItemClick(View view, int position, long id)
        {
            var handled = ItemClick != null;
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return handled;
        }
        internal void Refresh()
        {
            var old = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
            RemoveAllViews();
            for (var i = 0; i < Count; i++) AddView(_adapter.GetView(i, i < old.Count ? old[i] : null, this));
        }
    }
    public class ListView : AdapterView
    {
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Has an empty body in this stub, while Android's ListView selects the row and scrolls it
        /// into view.
        /// </summary>
        public void SetSelection(int position) { }
    }

}

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute { }
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public int TextZoom { get; set; } = 100;
    }
    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
    }
    public class WebChromeClient : Java.Lang.Object { }

    public class WebView : View
    {
        private readonly Dictionary<string, Java.Lang.Object> _js = new Dictionary<string, Java.Lang.Object>();
        private WebViewClient _client;
        public WebView(Context context) : base(context) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public string Html { get; private set; }
        public bool IsDestroyed { get; private set; }
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => _js[interfaceName] = obj;
        internal string InterfaceName => _js.Keys.FirstOrDefault();
        public void SetWebViewClient(WebViewClient client) => _client = client;
        /// <summary>
        /// Ignores the client in this stub, while Android's WebView routes page events such as
        /// progress, titles and JavaScript dialogs to it.
        /// </summary>
        public void SetWebChromeClient(WebChromeClient client) { }
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Html = data;
            Url = baseUrl ?? "about:blank";
            Loaded(Url);
        }
        private void Loaded(string url)
        {
            var c = _client;
            if (c != null) Post(() => { c.OnPageStarted(this, url, null); c.OnPageFinished(this, url); });
        }
        /// <summary>
        /// These four methods have empty bodies in this stub, while Android's WebView stops the
        /// load and clears its cache, history, form data and SSL choices.
        /// </summary>
        public void StopLoading() { }
        public void ClearCache(bool includeDiskFiles) { }
        public void ClearHistory() { }
        public void ClearFormData() { }
        public void ClearSslPreferences() { }
        public void Destroy() { IsDestroyed = true; _js.Clear(); }
        public object CallJavascriptInterface(string interfaceName, string method, params object[] args)
        {
            if (!Settings.JavaScriptEnabled || IsDestroyed) throw new InvalidOperationException("JavaScript is not enabled on this WebView");
            var obj = _js[interfaceName];
            var m = obj.GetType().GetMethods().First(x => x.Name == method && x.GetCustomAttribute<JavascriptInterfaceAttribute>() != null && x.GetParameters().Length == args.Length);
            object result = null;
            System.Exception err = null;
            var t = new Thread(() => { try { result = m.Invoke(obj, args); } catch (TargetInvocationException e) { err = e.InnerException; } }) { Name = "JavaBridge" };
            t.Start();
            t.Join();
            if (err != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(err).Throw();
            return result;
        }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1, ClassNumber = 2, ClassPhone = 3, TextVariationEmailAddress = 0x20,
        TextVariationPassword = 0x80, NumberVariationPassword = 0x10
    }
    public interface IEditable { }
    internal sealed class Editable : IEditable
    {
        private readonly string _s;
        public Editable(string s) { _s = s; }
        public override string ToString() => _s;
    }
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public byte A, R, G, B;
        public Color(int r, int g, int b, int a = 255) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
        public Color(int argb) : this((argb >> 16) & 255, (argb >> 8) & 255, argb & 255, (argb >> 24) & 255) { }
        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;
        public static readonly Color Transparent = new Color(0, 0, 0, 0);
        /// <summary>
        /// Accepts only #RRGGBB and #AARRGGBB in this stub, while Android's parseColor also accepts
        /// color names such as "red" or "gray" and throws only for unknown strings.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            var s = colorString?.TrimStart('#') ?? "";
            if (colorString?.StartsWith("#") == true && (s.Length == 6 || s.Length == 8) && uint.TryParse(s, System.Globalization.NumberStyles.HexNumber, null, out var v))
                return new Color((int)(s.Length == 6 ? v | 0xFF000000 : v));
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }
        public override string ToString() => "#" + ((uint)ToArgb()).ToString("X8");
    }
    public class Paint : Java.Lang.Object { }
    public class Bitmap : Java.Lang.Object
    {
        internal readonly byte[] Data;
        internal Bitmap(byte[] data)
        {
            Data = data;
            // Width and Height are read only from a PNG header here and stay 0 for JPEG, GIF, WebP
            // or BMP data, while Android reports the decoded size of every format.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P')
            {
                Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
        }
        public int Width { get; }
        public int Height { get; }
        /// <summary>
        /// Returns the length of the encoded input in this stub, while Android's getByteCount gives
        /// the size of the decoded pixel buffer.
        /// </summary>
        public int ByteCount => Data.Length;
    }
    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            if (data == null || length < 4) return null;
            var b = new byte[length];
            Array.Copy(data, offset, b, 0, length);
            bool Starts(string s) => s.Select((c, i) => (byte)c == b[i]).All(x => x);
            // Checks only the leading signature bytes, so data that is corrupt after a valid
            // header still yields a Bitmap here, while Android's decodeByteArray returns null when
            // the image cannot be decoded.
            return b[0] == 0x89 && Starts("\x89PNG") || b[0] == 0xFF && b[1] == 0xD8 || Starts("GIF8") || Starts("RIFF") || Starts("BM") ? new Bitmap(b) : null;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public int ResId { get; internal set; }
    }
    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }
    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
    }
}
