// Stands in for Android.Net, Android.Locations, Android.Telephony, Android.Provider, Android.Util, Play services location, Firebase and the Facebook SDK: each answers from the device's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidStandIn;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _s;
        private readonly System.Uri _u;
        private Uri(string s) { _s = s; System.Uri.TryCreate(s, UriKind.Absolute, out _u); }
        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new Java.Lang.NullPointerException("uriString"));
        public string Scheme { get { var m = Regex.Match(_s, "^([a-zA-Z][a-zA-Z0-9+.-]*):"); return m.Success ? m.Groups[1].Value : null; } }
        public override string ToString() => _s;
    }
    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo() { }
        /// <summary>
        /// Always reports a connection in this stub, while Android's NetworkInfo reports the
        /// network's actual connected state; only a null ActiveNetworkInfo signals that there is no
        /// network here.
        /// </summary>
        public bool IsConnected => true;
    }
    public class ConnectivityManager : Java.Lang.Object
    {
        private readonly Device _d;
        internal ConnectivityManager(Device d) { _d = d; }
        public NetworkInfo ActiveNetworkInfo => _d.NetworkConnected ? new NetworkInfo() : null;
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
    public class Address : Java.Lang.Object
    {
        public string CountryCode { get; set; }
    }
    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Context context, Java.Util.Locale locale) { }
        /// <summary>
        /// Always returns an empty list and ignores the coordinates and maxResults in this stub,
        /// while Android's Geocoder looks up addresses for the point and can return up to
        /// maxResults of them.
        /// </summary>
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults) => new List<Address>();
    }
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps", NetworkProvider = "network";
        private readonly Proc _p;
        internal LocationManager(Proc p) { _p = p; }
        /// <summary>
        /// Ignores the provider name and answers from the device's single location switch, while
        /// Android reports each provider, such as gps or network, as enabled or disabled on its
        /// own.
        /// </summary>
        public bool IsProviderEnabled(string provider) => _p.Dev.LocationEnabled;
        public Location GetLastKnownLocation(string provider) { _p.RequireLocationPermission(); return _p.Fix(provider); }
    }
}

namespace Android.Telephony
{
    public enum PhoneType { None = 0, Cdma = 2 }
    public class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager() { }
        /// <summary>
        /// These three values are fixed in this stub (empty country codes and no phone type), while
        /// Android's TelephonyManager reports the SIM's and the network's country and the radio
        /// type.
        /// </summary>
        public string SimCountryIso => "";
        public string NetworkCountryIso => "";
        public PhoneType PhoneType => PhoneType.None;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>
            /// Ignores the resolver and returns null for every name except android_id, while
            /// Android looks up whichever secure setting is named.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? Device.Current?.AndroidId : null;
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }
    public class AndroidRuntimeException : Java.Lang.RuntimeException { public AndroidRuntimeException(string m) : base(m) { } }
    public static class Log
    {
        private static int Write(string msg)
        {
            if (msg == null) throw new Java.Lang.NullPointerException("println needs a message");
            return msg.Length;
        }
        /// <summary>
        /// Ignores the tag, writes nothing to logcat and returns the message length in characters,
        /// while Android's Log.d writes to the log and returns the number of bytes written; the
        /// null-message exception matches Android.
        /// </summary>
        public static int Debug(string tag, string msg) => Write(msg);
    }
}

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object { }
}

namespace Android.Icu.Util
{
    public class ULocale : Java.Lang.Object { }
}

namespace Android.Gms.Common.Apis
{
    public static class CommonStatusCodes
    {
        public const int Success = 0, ResolutionRequired = 6;
    }
    public class Statuses : Java.Lang.Object
    {
        public Statuses(int statusCode) { StatusCode = statusCode; }
        public int StatusCode { get; }
        public void StartResolutionForResult(Activity activity, int requestCode) => activity.P.LocationPrompt(activity, requestCode);
    }
    public interface IResult { }
    public interface IResultCallback { void OnResult(Java.Lang.Object result); }
    public class PendingResult : Java.Lang.Object
    {
        private readonly Func<Java.Lang.Object> _result;
        private readonly Proc _p;
        internal PendingResult(Proc p, Func<Java.Lang.Object> result) { _p = p; _result = result; }
        public void SetResultCallback(IResultCallback callback) => _p.Post(() => callback.OnResult(_result()));
    }
    public class Api : Java.Lang.Object { internal Api() { } }
    [Obsolete("GoogleApiClient is deprecated")]
    public class GoogleApiClient : Java.Lang.Object
    {
        private readonly Context _c;
        private readonly Action _connected;
        private GoogleApiClient(Context c, Action connected) { _c = c; _connected = connected; }
        public void Connect() => _c.P.Post(() => { _connected?.Invoke(); });
        public class Builder : Java.Lang.Object
        {
            private readonly Context _c;
            private Action _connected;
            public Builder(Context context) { _c = context; }
            public Builder AddConnectionCallbacks(Action onConnected) { _connected = onConnected; return this; }
            public Builder AddApi(Api api) => this;
            public GoogleApiClient Build() => new GoogleApiClient(_c, _connected);
        }
    }
}

