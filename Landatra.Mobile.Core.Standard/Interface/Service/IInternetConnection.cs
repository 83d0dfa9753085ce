using System.Threading.Tasks;
namespace Landatra.Mobile.Core.Standard.Interface.Service
{
    /// <summary>
    /// Checked by HttpService before each request except Download. The answer reflects the
    /// moment of the call only.
    /// </summary>
    public interface IInternetConnection
    {
        Task<bool> IsConnectionAvailable();
    }
}
