/*
 * Credentials for the token login that HttpService.Login turns into a form-encoded body. Deriving
 * from MvxViewModel lets the bound Username, Password and GrantType raise PropertyChanged on each
 * set; the social-media properties raise nothing. GrantType starts as "password" and is sent under
 * the key grant_type.
 */
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace Landatra.Mobile.Core.Standard.Model
{
    public class LoginModel : MvxViewModel
    {
        private string _email;

        private string _password;

        private string _grantType;

        /// <summary>
        /// Username and Password start empty rather than null, so a password login posts empty
        /// strings when nothing has been typed.
        /// </summary>
        public LoginModel()
        {
            GrantType = "password";
            Username = string.Empty;
            Password = string.Empty;
        }
         /// <summary>
         /// Backed by _email; HttpService sends it under the form key Username.
         /// </summary>
         public string Username
        {
            get
            {
                return _email;
            }

            set
            {
                _email = value;
                RaisePropertyChanged(nameof(Username));
            }
        }

       public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                _password = value;
                RaisePropertyChanged(nameof(Password));
            }
        }

        [JsonProperty("grant_type")]
        public string GrantType
        {
            get
            {
                return _grantType;
            }

            set
            {
                _grantType = value;
                RaisePropertyChanged(nameof(GrantType));

            }
        }
        /// <summary>
        /// When true, Login sends the social-media fields instead of Username and Password.
        /// </summary>
        public bool IsSocalMedia { get; set; }

        public string SocialMediaType { get; set; }

        public string SocialMediaAccessToken { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string SocialMediaId { get; set; }
    }
}
