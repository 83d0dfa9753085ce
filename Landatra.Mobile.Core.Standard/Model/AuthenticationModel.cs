/*
 * A token response model; Newtonsoft maps the JSON keys access_token and token_type onto these
 * properties, and maps Email and Role by their own names.
 */
using Newtonsoft.Json;

namespace Landatra.Mobile.Core.Standard.Model
{
    public class AuthenticationModel 
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        public string Email { get; set; }
        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("Role")]
        public string Role { get; set; }
    }
}
