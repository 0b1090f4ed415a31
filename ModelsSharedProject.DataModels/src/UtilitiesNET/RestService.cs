/*
 * Sends requests through one HttpClient to endpoints under a base URL. Each request first calls
 * SetUriAndAuthenticationMethod, which clears the default headers, then either appends the stored
 * key and secret to the query (Basic) or adds an AppConfig header and/or a bearer token. Failures
 * come back as synthetic responses: RequestTimeout on cancellation and Unused otherwise. Dispose
 * releases the client.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ModelsSharedProject;

namespace UtilitiesNET
{
    public class RestService : IDisposable
    {
        private bool disposed;
        HttpClient client;
        string BaseURL;
        string Key;
        string Secret;
        HttpResponseMessage response;
        public RestService()
        {
        }
        public RestService(string InBaseURL)
        {
            BaseURL = InBaseURL;
            client = new HttpClient();
            // 3000 seconds is 50 minutes, so a slow request runs that long before the timeout
            // cancels it.
            client.Timeout = TimeSpan.FromSeconds(3000);
        }
        /// <summary>
        /// Chains to the URL constructor to create the client; the key and secret are used only by
        /// Basic requests.
        /// </summary>
        public RestService(string InBaseURL, string InKey, string InSecret) : this(InBaseURL)
        {
            Key = InKey;
            Secret = InSecret;
        }

        /// <summary>
        /// Affects only later Basic requests, because headers and query are rebuilt on each call.
        /// </summary>
        public void UpdateCredentials(string key, string secret)
        {
            Key = key;
            Secret = secret;
        }
        /// <summary>
        /// URL building sits inside the try here, so any failure, including a timeout or a null URL
        /// from missing credentials, returns status Unused (306).
        /// </summary>
        public async Task<HttpResponseMessage> GETItem(string endpoint, AuthenticationTypes AuthenticationType = AuthenticationTypes.Basic, string JWTToken = null)
        {
            try
            {
                var url = SetUriAndAuthenticationMethod(endpoint, AuthenticationType, JWTToken);
                response = await client.GetAsync(url);
                return response;
            }
            catch (Exception ex)
            {
                return new HttpResponseMessage(HttpStatusCode.Unused);
            }
        }
        /// <summary>
        /// Returns null when Basic lacks a key or secret, or when a JWT mode lacks a token; the
        /// HttpClient call then fails for lack of a URI, and the caller's catch maps that failure.
        /// Mode None gets the bare URL.
        /// </summary>
        private Uri SetUriAndAuthenticationMethod(string endpoint, AuthenticationTypes AuthenticationType = AuthenticationTypes.Basic, string JWTToken = null)
        {
            var urltoreturn = "";
            // Clearing first keeps an app header or bearer token from an earlier call off this
            // one.
            client.DefaultRequestHeaders.Clear();
            if (AuthenticationType == AuthenticationTypes.Basic)
            {
                if(Key == null || Secret == null)
                {
                    return null;
                }
                // Format replaces any {0} in the endpoint with empty text, e.g. "items/{0}" with
                // key K and secret S becomes BaseURL + "items/?consumer_key=K&consumer_secret=S".
                urltoreturn = string.Format(AppendKeyAndSecret(BaseURL + endpoint), string.Empty);
                client.DefaultRequestHeaders.Authorization = null;
            }
            else
            {
                urltoreturn = string.Format(BaseURL + endpoint);
                // Enum aliases land here too: AppIDAndSecret equals AppSecretOnly, and Client,
                // Serialnumber, RecoveryToken and VirtualUserRegistrationCode equal
                // AppSecretAndJWT, so they get both the header and the token.
                if (AuthenticationType == AuthenticationTypes.AppSecretOnly || AuthenticationType == AuthenticationTypes.AppSecretAndJWT)
                {
                    // The header name and value come from AppConfig, not from this instance's Key
                    // and Secret.
                    client.DefaultRequestHeaders.Add(AppConfig.AppKey, AppConfig.AppSecret);
                }
                if (AuthenticationType == AuthenticationTypes.JWTOnly || AuthenticationType == AuthenticationTypes.AppSecretAndJWT)
                {
                    // For AppSecretAndJWT the app header is already added when this returns null.
                    if (JWTToken == null)
                        return null;
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", JWTToken);
                }
            }
            return new Uri(urltoreturn);
        }
        /// <summary>
        /// Serialization and URL building run before the try, so their exceptions reach the caller;
        /// the default mode needs a JWT.
        /// </summary>
        public async Task<HttpResponseMessage> POSTObject<T>(T Item, string endpoint, AuthenticationTypes AuthenticationType = AuthenticationTypes.AppSecretAndJWT, string JWTToken = null)
        {
            var url = SetUriAndAuthenticationMethod(endpoint, AuthenticationType, JWTToken);
            var content = new StringContent(JsonConvert.SerializeObject(Item, AppConfig.JsonSerializerSettings), Encoding.UTF8, "application/json");
            try
            {
                response = await client.PostAsync(url, content);
                return response;
            }
            catch (OperationCanceledException)
            {
                return new HttpResponseMessage(HttpStatusCode.RequestTimeout);
            }
            catch (Exception ex)
            {
                return new HttpResponseMessage(HttpStatusCode.Unused);
            }
        }
        /// <summary>
        /// Same flow as POSTObject, using PUT.
        /// </summary>
        public async Task<HttpResponseMessage> PUTObject<T>(T Item, string endpoint, AuthenticationTypes AuthenticationType = AuthenticationTypes.AppSecretAndJWT, string JWTToken = null)
        {
            var url = SetUriAndAuthenticationMethod(endpoint, AuthenticationType, JWTToken);
            var content = new StringContent(JsonConvert.SerializeObject(Item, AppConfig.JsonSerializerSettings), Encoding.UTF8, "application/json");
            try
            {
                response = await client.PutAsync(url, content);
                return response;
            }
            catch (OperationCanceledException)
            {
                return new HttpResponseMessage(HttpStatusCode.RequestTimeout);
            }
            catch (Exception ex)
            {
                return new HttpResponseMessage(HttpStatusCode.Unused);
            }
        }
        /// <summary>
        /// Sends no body; like POST and PUT, the default mode needs a JWT.
        /// </summary>
        public async Task<HttpResponseMessage> DELETEObject(string endpoint, AuthenticationTypes AuthenticationType = AuthenticationTypes.AppSecretAndJWT, string JWTToken = null)
        {
            var url = SetUriAndAuthenticationMethod(endpoint, AuthenticationType, JWTToken);
            try
            {
                response = await client.DeleteAsync(url);
                return response;
            }
            catch (OperationCanceledException)
            {
                return new HttpResponseMessage(HttpStatusCode.RequestTimeout);
            }
            catch (Exception ex)
            {
                return new HttpResponseMessage(HttpStatusCode.Unused);
            }
        }

        /// <summary>
        /// Sends one attachment part whose file name loses its directory, e.g. "docs/a.pdf" becomes
        /// "a.pdf", with metaStringContent as the part name. The local response shadows the field,
        /// so the stored last response is not updated.
        /// </summary>
        public async Task<HttpResponseMessage> UploadFile(string FileName, byte[] fileData, string endpoint, string metaStringContent, AuthenticationTypes AuthenticationType, string JWTToken)
        {
            HttpResponseMessage response = null;
            // The send is awaited inside the using, so the content is disposed only after the
            // request completes.
            using (var content = new MultipartFormDataContent())
            {
                var fileContent = new ByteArrayContent(fileData);
                fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                {
                    FileName = Path.GetFileName(FileName),
                    Name = metaStringContent
                };

                content.Add(fileContent);
                var url = SetUriAndAuthenticationMethod(endpoint, AuthenticationType, JWTToken);
                try
                {
                    response = await client.PostAsync(url, content);
                }
                catch (OperationCanceledException)
                {
                    return new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                }
                catch (Exception ex)
                {
                    return new HttpResponseMessage(HttpStatusCode.Unused);
                }
            }

            return response;
        }

        /// <summary>
        /// For a URL that already has a query: "x?a=1" becomes
        /// "x?a=1&amp;consumer_key=K&amp;consumer_secret=S".
        /// </summary>
        private string AppendKeyAndSecretwithEmail(string url)
        {
            return url + "&consumer_key=" + Key + "&consumer_secret=" + Secret;
        }
        /// <summary>
        /// Starts the query with '?', so the URL passed in must not already contain one.
        /// </summary>
        private string AppendKeyAndSecret(string url)
        {
            return url + "?consumer_key=" + Key + "&consumer_secret=" + Secret;
        }

        #region IDisposable Support
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is skipped once resources are released explicitly.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so disposing twice does nothing more.
            if (disposed)
            {
                return;
            }

            // Code to dispose the managed resources of the class
            if (client is not null)
            {
                client.Dispose();
            }

            disposed = true;
        }

        /// <summary>
        /// Finalizer for Restservice, called by the Garbage Collector
        /// </summary>
        ~RestService()
        {
            Dispose(false);
        }
        #endregion
    }
}
