using System.Threading.Tasks;

namespace Landatra.Mobile.Core.Standard.Interface.Repository
{
    /// <summary>
    /// AddAuth stores two token strings as given. Only AddAuth and LogOff are async.
    /// </summary>
    public interface IAuthenticationRepository
    {
        Task AddAuth(string accessToken, string token);
        Task LogOff();
        string GetToken();
        bool CheckToken();
        bool IsLoginRequired();
        bool IsDemoUser();
    }
}
