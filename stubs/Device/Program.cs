// Stands in for a phone: boots the Android app on the device stand-in and takes typed commands (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AndroidStandIn;
using Landatra.Mobile.Android.Standard;

namespace Landatra.Device
{
    /// <summary>Boots the app on the device stand-in; when its process ends, the stores it kept in memory go too.</summary>
    public static class AppDevice
    {
        static AppDevice()
        {
            AndroidStandIn.Device.ProcessEnding += Realms.Realm.CloseAllInstances;
        }

        public static AndroidStandIn.Device Boot(string dataFolder) => AndroidStandIn.Device.Boot(typeof(MainApplication).Assembly, dataFolder);
    }

    public static class Program
    {
        private const string Help = "commands: show | tap ID [N] | type ID TEXT | pick ID INDEX | swipe ID DELTA | dialog TEXT | page METHOD [ARG] | back | push KEY=VALUE... | " +
                                    "network on|off | location on|off | gps LAT LNG | facebook TOKEN|none | restart | quit";

        public static int Main(string[] args)
        {
            var dataFolder = Path.GetFullPath(args.Length > 0 ? args[0] : "device-data");
            var device = AppDevice.Boot(dataFolder);
            Console.WriteLine(Help);
            Show(device);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', 2);
                var rest = words.Length > 1 ? words[1].Trim() : "";
                var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var afterFirst = rest.Split(' ', 2) is { Length: 2 } pair ? pair[1] : null;
                try
                {
                    switch (words[0])
                    {
                        case "": case "show": break;
                        case "tap": device.Tap(parts[0], parts.Length > 1 ? int.Parse(parts[1]) : 0); break;
                        case "type": device.Type(parts[0], afterFirst ?? ""); break;
                        case "pick": device.PickItem(parts[0], int.Parse(parts[1])); break;
                        case "swipe": device.Swipe(parts[0], int.Parse(parts[1])); break;
                        case "dialog": device.TapDialogButton(rest); break;
                        case "page": device.Page(parts[0], afterFirst); break;
                        case "back": device.Back(); break;
                        case "push": device.DeliverPush(parts.Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "")); break;
                        case "network": device.NetworkConnected = rest == "on"; break;
                        case "location": device.LocationEnabled = rest == "on"; break;
                        case "gps": device.SetGps(double.Parse(parts[0]), double.Parse(parts[1])); break;
                        case "facebook": device.FacebookToken = rest == "none" ? null : rest; break;
                        case "restart": device.Restart(); break;
                        case "quit": device.Quit(); return 0;
                        default: Console.WriteLine(Help); continue;
                    }
                    System.Threading.Thread.Sleep(300);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
                Show(device);
            }
            device.Quit();
            return 0;
        }

        private static void Show(AndroidStandIn.Device device)
        {
            Console.WriteLine("----");
            Console.WriteLine(device.Render());
        }
    }
}
