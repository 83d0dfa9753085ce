/*
 * Signs a user in by email and password, by Facebook token or by Apple token, and registers new
 * accounts that are then signed in with the same email and password. Each sign-in sends a
 * LoginModel to the token endpoint through the HTTP service. A non-blank reply is parsed as an
 * AuthenticationModel and passed to UpdateLoginInfo. UpdateLoginInfo clears the stored
 * performances, saves the token and role, then fetches and saves the user profile. Password login
 * reports a blank reply as false, while both social logins throw NotSupportedException for it.
 */
using System;
using System.Threading.Tasks;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Common;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Model;
using MvvmCross;
using MvvmCross.Base;
using Newtonsoft.Json;

namespace Landatra.Mobile.Core.Standard.Service
{
    public class AuthenticationService : IAuthenticationService
    {

        readonly IAuthenticationRepository _authenticationRepository;
        readonly IPerformanceRepository _performanceRepository;

        readonly IHttpService _httpService;

        public AuthenticationService(IHttpService httpService,
                                        IAuthenticationRepository authenticationRepository,
                                         IPerformanceRepository performanceRepository)
        {
            _httpService = httpService;
            _authenticationRepository = authenticationRepository;
            _performanceRepository = performanceRepository;
        }
    

        public async Task<bool> Login(LoginModel model)
        {
            var response = await _httpService.Login(ApiConstant.GetTokenUrl, model);

            // A null, empty or whitespace reply returns false without touching local state, and a
            // parse failure from JsonConvert propagates to the caller.
            if (!string.IsNullOrWhiteSpace(response))
            {
                var loginResponseModel = JsonConvert.DeserializeObject<AuthenticationModel>(response);
                await UpdateLoginInfo(loginResponseModel.AccessToken, loginResponseModel.Role);
                return true;
            }
            return false;
        }

        public async Task Register(SignupModel signupModel)
        {
            // The registration reply is not read, and an exception from this post ends Register
            // before the login is attempted.
            await _httpService.Post<ResponseModel<AuthenticationModel>>(ApiConstant.AudienceRegisterUrl, signupModel);
            await Login(new LoginModel { Username = signupModel.Email, Password = signupModel.Password });

        }



        public async Task FacebookLogin(string accessToken)
        {
            var response = await _httpService.Login(ApiConstant.GetTokenUrl, new LoginModel()
            {
                IsSocalMedia = true,
                SocialMediaType = "FB",
                SocialMediaAccessToken = accessToken
            });
            // A blank reply throws here, so no local state is changed.
            if (string.IsNullOrWhiteSpace(response)) throw new NotSupportedException();
            var loginResponseModel = JsonConvert.DeserializeObject<AuthenticationModel>(response);
            await UpdateLoginInfo(loginResponseModel.AccessToken, loginResponseModel.Role);
        }

        private async Task UpdateLoginInfo(string accessToken, string role)
        {
            // Clearing the performance store runs on the main thread and is awaited, so it
            // finishes before the new credentials are saved.
            await Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(()=>
            {
                _performanceRepository.Clear();
            });
            await _authenticationRepository.AddAuth(accessToken, role);
            // The profile request is made only after the token and role have been saved.
            var userprofile = await _httpService.Get<UserProfile>(ApiConstant.GetUserProfile);
            await Mvx.IoCProvider.Resolve<IUserProfileRepository>().AddProfile(userprofile);


        }

        public async Task AppleLogin(string accessToken, LoginModel model)
        {
            var response = await _httpService.Login(ApiConstant.GetTokenUrl, new LoginModel()
            {
                IsSocalMedia = true,
                SocialMediaType = "APPLE",
                SocialMediaAccessToken = accessToken,
                Email=model.Email,
                FirstName=model.FirstName,
                LastName=model.LastName,
                SocialMediaId=model.SocialMediaId
            });
            if (string.IsNullOrWhiteSpace(response)) throw new NotSupportedException();
            var loginResponseModel = JsonConvert.DeserializeObject<AuthenticationModel>(response);
            await UpdateLoginInfo(accessToken, "Audience");
        }
    }
}
