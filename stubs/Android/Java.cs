// Stands in for Xamarin's Java.Lang, Java.IO, Java.Net, Java.Util, Java.Interop and Android.Runtime: plain .NET objects, files and HTTP.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object() { }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }
    public class Exception : System.Exception
    {
        public Exception(string message, System.Exception inner = null) : base(message, inner) { }
    }
    public class RuntimeException : Exception { public RuntimeException(string m = null, System.Exception inner = null) : base(m, inner) { } }
    public class SecurityException : RuntimeException { public SecurityException(string m) : base(m) { } }
    public class IllegalStateException : RuntimeException { public IllegalStateException(string m) : base(m) { } }
    public class IllegalArgumentException : RuntimeException { public IllegalArgumentException(string m) : base(m) { } }
    public class NullPointerException : RuntimeException { public NullPointerException(string m) : base(m) { } }
    public sealed class String : Object
    {
        /// <summary>
        /// Numbers are formatted with .NET invariant formatting, so a double 1.0 gives "1" here,
        /// while Java's String.valueOf gives "1.0".
        /// </summary>
        public static string ValueOf(object o) => o switch
        {
            null => "null", bool b => b ? "true" : "false",
            IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture), _ => o.ToString()
        };
    }
    public sealed class StringBuilder : Object
    {
        private readonly System.Text.StringBuilder _b;
        public StringBuilder(string s) { _b = new System.Text.StringBuilder(s); }
        public StringBuilder Append(string s) { _b.Append(s); return this; }
        public override string ToString() => _b.ToString();
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception { public IOException(string m = null, System.Exception inner = null) : base(m, inner) { } }
    public class FileNotFoundException : IOException { public FileNotFoundException(string m) : base(m) { } }

    public class File : Java.Lang.Object
    {
        private readonly string _p;
        public File(string path) { _p = path; }
        public File(File dir, string name) : this(System.IO.Path.Combine(dir._p, name)) { }
        public string Path => _p;
        public string AbsolutePath => System.IO.Path.GetFullPath(_p);
        public bool IsDirectory => Directory.Exists(_p);
        public bool IsFile => System.IO.File.Exists(_p);
        public string[] List() => IsDirectory
            ? Directory.GetFileSystemEntries(_p).Select(System.IO.Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal).ToArray() : null;
        /// <summary>
        /// Java's File.delete reports failure by returning false, while here System.IO.File.Delete
        /// or Directory.Delete can throw instead, for example when access is denied.
        /// </summary>
        public bool Delete()
        {
            if (IsFile) { System.IO.File.Delete(_p); return true; }
            if (IsDirectory && List().Length == 0) { Directory.Delete(_p); return true; }
            return false;
        }
        public override string ToString() => _p;
    }

    public class FileOutputStream : Java.Lang.Object
    {
        private readonly FileStream _s;
        public FileOutputStream(File file, bool append = false) : this(file.Path, append) { }
        public FileOutputStream(string path, bool append = false)
        {
            try { _s = new FileStream(path, append ? FileMode.Append : FileMode.Create); }
            catch (System.Exception e) when (e is DirectoryNotFoundException || e is UnauthorizedAccessException) { throw new FileNotFoundException(path); }
        }
        public void Write(byte[] b, int off, int len) => _s.Write(b, off, len);
        public void Flush() => _s.Flush();
        public void Close() => _s.Dispose();
        protected override void Dispose(bool disposing) => _s.Dispose();
    }

    public class DataInputStream : Java.Lang.Object
    {
        private readonly Stream _s;
        public DataInputStream(Stream s) { _s = s; }
        public async Task ReadFullyAsync(byte[] b)
        {
            // Java's readFully throws EOFException at the end of the stream, while this stub
            // throws a plain IOException.
            try { await _s.ReadExactlyAsync(b); }
            catch (EndOfStreamException e) { throw new IOException("EOF", e); }
        }
        public void Close() => _s.Dispose();
        protected override void Dispose(bool disposing) => _s.Dispose();
    }
}

namespace Java.Net
{
    public class MalformedURLException : Java.IO.IOException { public MalformedURLException(string m) : base(m) { } }

    public class URL : Java.Lang.Object
    {
        internal readonly Uri U;
        public URL(string spec) { if (!Uri.TryCreate(spec, UriKind.Absolute, out U)) throw new MalformedURLException(spec); }
        public URLConnection OpenConnection() => new HttpURLConnection(this);
        public Stream OpenStream() => OpenConnection().InputStream;
        public override string ToString() => U.ToString();
    }

    public class URLConnection : Java.Lang.Object
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly URL _url;
        private HttpResponseMessage _r;
        private byte[] _body;
        internal URLConnection(URL url) { _url = url; }
        public void Connect()
        {
            if (_r != null) return;
            // Android throws UnknownHostException here, a subclass of IOException, while this stub
            // throws IOException itself.
            if (AndroidStandIn.Device.Current?.NetworkConnected == false) throw new Java.IO.IOException("Unable to resolve host \"" + _url.U.Host + "\": No address associated with hostname");
            try
            {
                // This stub makes the request on whatever thread calls it, while Android by
                // default throws NetworkOnMainThreadException when this is done on the main
                // thread.
                _r = Http.GetAsync(_url.U).GetAwaiter().GetResult();
                _body = _r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            }
            catch (HttpRequestException e) { throw new Java.IO.IOException(e.Message, e); }
        }
        public int ContentLength { get { Connect(); return (int?)_r.Content.Headers.ContentLength ?? -1; } }
        public Stream InputStream
        {
            get
            {
                Connect();
                if ((int)_r.StatusCode >= 400) throw new Java.IO.FileNotFoundException(_url.ToString());
                return new MemoryStream(_body, false);
            }
        }
    }
    public class HttpURLConnection : URLConnection { internal HttpURLConnection(URL url) : base(url) { } }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language, string country = "") { Language = language; Country = country; }
        public string Language { get; }
        public string Country { get; }
        public static Locale Default
        {
            get
            {
                var n = System.Globalization.CultureInfo.CurrentCulture.Name.Split('-');
                return new Locale(n[0] == "" ? "en" : n[0], n.Length > 1 ? n[^1] : "");
            }
        }
        public override string ToString() => Country == "" ? Language : Language + "_" + Country;
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute { public ExportAttribute(string name = null) { } }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}
