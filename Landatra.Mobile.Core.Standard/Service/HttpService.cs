/*
 * Wraps one HttpClient for JSON calls, with relative urls resolved against
 * ApiConstant.BaseAddress. Get, Post and Login first ask IInternetConnection and throw
 * NoInterntException when it reports no connection; Download skips that check. Get and Post put
 * the stored token from IAuthenticationRepository on the default headers, and ReadResponse then
 * deserialises a 200 body into T or turns any other status into ServerErrorException. Login posts
 * a form-encoded body and returns the raw response text. The client and its default headers are
 * shared instance state, so a header set by one call stays for the next.
 */
using Newtonsoft.Json;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Exceptions;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace Landatra.Mobile.Core.Standard.Service
{
    public class HttpService : IHttpService
    {
        private readonly IAuthenticationRepository _authenticationRepository;
        private readonly IInternetConnection _internetConnection;
        /// <summary>
        /// InitializeHttpClient replaces this client; every other method uses whichever client is
        /// current, with its headers and cookies.
        /// </summary>
        private HttpClient _httpClient;
        public HttpService(IAuthenticationRepository authenticationRepository, IInternetConnection internetConnection)
        {
            _authenticationRepository = authenticationRepository;
            _internetConnection = internetConnection;
            // Builds the client here so that Post, Login, Download and the token Get have one
            // before any Get<T>(url) call.
            this.InitializeHttpClient();
        }
        /// <summary>
        /// Creates a fresh handler, cookie container and client; cookies and the Authorization
        /// header of the previous client are not carried over.
        /// </summary>
        private void InitializeHttpClient()
        {
            var handler = new HttpClientHandler();
            var cookieContainer = new CookieContainer();
            _httpClient = new HttpClient(handler);
            // The container must be set on the handler before the first request is sent, and this
            // happens before any request.
            handler.CookieContainer = cookieContainer;
            _httpClient.DefaultRequestHeaders.Clear();
            _httpClient.DefaultRequestHeaders
                .Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            _httpClient.BaseAddress = new Uri(ApiConstant.BaseAddress);
        }
        public async Task<T> Get<T>(string url, object routeValue = null)
        {
            // Starts from a fresh client on every call, so cookies received earlier are dropped
            // before this request.
            InitializeHttpClient();
            if (!await _internetConnection.IsConnectionAvailable())
            {
                throw new NoInterntException();
            }
            // Runs after the connectivity check; with no stored token, SetToken resets the headers
            // to Accept only.
            this.SetToken();
            string processedUrl = this.UrlBuilder(url, routeValue);
            HttpResponseMessage response = await _httpClient.GetAsync(processedUrl);
            return await this.ReadResponse<T> (response);
        }
        /// <summary>
        /// Sets Authorization with token as the scheme and no parameter, on the current client
        /// without reinitialising it; the header stays until SetToken or InitializeHttpClient
        /// replaces it.
        /// </summary>
        public async Task<T> Get<T>(string url, string token, object routeValue = null)
        {
            if (!await _internetConnection.IsConnectionAvailable())
            {
                throw new NoInterntException();
            }
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(token);
            string processedUrl = UrlBuilder(url, routeValue);
            HttpResponseMessage response = await _httpClient.GetAsync(processedUrl);
            return await ReadResponse<T>(response);
        }

        public async Task<T> Post<T>(string url, object model)
        {
            if (!await _internetConnection.IsConnectionAvailable())
            {
                throw new NoInterntException();
            }
            this.SetToken();
            // Serialised with Newtonsoft's default settings; a null model becomes the JSON text
            // null.
            var content = new StringContent(JsonConvert.SerializeObject(model),
               System.Text.Encoding.UTF8,
               "application/json");
            var response = await _httpClient.PostAsync(url, content);
            return await this.ReadResponse<T>(response);
        }
        /// <summary>
        /// Success here means any 2xx status, and the body comes back as text for the caller to
        /// parse. SetToken is not called, so whatever headers the client already holds are sent.
        /// </summary>
        public async Task<string> Login(string url, LoginModel model)
        {
            if (!await _internetConnection.IsConnectionAvailable())
            {
                throw new NoInterntException();
            }

            var result = string.Empty;

            // grant_type always comes first among the form fields.
            var body = new KeyValuePair<string, string>("grant_type", model.GrantType);
            var bodyData = new List<KeyValuePair<string, string>>
            {
                body
            };
            // Social sign-in sends isSocalMedia as "True" along with the provider type and its
            // access token; for APPLE it also sends the email, names and social id.
            if (model.IsSocalMedia)
            {
                bodyData.Add(new KeyValuePair<string, string>("isSocalMedia", bool.TrueString));
                bodyData.Add(new KeyValuePair<string, string>("socialMediaType", 
                    model.SocialMediaType));
                bodyData.Add(new KeyValuePair<string, string>("accessToken", 
                    model.SocialMediaAccessToken));
                if(model.SocialMediaType == "APPLE")
                {
                    bodyData.Add(new KeyValuePair<string, string>("email",
                    model.Email));
                    bodyData.Add(new KeyValuePair<string, string>("firstName",
                    model.FirstName));
                    bodyData.Add(new KeyValuePair<string, string>("lastName",
                    model.LastName));
                    bodyData.Add(new KeyValuePair<string, string>("socialMediaId",
                    model.SocialMediaId));
                }
            }
            else
            {
                // Password login sends the keys Username and Password, with those exact capital
                // letters.
                bodyData.Add(new KeyValuePair<string, string>("Username", model.Username));
                bodyData.Add(new KeyValuePair<string, string>("Password", model.Password));
            }

            var content = new FormUrlEncodedContent(bodyData);

            var response = await _httpClient.PostAsync(url, content);

            if (response.IsSuccessStatusCode)
            {
                result = await response.Content.ReadAsStringAsync();
            }
            return result;
        }
        /// <summary>
        /// Waits only for headers with ResponseHeadersRead, then reads the whole body into memory.
        /// No connectivity check or token update happens here, so the headers left by the previous
        /// call are sent.
        /// </summary>
        public async Task<byte[]> Download(string url)
        {
            // The using block disposes the response after the bytes are read.
            using (HttpResponseMessage response = await
                _httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
            {
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                return await response.Content.ReadAsByteArrayAsync();
            }
        }
        /// <summary>
        /// Resets the default headers to Accept application/json only, which also drops any
        /// Authorization header.
        /// </summary>
        private void ClearDefaultHeaders () {
            _httpClient.DefaultRequestHeaders.Clear();
            _httpClient.DefaultRequestHeaders
            .Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }
        /// <summary>
        /// Sends Bearer plus the stored token; a null or empty token clears all default headers
        /// instead, so no earlier Authorization remains.
        /// </summary>
        private void SetToken()
        {
            var token = _authenticationRepository.GetToken();
            if(!string.IsNullOrEmpty(token))
            {
                _httpClient.DefaultRequestHeaders.Authorization =
				 new AuthenticationHeaderValue("Bearer", token);
            }
            else
            {
              ClearDefaultHeaders();
            }
        }
        private string UrlBuilder(string url, object routeValue = null)
        {
            if (routeValue != null)
            {
                // Example: {a=1, b_c="x y"} becomes url?a=1&b-c=x%20y; values are URL-encoded.
                return url + "?" + BuildParameter(routeValue);
            }
            return url;
        }
        /// <summary>
        /// Returns an empty string for null, although UrlBuilder only calls it with a non-null
        /// value.
        /// </summary>
        private string BuildParameter(object parameter)
        {
            if (parameter == null)
            {
                return string.Empty;
            }
            // Convert.ToString turns a null property value into an empty string, so that property
            // still appears as name= with nothing after it.
            var searchRequestData = this.RoutingValues(parameter)
                .Select(x => string.Format("{0}={1}", x.Key, Uri.EscapeDataString(Convert.ToString(x.Value))));
            return string.Join("&", searchRequestData);
        }
        /// <summary>
        /// Reads every readable property through GetRuntimeProperties, with underscores in names
        /// turned into hyphens. Two names that differ only by _ versus - map to the same key, and
        /// ToDictionary then throws ArgumentException.
        /// </summary>
        private IDictionary<string, object> RoutingValues(object data)
        {
            return data.GetType().GetRuntimeProperties().
                Where(property => property.CanRead)
                .ToDictionary(property => property.Name.Replace("_", "-"), property => property.GetValue(data, null)  );
        }
        /// <summary>
        /// Reads the body as text first so that it can be parsed either as T or as ServerError.
        /// </summary>
        private async Task<T> ReadResponse<T>(HttpResponseMessage responseMessage)
        {
            string resultContent = await responseMessage.Content.ReadAsStringAsync();
            // Only 200 counts as success here; other 2xx codes such as 201 or 204 take the error
            // path.
            if (responseMessage.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<T>(resultContent);
            }
            // The error body is read as JSON with a Message list of strings, and its entries
            // joined by commas become the exception message.
            var error = JsonConvert.DeserializeObject<ServerError>(resultContent);
            throw new ServerErrorException(error.GetErros);
        }
    }
}
