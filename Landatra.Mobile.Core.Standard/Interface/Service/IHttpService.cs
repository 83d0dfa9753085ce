using System.Threading.Tasks;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.Interface.Service
{
    /// <summary>
    /// Get and Post throw ServerErrorException on non-OK status; Login returns an empty string and
    /// Download returns null on failure.
    /// A string given as the second argument binds to the token overload, not to routeValue,
    /// because string is the closer match.
    /// </summary>
    public interface IHttpService 
    {
        Task<T> Get<T>(string url, object routeValue = null);

        Task<T> Get<T>(string url, string token, object routeValue = null);

        Task<T> Post<T>(string url, object model);

        Task<string> Login(string url, LoginModel model);
        
        Task<byte[]> Download(string url);

    }
}
