using System.Threading.Tasks;

namespace Landatra.Mobile.Core.Standard.Interface.Service
{
    /// <summary>
    /// The answer reflects the moment of the call only.
    /// </summary>
    public interface IInternetConnection
    {
        Task<bool> IsConnectionAvailable();
    }
}