namespace Android.Gms.Location
{
    using Android.Gms.Common.Apis;
    using Location = Android.Locations.Location;
    public static class LocationSettingsStatusCodes { public const int SettingsChangeUnavailable = 8502; }
    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public static LocationRequest Create() => new LocationRequest();
        /// <summary>
        /// These setters ignore their values and keep no state in this stub, while the Play
        /// services LocationRequest stores the priority and intervals that govern how often updates
        /// arrive.
        /// </summary>
        public LocationRequest SetPriority(int priority) { return this; }
        public LocationRequest SetInterval(long millis) { return this; }
        public LocationRequest SetFastestInterval(long millis) { return this; }
    }
    public class LocationSettingsRequest : Java.Lang.Object
    {
        private LocationSettingsRequest() { }
        public class Builder : Java.Lang.Object
        {
            public Builder AddLocationRequest(LocationRequest request) => this;
            public Builder SetAlwaysShow(bool show) => this;
            public LocationSettingsRequest Build() => new LocationSettingsRequest();
        }
    }
    public class LocationSettingsResult : Java.Lang.Object, IResult
    {
        internal LocationSettingsResult(Statuses status) { Status = status; }
        public Statuses Status { get; }
    }
    public interface ISettingsApi { PendingResult CheckLocationSettings(GoogleApiClient client, LocationSettingsRequest request); }
    public static class LocationServices
    {
        public static readonly Api API = new Api();
        public static ISettingsApi SettingsApi { get; } = new SettingsApiImpl();
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient(context);
        private sealed class SettingsApiImpl : ISettingsApi
        {
            public PendingResult CheckLocationSettings(GoogleApiClient client, LocationSettingsRequest request)
            {
                var p = Proc.Current;
                return new PendingResult(p, () => new LocationSettingsResult(new Statuses(p.Dev.LocationEnabled ? CommonStatusCodes.Success : CommonStatusCodes.ResolutionRequired)));
            }
        }
    }
    public class LocationResult : Java.Lang.Object
    {
        private LocationResult(IList<Location> locations) { Locations = locations; }
        public static LocationResult Create(IList<Location> locations) => new LocationResult(locations);
        public IList<Location> Locations { get; }
        public Location LastLocation => Locations.LastOrDefault();
    }
    public class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationResult(LocationResult result) { }
    }
    public class FusedLocationProviderClient : Java.Lang.Object
    {
        private readonly Context _c;
        internal FusedLocationProviderClient(Context c) { _c = c; }
        private Task Guard(Action a)
        {
            try { _c.P.RequireLocationPermission(); a(); return Task.CompletedTask; }
            catch (System.Exception e) { return Task.FromException(e); }
        }
        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Looper looper = null) =>
            Guard(() => _c.P.AddLocationListener(callback, looper, l => callback.OnLocationResult(LocationResult.Create(new List<Location> { l }))));
        public Task RequestLocationUpdates(LocationRequest request, LocationCallback callback, Looper looper) => RequestLocationUpdatesAsync(request, callback, looper);
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data, string messageId = null) { Data = data; }
        public IDictionary<string, string> Data { get; }
    }
    public class FirebaseMessagingService : Service
    {
        public override IBinder OnBind(Intent intent) => null;
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Service
    {
        public override IBinder OnBind(Intent intent) => null;
        public virtual void OnTokenRefresh() { }
    }
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        public string Token => Device.Current?.PushToken;
    }
}

namespace Xamarin.Facebook
{
    public class FacebookException : Java.Lang.RuntimeException { }
    public interface IFacebookCallback
    {
        void OnSuccess(Java.Lang.Object result);
        void OnCancel();
        void OnError(FacebookException error);
    }
    public interface ICallbackManager { bool OnActivityResult(int requestCode, int resultCode, Intent data); }
    public static class CallbackManagerFactory { public static ICallbackManager Create() => new Login.CallbackManager(); }
    public class AccessToken : Java.Lang.Object
    {
        internal AccessToken(string token, ICollection<string> permissions) { Token = token; Permissions = permissions; }
        public string Token { get; }
        public ICollection<string> Permissions { get; }
        public static AccessToken CurrentAccessToken { get => Device.Current?.P?.FacebookToken; set { if (Device.Current?.P != null) Device.Current.P.FacebookToken = value; } }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
        public LoginResult(AccessToken accessToken, ICollection<string> recentlyGrantedPermissions) { }
    }
    internal sealed class CallbackManager : ICallbackManager
    {
        internal IFacebookCallback Callback;
        public bool OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode != LoginManager.RequestCode || Callback == null) return false;
            var token = AccessToken.CurrentAccessToken;
            if (resultCode == (int)Result.Ok && token != null) Callback.OnSuccess(new LoginResult(token, token.Permissions));
            else Callback.OnCancel();
            return true;
        }
    }
    public class LoginManager : Java.Lang.Object
    {
        internal const int RequestCode = 64206;
        public static LoginManager Instance => Device.Current.P.FacebookLogin ??= new LoginManager();
        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback) => ((CallbackManager)callbackManager).Callback = callback;
        public void LogInWithReadPermissions(Activity activity, ICollection<string> permissions)
        {
            var token = activity.P.Dev.FacebookToken;
            activity.P.Post(() =>
            {
                if (token != null) AccessToken.CurrentAccessToken = new AccessToken(token, permissions?.ToList() ?? new List<string>());
                activity.OnActivityResult(RequestCode, token != null ? Result.Ok : Result.Canceled, new Intent());
            });
        }
    }
}
