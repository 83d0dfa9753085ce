using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Landatra.Mobile.Core.Standard.Interface.Service;

namespace Landatra.Mobile.Android.Standard.UiService
{
    /// <summary>
    /// Reads the active network from the system connectivity service at the moment of the call.
    /// </summary>
    public class InternetConnection : IInternetConnection
    {
        public Task<bool> IsConnectionAvailable()
        {
            var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
            return Task.FromResult(connectivityManager?.ActiveNetworkInfo?.IsConnected ?? false);
        }
    }
}
