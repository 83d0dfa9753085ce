using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.OS;

namespace Landatra.Mobile.Android.Standard.Helper
{
    /// <summary>
    /// Keeps the last position the fused location provider reported; Lat and Lng stay 0 until the
    /// first update. Updates start once per process, on the first screen that holds the permission.
    /// </summary>
    public class LocationWatcher : LocationCallback
    {
        public static double Lat { get; set; }

        public static double Lng { get; set; }

        private static Context _startedIn;

        public override void OnLocationResult(LocationResult result)
        {
            var location = result.LastLocation;
            if (location == null) return;
            Lat = location.Latitude;
            Lng = location.Longitude;
        }

        public static void Start(Activity activity)
        {
            if (_startedIn == activity.ApplicationContext) return;
            _startedIn = activity.ApplicationContext;
            var request = LocationRequest.Create();
            request.SetPriority(LocationRequest.PriorityHighAccuracy);
            request.SetInterval(10 * 1000L);
            LocationServices.GetFusedLocationProviderClient(activity)
                .RequestLocationUpdates(request, new LocationWatcher(), Looper.MainLooper);
        }
    }
}
