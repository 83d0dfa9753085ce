/*
 * Implements platform helpers for the shared core on Android. It covers a shown-once flag in
 * shared preferences, opening PDFs through web viewer intents, saving remote images into an
 * app-private folder and clearing that folder, and working out a country code. Most members
 * resolve the current top activity through MvvmCross each time they run, so an activity must be in
 * front. The country lookup tries the SIM, then the network, then a geocoded last known location,
 * and finally falls back to "US".
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Telephony;
using AndroidX.Preference;
using Java.IO;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Landatra.Mobile.Android.Standard.Helper;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Model;
using File = Java.IO.File;
using FileNotFoundException = Java.IO.FileNotFoundException;
using Locale = Java.Util.Locale;
using Path = System.IO.Path;
using Uri = Android.Net.Uri;
using URL = Java.Net.URL;

namespace Landatra.Mobile.Android.Standard.UiService
{
    public class PlatformService : IPlatformService
    {
        /// <summary>
        /// False until it is set. Each get and set resolves the top activity to reach the default
        /// shared preferences.
        /// </summary>
        public bool IsHowToUseEncueShown
        {
            get
            {
                var mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();

                return PreferenceManager.GetDefaultSharedPreferences(mvxTopActivity.Activity).GetBoolean("__is_how_to_Encue__", false);
            }
            set
            {
                var mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();

                var sharedPreference = PreferenceManager.GetDefaultSharedPreferences(mvxTopActivity.Activity);
                var editor = sharedPreference.Edit();
                editor.PutBoolean("__is_how_to_Encue__", value);
                editor.Apply();
            }
        }

        public string GetCountryName()
        {
            return GetCountryBasedOnSimCardOrNetwork();
        }

        /// <summary>
        /// Starts two activities for a fixed remote PDF, first a web viewer and then a chooser of
        /// apps that handle application/pdf. It returns a fixed path string.
        /// </summary>
        public Task<string> SaveFile(byte[] file)
        {
            return Task.Run(() =>
            {
                var mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();

                var webIntent = new Intent(Intent.ActionView,
                    Uri.Parse("https://drive.google.com/viewerng/viewer?embedded=true&url=https://files.example/programpdf/255.pdf"));
                mvxTopActivity.Activity.StartActivity(webIntent);

                var intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(Uri.Parse("https://files.example/programpdf/255.pdf"),
                    "application/pdf");
                var newIntent = Intent.CreateChooser(intent, "Hello");
                // The chooser is started with NewTask because this code runs on a pool thread
                // rather than in the activity's own flow.
                newIntent.SetFlags(ActivityFlags.NewTask);
                mvxTopActivity.Activity.StartActivity(newIntent);


                return "/p.pdf";
            });
        }

        /// <summary>
        /// Places fileName, which should be a URL, into the web document viewer's url parameter.
        /// Nothing is awaited, so the returned task is already complete.
        /// </summary>
        public async Task OpenFile(string fileName)
        {
            var mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();

            var webIntent = new Intent(Intent.ActionView,
                Uri.Parse($"https://drive.google.com/viewerng/viewer?embedded=true&url={fileName}"));
            mvxTopActivity.Activity.StartActivity(webIntent);
        }

        /// <summary>
        /// Downloads imageUrl into the app-private folder folderName, saves it as
        /// backgroundImageName, and returns the file's absolute path. Any exception is written to
        /// the console and yields an empty string.
        /// </summary>
        public Task<string> DownloadImage(string imageUrl, string backgroundImageName, string folderName)
        {
            return Task.Run(async () =>
            {
                try
                {
                    var mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                    var cw = new ContextWrapper(mvxTopActivity.Activity);
                    // GetDir creates the private folder if it is missing, so the first download
                    // needs no setup.
                    var directory = cw.GetDir(folderName, FileCreationMode.Private);
                    var mypath = new File(directory, backgroundImageName);

                    var url = new URL(imageUrl);

                    var connection = url.OpenConnection();
                    connection.Connect();

                    // The buffer is sized from the reported content length, and ReadFully fills
                    // exactly that many bytes before they are written.
                    var fileSize = connection.ContentLength;
                    
                    var input = new DataInputStream(url.OpenStream());
                    var output = new FileOutputStream(mypath);
                    var data = new byte[fileSize];
                    await Task.Delay(1000);
                    await input.ReadFullyAsync(data);
                
                    output.Write(data, 0, fileSize);
                    output.Flush();
                    output.Close();
                    input.Close();
                    return mypath.AbsolutePath;
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("~~Error : {0}", e);
                }

                return string.Empty;
            });
        }

        /// <summary>
        /// Deletes each entry directly inside the private folder. Delete's result is not checked,
        /// so an entry that fails to delete is skipped silently.
        /// </summary>
        public Task ClearDownloadImages(string performandceImageFolder)
        {
            return Task.Run(() =>
            {
                var mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                var cw = new ContextWrapper(mvxTopActivity.Activity);
                var directory = cw.GetDir(performandceImageFolder, FileCreationMode.Private);
                if (directory.IsDirectory)
                {
                    string[] children = directory.List();
                    foreach (var name in children)
                    {
                        new File(directory, name).Delete();
                    }
                }
            });
        }

        public string GetDeviceId()
        {
            return Helper.Utility.GetDeviceId();
        }

        public string GetFileContent(string fileName)
        {
            return "";
        }

        /// <summary>
        /// Geocodes the GPS last known fix, or the network fix if GPS has none, and returns the
        /// first address's country code. A missing manager, location, address or code, or a
        /// geocoder exception, gives "US".
        /// </summary>
        public string GetCountryCode(Context context)
        {
            var countryCode = string.Empty;
            var locationManager = (LocationManager) context.GetSystemService(Context.LocationService);

            if (locationManager != null)
            {
                var lastKnownLocation = locationManager.GetLastKnownLocation(LocationManager.GpsProvider) ??
                                        locationManager.GetLastKnownLocation(LocationManager.NetworkProvider);

                if (lastKnownLocation != null)
                {
                    var geocoder = new Geocoder(context, Locale.Default);
                    try
                    {
                        var addressList = geocoder
                            .GetFromLocation(lastKnownLocation.Latitude, lastKnownLocation.Longitude, 1).ToList();
                        if (addressList.Any())
                        {
                            countryCode = addressList[0].CountryCode;
                            if (countryCode != null)
                            {
                                return countryCode;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
            }

            return "US";
        }

        /// <summary>
        /// Returns a lowercase two-letter code from the SIM, then from the network unless the phone
        /// is CDMA. Otherwise it falls back to GetCountryCode, whose result is not lowercased. For
        /// example, a SIM reporting "GB" yields "gb".
        /// </summary>
        public string GetCountryBasedOnSimCardOrNetwork()
        {
            var mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();

            try
            {
                var manager = (TelephonyManager) mvxTopActivity.Activity.GetSystemService(Context.TelephonyService);
                var countryBasedOnSim = manager.SimCountryIso;
                if (countryBasedOnSim is {Length: 2}) // getSimCountryIso() is not always no the SIM
                {
                    return countryBasedOnSim.ToLower();
                }

                if (manager.PhoneType != PhoneType.Cdma)
                {
                    var countryBasedOnNetwork = manager.NetworkCountryIso;
                    if (countryBasedOnNetwork is {Length: 2}) // getNetworkCountryIso() is sometimes ok on loading CDMA
                    {
                        return countryBasedOnNetwork.ToLower();
                    }
                }
            }
            catch (Exception e)
            {
            }

            return GetCountryCode(mvxTopActivity.Activity);
        }
    }
}
