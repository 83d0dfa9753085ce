/*
 * Answers the shared core's location questions on Android: whether location can be used, how to
 * ask for it, and where the device is. The permission checks combine three things: a stored "Deny"
 * flag from a custom dialog, the fine and coarse runtime permissions, and whether the GPS or
 * network provider is on. InitializeLocationPermission shows the custom dialog until it is
 * answered with Deny. "Allow" leads to the system permission request, and "Deny" stores both
 * flags. Coordinates come from LocationWatcher's static Lat and Lng, and the last good pair is
 * kept in shared preferences as a fallback.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Locations;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Preference;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Exceptions;
using MvvmCross.Platforms.Android;
using Landatra.Mobile.Android.Standard.Helper;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Model;
using Landatra.Mobile.Core.Standard.ViewModel;
using Location = Landatra.Mobile.Core.Standard.Model.Location;


namespace Landatra.Mobile.Android.Standard.UiService
{
    public class PermissionService : IPermissionService
    {
        /// <summary>
        /// Kept in a field so the connection callback in EnableLocation can pass the same client to
        /// the settings check.
        /// </summary>
        [Obsolete]
        private GoogleApiClient _googleApiClient;

        /// <summary>
        /// Returns true only when three things hold: the custom dialog was not denied, fine or
        /// coarse location is granted, and the GPS or network provider reports enabled.
        /// </summary>
        public bool IsLocationPermissionGranted()
        {
            var mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();

            // A stored "Deny" from the custom dialog, or a refused system permission, wins over
            // everything else, so this returns false even when a provider is on.
            var isUserDeny = PreferenceManager.GetDefaultSharedPreferences(mvxTopActivity.Activity).GetBoolean("location_permission_deny", false);
            if (isUserDeny || IsLocationPermissionRefused(mvxTopActivity.Activity))
            {
                return false;
            }

            var locationManager = (LocationManager) mvxTopActivity.Activity.GetSystemService(Context.LocationService);

            var isGpsOn = false;
            var isNetworkOn = false;
            // A provider query that throws counts as off, so only a provider that answers true can
            // enable location.
            try
            {
                isGpsOn = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
            }
            catch (Exception e)
            {
            }

            try
            {
                isNetworkOn = locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
            }
            catch (Exception e)
            {
            }

            // Example: GPS off and network on gives true; both off gives false.
            if (isGpsOn == false && isNetworkOn == false) return false;

            return true;
        }

        /// <summary>
        /// True only when neither fine nor coarse is granted, so holding either one alone counts as
        /// permitted.
        /// </summary>
        private static bool IsLocationPermissionRefused(Context context)
        {
            return ContextCompat.CheckSelfPermission(context, Manifest.Permission.AccessFineLocation) != Permission.Granted &&
                   ContextCompat.CheckSelfPermission(context, Manifest.Permission.AccessCoarseLocation) != Permission.Granted;
        }

        public async Task<bool> IsLocationAccessNeedToOn()
        {
            return false;
        }

        /// <summary>
        /// Runs the same checks as IsLocationPermissionGranted. When both providers are off, it
        /// asks Play services to switch location on and returns the outcome of that request instead
        /// of false.
        /// </summary>
        [Obsolete]
        public async Task<bool> IsLocationEnablePermissionGranted()
        {
            var mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();

            var isUserDeny = PreferenceManager.GetDefaultSharedPreferences(mvxTopActivity.Activity).GetBoolean("location_permission_deny", false);
            if (isUserDeny || IsLocationPermissionRefused(mvxTopActivity.Activity))
            {
                return false;
            }

            var locationManager = (LocationManager) mvxTopActivity.Activity.GetSystemService(Context.LocationService);

            var isGpsOn = false;
            var isNetworkOn = false;
            try
            {
                isGpsOn = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
            }
            catch (Exception e)
            {
            }

            try
            {
                isNetworkOn = locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
            }
            catch (Exception e)
            {
            }

            if (isGpsOn == false && isNetworkOn == false)
            {
                return await EnableLocation(mvxTopActivity.Activity);
            }

            return true;
        }

        /// <summary>
        /// Returns a task that CallBack completes. It connects a GoogleApiClient and, once
        /// connected, checks the location settings against a high-accuracy request. Only the
        /// connected callback leads to a result; no failure listener is added.
        /// </summary>
        [Obsolete]
        private Task<bool> EnableLocation(Activity activity)
        {
            var tcs = new TaskCompletionSource<bool>();

            _googleApiClient = new GoogleApiClient.Builder(activity)
                .AddConnectionCallbacks(() =>
                {
                    var locationRequest = LocationRequest.Create();
                    locationRequest.SetPriority(LocationRequest.PriorityHighAccuracy);
                    // Both intervals are in milliseconds: 10,000 ms for the normal interval and
                    // 5,000 ms for the fastest.
                    locationRequest.SetInterval(10 * 1000L);
                    locationRequest.SetFastestInterval(5 * 1000L);

                    var settingsBuilder = new LocationSettingsRequest.Builder()
                        .AddLocationRequest(locationRequest);

                    // Requests that the enable dialog is always shown when settings need changing.
                    settingsBuilder.SetAlwaysShow(true);

                    var result = LocationServices.SettingsApi
                        .CheckLocationSettings(_googleApiClient, settingsBuilder.Build());

                    // tcs.SetResult is passed as the bool action, so CallBack's true or false
                    // becomes the task's result.
                    result.SetResultCallback(new CallBack(onCallBack: tcs.SetResult, activity));
                })

                .AddApi(LocationServices.API)
                .Build();

            // Connect returns at once. The settings check starts later, in the connected callback
            // above.
            _googleApiClient.Connect();
            return tcs.Task;
        }

        /// <summary>
        /// True until the Deny button has stored is_location_permission_checked. Allow stores
        /// nothing, so the result stays true after Allow.
        /// </summary>
        public bool IsLocationPermissionModifiable()
        {
            var mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            return !PreferenceManager
                .GetDefaultSharedPreferences(mvxTopActivity.Activity)
                .GetBoolean("is_location_permission_checked", false);
        }

        /// <summary>
        /// Reads LocationWatcher's current static coordinates without waiting.
        /// GetCurrentLocationAsync polls this until HasLocation is true.
        /// </summary>
        public Location GetCurrentLocation()
        {
            return new Location()
            {
                Lat = LocationWatcher.Lat,
                Lng = LocationWatcher.Lng
            };
        }

        /// <summary>
        /// Waits 1.5 s on the main thread and then checks for a current top activity. If Deny was
        /// answered earlier, it finishes the view model straight away; otherwise it shows the
        /// custom dialog.
        /// </summary>
        public void InitializeLocationPermission(PermissionViewModel permissionViewModel)
        {
            var dispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
            dispatcher.ExecuteOnMainThreadAsync(async () =>
            {
                await Task.Delay(1500);

                var mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                if (mvxTopActivity.Activity == null)
                {
                    throw new MvxException("Cannot get current top activity");
                }

                var isLocationPermissionChecked = PreferenceManager
                    .GetDefaultSharedPreferences(mvxTopActivity.Activity)
                    .GetBoolean("is_location_permission_checked", false);
                if (isLocationPermissionChecked)
                {
                    permissionViewModel.OnPermissionFinish();
                }
                else
                {
                    ShowCustomLocationAlertDialog(permissionViewModel, mvxTopActivity);
                }
            });
        }

        /// <summary>
        /// SetCancelable(false) stops back presses and outside touches from closing the dialog, so
        /// the user must pick a button. Allow only starts the system permission request and does
        /// not call OnPermissionFinish. Deny stores both flags and does call it.
        /// </summary>
        public static void ShowCustomLocationAlertDialog(PermissionViewModel permissionViewModel, IMvxAndroidCurrentTopActivity mvxTopActivity)
        {
            var alertBuilder = new AndroidX.AppCompat.App.AlertDialog.Builder(mvxTopActivity.Activity);
            alertBuilder.SetTitle("Location Permission")
                .SetMessage("EnCue would like to know your location to find great performances nearby.")
                .SetCancelable(false)
                .SetPositiveButton("Allow", async (s, args) =>
                {
                    GetDefaultPermissionPopup(mvxTopActivity);
                })

                .SetNegativeButton("Deny", (s, args) =>
                {
                    var sharedPreference = PreferenceManager.GetDefaultSharedPreferences(mvxTopActivity.Activity);
                    var editor = sharedPreference.Edit();
                    editor.PutBoolean("is_location_permission_checked", true);
                    editor.PutBoolean("location_permission_deny", true);
                    editor.Apply();
                    permissionViewModel.OnPermissionFinish();
                });

            var alertDialog = alertBuilder.Create();
            alertDialog.Show();
        }

        private static void GetDefaultPermissionPopup(IMvxAndroidCurrentTopActivity mvxTopActivity)
        {
            // API 28 and below have no background location permission, and API 30 and above ignore
            // a request that adds it to fine and coarse, so only fine and coarse are requested there,
            // with request code 1; API 29 adds background with code 2.
            if (Build.VERSION.SdkInt <= BuildVersionCodes.P || Build.VERSION.SdkInt >= BuildVersionCodes.R)
            {
                // The request is made only when neither fine nor coarse is granted; if either is
                // held, nothing is asked.
                if (IsLocationPermissionRefused(mvxTopActivity.Activity))
                {
                    string[] permissions =
                    {
                        Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessCoarseLocation,
                    };
                    ActivityCompat.RequestPermissions(mvxTopActivity.Activity, permissions,
                        1);
                }
            }
            else
            {
                // On API 29 the request runs only when both foreground permissions and background
                // location are all missing.
                if (IsLocationPermissionRefused(mvxTopActivity.Activity) &&
                    ContextCompat.CheckSelfPermission(mvxTopActivity.Activity, Manifest.Permission.AccessBackgroundLocation) !=
                    Permission.Granted)
                {
                    string[] permissions =
                    {
                        Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessCoarseLocation,
                        Manifest.Permission.AccessBackgroundLocation
                    };
                    ActivityCompat.RequestPermissions(mvxTopActivity.Activity, permissions,
                        2);
                }
            }
        }

        public string GetCurrentCountryCode()
        {
            return string.Empty;
        }

        public bool HasLocationAccess()
        {
            return true;
        }

        /// <summary>
        /// Polls GetCurrentLocation up to 5 times, 200 ms apart (about 1 s in all). On success it
        /// also saves the coordinates as strings in shared preferences. After five misses it
        /// returns the saved pair, or 0,0 if none was ever saved.
        /// </summary>
        public async Task<Location> GetCurrentLocationAsync()
        {
            var locationTried = 0;
            var hasLocation = false;
            var tcs = new TaskCompletionSource<Location>();
            // The polling runs on a pool thread, so its delays never block the caller's thread.
            await Task.Run(async () =>
            {
                while (hasLocation == false && locationTried < 5)
                {
                    var location = GetCurrentLocation();
                    if (location.HasLocation())
                    {
                        hasLocation = true;

                        var mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                        var sharedPreference = PreferenceManager.GetDefaultSharedPreferences(mvxTopActivity.Activity);
                        var editor = sharedPreference.Edit();
                        editor.PutString("location_lat", location.Lat.ToString());
                        editor.PutString("location_lng", location.Lng.ToString());
                        editor.Apply();

                        tcs.SetResult(location);

                        break;
                    }

                    await Task.Delay(200);
                    locationTried += 1;
                }

                // Example: when a location is found on the third try, break leaves locationTried
                // at 2, so this fallback is skipped and the result is set only once.
                if (locationTried >= 5)
                {
                    var mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                    var lat = PreferenceManager.GetDefaultSharedPreferences(mvxTopActivity.Activity).GetString("location_lat", "0");
                    var lng = PreferenceManager.GetDefaultSharedPreferences(mvxTopActivity.Activity).GetString("location_lng", "0");
                    tcs.SetResult(new Location()
                    {
                        Lat = Convert.ToDouble(lat),
                        Lng = Convert.ToDouble(lng)
                    });
                }
            });

            return await tcs.Task;
        }
    }
}
