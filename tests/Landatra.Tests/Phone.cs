using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Landatra.Device;
using Landatra.Mobile.Database.Standard.Repository;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Stubs.Server;

namespace Landatra.Tests
{
    /// <summary>The replacement server on this machine, started once for the test run, with the app's two address settings pointed at it.</summary>
    public static class Backend
    {
        private static WebApplication _server;

        public static string Url { get; private set; }

        [ModuleInitializer]
        internal static void Start()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            Environment.SetEnvironmentVariable("LANDATRA_API_BASE_ADDRESS", Url);
            Environment.SetEnvironmentVariable("LANDATRA_FILES_BASE_ADDRESS", Url + "files/");
            _server = ServerHost.Start(Url);
        }

        public static Store Store => _server.Services.GetRequiredService<Store>();

        /// <summary>A new server from the seed, on the same address.</summary>
        public static void Reset()
        {
            _server.StopAsync().GetAwaiter().GetResult();
            _server.DisposeAsync().AsTask().GetAwaiter().GetResult();
            _server = ServerHost.Start(Url);
        }
    }

    /// <summary>The app on the device stand-in, in a new data folder, against a server fresh from its seed.</summary>
    public abstract class PhoneTest : IDisposable
    {
        protected PhoneTest()
        {
            Backend.Reset();
            DataFolder = Path.Combine(Path.GetTempPath(), "landatra-tests", Guid.NewGuid().ToString("N"));
        }

        protected string DataFolder { get; }

        protected AndroidStandIn.Device Phone { get; private set; }

        protected AndroidStandIn.Device Boot()
        {
            Phone = AppDevice.Boot(DataFolder);
            Phone.Output = null;
            return Phone;
        }

        /// <summary>Stores, before the app starts, the login the server gives the account.</summary>
        protected void StoreLogin(string email)
        {
            Environment.SetEnvironmentVariable("HOME", DataFolder);
            Directory.CreateDirectory(Path.Combine(DataFolder, "Documents"));
            using var http = new HttpClient();
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "password", ["Username"] = email, ["Password"] = Backend.Store.Find(email).Password });
            var token = JObject.Parse(http.PostAsync(Backend.Url + "token", form).Result.Content.ReadAsStringAsync().Result);
            new AuthenticationRepository().AddAuth((string)token["access_token"], (string)token["Role"]).Wait();
            Realms.Realm.CloseAllInstances();
        }

        /// <summary>Logs in from the welcome screen through the log-in screen.</summary>
        protected static void LogIn(AndroidStandIn.Device phone, string email, string password)
        {
            phone.Tap("tvLogin");
            phone.WaitForActivity("LoginView");
            phone.Type("txtEmail", email);
            phone.Type("txtPassword", password);
            phone.Tap("btnLogin");
        }

        protected static void Answer(AndroidStandIn.Device phone, string text, string button)
        {
            phone.WaitForText(text);
            phone.TapDialogButton(button);
        }

        /// <summary>Waits for the home screen with its live-performance check done.</summary>
        protected static void WaitForHome(AndroidStandIn.Device phone) =>
            phone.WaitFor(() => phone.Render() is var screen && screen.StartsWith("HomeView") && !screen.Contains("[progress]"));

        /// <summary>Waits for the city list with no progress over it.</summary>
        protected static void Explore(AndroidStandIn.Device phone) => phone.WaitFor(() => phone.Render() is var s && s.Contains("Springfield") && !s.Contains("[progress]"));

        public void Dispose() => Phone?.Quit();
    }
}
