/*
 * Wraps a RestService in typed calls for authorization checks, user validation, registration,
 * token retrieval and generic entity CRUD against a REST API. Each method picks an authentication
 * mode, sends the request through restService and turns the HttpResponseMessage into a bool, a DTO
 * carrying the status code, or the raw response. The mode is the instance's AuthenticationMethod
 * unless a per-call override is passed, while the authorization calls use AppIDAndSecret. The
 * authorization calls let transport exceptions reach the caller, whereas most entity helpers
 * swallow them and return null or a DTO with ExpectationFailed. UpdateCredentials keeps the
 * credentials held here and in restService in step.
 */
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.DTOs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UtilitiesNET;

namespace ClientLibrariesNET
{
    public class HttpComms
    {
        /// <summary>
        /// Set by the URL-taking constructors; every request method sends through it.
        /// </summary>
        private RestService restService;

        private string ConsumerKey { get; set; }
        private string ConsumerPassword { get; set; }
        /// <summary>
        /// Default auth mode for the entity methods. PostEntity, PutEntity, DeleteEntity and
        /// GetEntities let a per-call requestedAuthMethod replace it, while the Authorize and
        /// Account calls pass AppIDAndSecret or JWT explicitly.
        /// </summary>
        public AuthenticationTypes AuthenticationMethod { get; set; }

        public HttpComms(AuthenticationTypes authType)
        {
            AuthenticationMethod = authType;
        }

        public HttpComms(string Url, AuthenticationTypes authType) : this(authType)
        {
            restService = new RestService(Url);
        }

        /// <summary>
        /// The key and password are kept locally and also passed to the RestService created here.
        /// </summary>
        public HttpComms(string Url, string InConsumerKey, string InConsumerPassword, AuthenticationTypes authType) : this(authType)
        {
            ConsumerKey = InConsumerKey;
            ConsumerPassword = InConsumerPassword;
            restService = new RestService(Url, ConsumerKey, ConsumerPassword);
        }

        /// <summary>
        /// Changes both the local copies and restService so later requests use the new pair; a
        /// URL-taking constructor must have run first, since restService is otherwise unset.
        /// </summary>
        public void UpdateCredentials(string key, string secret)
        {
            ConsumerKey = key;
            ConsumerPassword = secret;
            restService.UpdateCredentials(key, secret);
        }

