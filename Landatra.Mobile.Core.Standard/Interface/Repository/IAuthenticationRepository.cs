using System.Threading.Tasks;

namespace Landatra.Mobile.Core.Standard.Interface.Repository
{
    /// <summary>
    /// AddAuth stores the access token and role as given. Only AddAuth and LogOff are async.
    /// </summary>
    public interface IAuthenticationRepository
    {
        Task AddAuth(string accessToken, string role);
        Task LogOff();
        string GetToken();
        bool CheckToken();
        bool IsLoginRequired();
        bool IsDemoUser();
    }
}
