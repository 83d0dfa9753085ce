/*
 * Sign-in contract: credential login reporting success as a bool, signup, and Facebook and Apple
 * sign-in by access token.
 */
using System.Threading.Tasks;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.Interface.Service
{
    public interface IAuthenticationService
    {
        Task<bool> Login(LoginModel model);
        Task Register(SignupModel signupModel);
        Task FacebookLogin(string accessToken);
        Task AppleLogin(string accessToken, LoginModel model);

    }
}