        /// <summary>
        /// Sends a GET to Authorize/{endpoint} with AppIDAndSecret auth. Only a 200 counts as true,
        /// so other success codes such as 204 return false.
        /// </summary>
        public async Task<bool> CheckForUsername(string endpoint)
        {
            HttpResponseMessage res;
            try
            {
                res = await restService.GETItem("Authorize/" + endpoint, AuthenticationTypes.AppIDAndSecret);
            }
            catch (Exception)
            {
                throw;
            }

            if (res.StatusCode == HttpStatusCode.OK)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any success status deserializes the body. Any failure status yields AuthorizationFailure
        /// with a null user id, so a 401 and a 500 look the same to the caller.
        /// </summary>
        public async Task<UserValidationDto> ValidateUser(AuthorizeRequestDto AuthorizationObject, string endpoint = "ValidateUser")
        {
            HttpResponseMessage res;
            try
            {
                res = await restService.POSTObject(AuthorizationObject, "Authorize/" + endpoint, AuthenticationTypes.AppIDAndSecret);
            }
            catch (Exception)
            {
                throw;
            }

            if (res.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<UserValidationDto>(await res.Content.ReadAsStringAsync(), AppConfig.JsonSerializerSettings);
            }

            return new UserValidationDto() { AccountValidationCode = AccountValidationCodes.AuthorizationFailure, ApplicationUserId = null };
        }

        public async Task<RegistrationDto> RegisterUser(RegisterBindingModel RegisterationObject)
        {
            HttpResponseMessage res;
            try
            {
                res = await restService.POSTObject(RegisterationObject, "Account/Register", AuthenticationTypes.AppIDAndSecret);
            }
            catch(Exception)
            {
                throw;
            }

            if (res.IsSuccessStatusCode)
            {
                // The HTTP status is copied onto the deserialized DTO. On failure only the status
                // is set, so callers should check StatusCode before reading other fields.
                RegistrationDto reg = JsonConvert.DeserializeObject<RegistrationDto>(await res.Content.ReadAsStringAsync(), AppConfig.JsonSerializerSettings);
                reg.StatusCode = res.StatusCode;
                return reg;
            }

            return new RegistrationDto() { StatusCode = res.StatusCode };
        }

        /// <summary>
        /// Uses the same 200-only check as CheckForUsername, but authenticates with the supplied
        /// JWT instead of app credentials.
        /// </summary>
        public async Task<bool> ValidateToken(string endpoint, string JWT)
        {
            HttpResponseMessage res;
            try
            {
                res = await restService.GETItem("Authorize/" + endpoint, AuthenticationTypes.JWT, JWT);
            }
            catch (Exception)
            {
                throw;
            }

            if (res.StatusCode == HttpStatusCode.OK)
            {
                return true;
            }

            return false;
        }

        public async Task<TokenDto> GetNewToken(string consumerKey, string consumerPassword)
        {
            // Built from the arguments, not from the stored ConsumerKey and ConsumerPassword, so a
            // token can be requested for any key and password pair.
            AuthorizeRequestDto AuthorizationObject = new AuthorizeRequestDto() { AppToken = consumerKey, AppSecret = consumerPassword };

            HttpResponseMessage res;
            try
            {
                res = await restService.POSTObject(AuthorizationObject, "Authorize/RequestJWT", AuthenticationTypes.AppIDAndSecret);
            }
            catch (Exception)
            {
                throw;
            }

            if (res.IsSuccessStatusCode)
            {
                 TokenDto toke = JsonConvert.DeserializeObject<TokenDto>(await res.Content.ReadAsStringAsync(), AppConfig.JsonSerializerSettings);
                toke.StatusCode = res.StatusCode;
                return toke;
            }

            return new TokenDto() { StatusCode = res.StatusCode };
        }

        public async Task<GenericEntityDto<T2>> PostEntityGetEntity<T1, T2>(T1 Entity, string endpoint, string Token = null, AuthenticationTypes? requestedAuthMethod = null)
        {
            HttpResponseMessage res = await PostEntity(Entity, endpoint, Token, requestedAuthMethod);
            // PostEntity returns null when the transport throws. That case is reported as
            // ExpectationFailed, so transport failures still produce a DTO rather than null.
            if (res == null)
            {
                return new GenericEntityDto<T2> { StatusCode = HttpStatusCode.ExpectationFailed };
            }
            return await ExtractGenericEntityFromResponse<T2>(res);
        }

        public async Task<HttpResponseMessage> PostEntity<T>(T Entity, string endpoint, string Token = null, AuthenticationTypes? requestedAuthMethod = null)
        {
            try
            {
                AuthenticationTypes authType = AuthenticationMethod;
                // The override applies to this call only. For example, with a JWT default and
                // AppIDAndSecret requested, this request goes out with AppIDAndSecret.
                if (requestedAuthMethod != null)
                {
                    authType = (AuthenticationTypes)requestedAuthMethod;
                }
                return await restService.POSTObject(Entity, endpoint, authType, Token);
            }
            catch (Exception)
            {
                // Any exception becomes null, so callers must null-check before reading the
                // response.
                return null;
            }
        }

        public async Task<HttpResponseMessage> PutEntity<T>(T Entity, string endpoint, string Token = null, AuthenticationTypes? requestedAuthMethod = null)
        {
            try
            {
                AuthenticationTypes authType = AuthenticationMethod;
                if (requestedAuthMethod != null)
                {
                    authType = (AuthenticationTypes)requestedAuthMethod;
                }
                return await restService.PUTObject(Entity, endpoint, authType, Token);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<HttpResponseMessage> DeleteEntity(string endpoint, string Token = null, AuthenticationTypes? requestedAuthMethod = null)
        {
            try
            {
                AuthenticationTypes authType = AuthenticationMethod;
                if (requestedAuthMethod != null)
                {
                    authType = (AuthenticationTypes)requestedAuthMethod;
                }
                return await restService.DELETEObject(endpoint, authType, Token);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<HttpResponseMessage> PostFile(string Filename, byte[] FileData, string endpoint, string metaStringContent, string Token = null)
        {
            try
            {
                // Always sends with the instance's AuthenticationMethod, because this method takes
                // no per-call override.
                return await restService.UploadFile(Filename, FileData, endpoint, metaStringContent, AuthenticationMethod, Token);
            }
            catch(Exception)
            {
                return null;
            }
        }

        public async Task<HttpResponseMessage> GetEntityAnonymously(string endpoint)
        {
            try
            {
                // Sends with AppIDAndSecret whatever AuthenticationMethod is, and with no token.
                return await restService.GETItem(endpoint, AuthenticationTypes.AppIDAndSecret);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<HttpResponseMessage> GetEntity(string endpoint, string Token = null)
        {
            try
            {
                return await restService.GETItem(endpoint, AuthenticationMethod, Token);
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the raw body string without deserializing it. A failure status gives that status
        /// with a null Object, and an exception from the request or the read gives
        /// ExpectationFailed.
        /// </summary>
        public async Task<GenericEntityDto<string>> GetEntityAsJSON(string endpoint, string Token = null)
        {
            HttpResponseMessage res;
            try
            {
                res = await restService.GETItem(endpoint, AuthenticationMethod, Token);
                if (res.IsSuccessStatusCode)
                {
                    string r = await res.Content.ReadAsStringAsync();
                    return new GenericEntityDto<string>() { StatusCode = res.StatusCode, Object = r };
                }

                return new GenericEntityDto<string>() { StatusCode = res.StatusCode };
            }
            catch (Exception)
            {
                // Return a dto representing the error that occurred
                return new GenericEntityDto<string> { StatusCode = HttpStatusCode.ExpectationFailed };
            }
        }

        public async Task<GenericEntityDto<T>> GetEntity<T>(string endpoint, string Token = null)
        {
            try
            {
                // Exceptions from the GET and from deserialization inside
                // ExtractGenericEntityFromResponse are both mapped to ExpectationFailed.
                return await ExtractGenericEntityFromResponse<T>(await restService.GETItem(endpoint, AuthenticationMethod, Token));
            }
            catch (Exception)
            {
                // Return a dto representing the error that occurred
                return new GenericEntityDto<T> { StatusCode = HttpStatusCode.ExpectationFailed };
            }
        }

        /// <summary>
        /// Static, so it can be applied to any response. It deserializes with the shared AppConfig
        /// settings only on a success status, and a failure status leaves Object at its default.
        /// Deserialization errors propagate to the caller.
        /// </summary>
        public static async Task<GenericEntityDto<T>> ExtractGenericEntityFromResponse<T>(HttpResponseMessage res)
        {
            if (res.IsSuccessStatusCode)
            {
                T a = JsonConvert.DeserializeObject<T>(await res.Content.ReadAsStringAsync(), AppConfig.JsonSerializerSettings);
                return new GenericEntityDto<T>() { StatusCode = res.StatusCode, Object = a };
            }

            return new GenericEntityDto<T>() { StatusCode = res.StatusCode };
        }

        public async Task<GenericEntitiesDto<T>> GetEntities<T>(string endpoint, string Token = null, AuthenticationTypes? requestedAuthMethod = null)
        {
            try
            {
                AuthenticationTypes authType = AuthenticationMethod;
                if (requestedAuthMethod != null)
                {
                    authType = (AuthenticationTypes)requestedAuthMethod;
                }
                HttpResponseMessage res = await restService.GETItem(endpoint, authType, Token);
                if (res.IsSuccessStatusCode)
                {
                    // The body must be a JSON array, since it is read as List<T>.
                    List<T> a = JsonConvert.DeserializeObject<List<T>>(await res.Content.ReadAsStringAsync(), AppConfig.JsonSerializerSettings);
                    return new GenericEntitiesDto<T>() { StatusCode = res.StatusCode, Objects = a };
                }

                return new GenericEntitiesDto<T>() { StatusCode = res.StatusCode };
            }
            catch (Exception)
            {
                // Unlike the other entity getters, exceptions propagate here rather than being
                // turned into a status.
                throw;
            }
        }
    }
}
