using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.DTOs;
using TalvoTec.Custom.AccountTemplates.Models;

using System;
using System.Threading.Tasks;
using System.Net;

using static TalvoTec.Custom.AccountTemplates.Helpers.AppUtilities;

namespace TalvoTec.Custom.AccountTemplates.Services
{
    /// <summary>
    /// Static entry points for the device's account lifecycle: registration, sign-in of the
    /// per-device virtual user, token renewal and push-token sync. All state goes through
    /// StaticReferences.
    /// </summary>
    public class Registration
    {
        /// <summary>
        /// Sends the stored password as both Password and ConfirmPassword, so the two always match
        /// for this call.
        /// </summary>
        public static async Task<RegistrationDto> RegisterAsync(UserAccountInfo refUserInfo)
        {

            var result = await StaticReferences.HttpCommsObject.RegisterUser(new RegisterBindingModel()
            {
                Username = refUserInfo.UserName,
                Email = refUserInfo.EmailAddress,
                Password = refUserInfo.Password,
                ConfirmPassword = refUserInfo.Password,
                IsVirtualUser = refUserInfo.IsVirtual
            });

            return result;
        }

        /// <summary>
        /// Returns true only when the virtual user ends up with an application user id saved
        /// locally, either by signing in or by registering. A password failure, a null result or a
        /// failed registration returns false.
        /// </summary>
        public static async Task<bool> RunNewVirtualUserRegistrationSequenceAsync()
        {
            // Mutates the database's virtual account in place; the changes are persisted only on
            // the success paths below.
            var VirtualUserInfo = StaticReferences.DataBase.VirtualUserInfoAccount;
            // The username is derived from the device id, so one device always maps to the same
            // virtual account.
            VirtualUserInfo.UserName = $"{StaticReferences.DeviceID}@{AppConfig.VirtualDomainName}.com";
            VirtualUserInfo.EmailAddress = VirtualUserInfo.UserName;
            VirtualUserInfo.Password = AppConfig.VirtualUserPassword;
            VirtualUserInfo.IsVirtual = true;

            //because the As Virtual user is not existing, therefore there is no JWT so we need to send app token and app password. 
            // because we are sure that the username is not already tie dup we will let the user (connection class) change the JWT but we will tell it to use the supplied username
            var JWTRetrieveResult = await StaticReferences.HttpCommsObject.ValidateUser(new AuthorizeRequestDto()
            {
                AppToken = VirtualUserInfo.UserName,
                AppSecret = VirtualUserInfo.Password!,
                VirtualUserName = VirtualUserInfo.UserName  //this info will not change the token but it will be used inside the asp controller to get a user record by entered username
            },
            "ValidateVirtualUser");

            if (JWTRetrieveResult is not null)
            {
                //JWT Retrieve was successful

                JWTRetrieveResult.AccountValidationCode = JWTRetrieveResult.AccountValidationCode.Split("\"", StringSplitOptions.RemoveEmptyEntries)[0]; //to avoid enum Parse problems because it contains '"' char    

                // A username failure means no account exists yet for this device name, so it is
                // registered here.
                if (JWTRetrieveResult.AccountValidationCode == AccountValidationCodes.UserNameFailure)
                {
                    var registrationResult = await RegisterAsync(VirtualUserInfo);
                    if (registrationResult.StatusCode == HttpStatusCode.OK)
                    {
                        // Throws rather than saving a registered account with no id, which would
                        // leave IsRegistered true with no usable user.
                        if (registrationResult.ApplicationUserId is null)
                            throw new InvalidOperationException("Registration returned no application user id.");
                        VirtualUserInfo.IsRegistered = true;
                        VirtualUserInfo.ApplicationUserId = registrationResult.ApplicationUserId;
                        await StaticReferences.DataBase.UpdateUserInfoAsync(VirtualUserInfo);
                        return true;
                    }
                }
                else if(JWTRetrieveResult.AccountValidationCode == AccountValidationCodes.PasswordFailure)
                {
                    //incorrect username or password
                }
                else if(JWTRetrieveResult.AccountValidationCode == AccountValidationCodes.Success)
                {
                    //we can already retrieve app user id in this step
                    VirtualUserInfo.ApplicationUserId = JWTRetrieveResult.ApplicationUserId;
                    // IsRegistered is not set on this path; only ApplicationUserId is saved.
                    await StaticReferences.DataBase.UpdateUserInfoAsync(VirtualUserInfo);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Posts the push token kept in app state using the main account's JWT. Always returns
        /// true; the post result is not inspected.
        /// </summary>
        public static async Task<bool> SyncUserCloudNotificationTokens()
        {
            var token = StaticReferences.DataBase.MainAppState.RemoteNotificationToken;

            var postInfo = new ModelsSharedProject.DataModels.DTOs.AppDTOs.Notification.UpdateCloudNotificationTokenDTO()
            {
                NewToken = token
            };

            var result = await StaticReferences.HttpCommsObject.PostEntity<ModelsSharedProject.DataModels.DTOs.AppDTOs.Notification.UpdateCloudNotificationTokenDTO>(
                postInfo,
                "Notifications/UpdateCloudNotificationToken",
                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            return true;
        }

        /// <summary>
        /// Keeps an existing token if the server accepts it, unless forceNewToken is set. Otherwise
        /// it requests a new token and saves it.
        /// </summary>
        public static async Task<bool> RunUserJWTSequenceAsync(UserAccountInfo refUser, bool forceNewToken = false)
        {
            // A null token, or forceNewToken, skips validation and goes straight to requesting a
            // new token.
            if (refUser.JWTToken is not null && !forceNewToken)
            {
                //we have a token already so we need to check weather the token is valid or not
                //validate token
                var result = await StaticReferences.HttpCommsObject.ValidateToken("ValidateToken", refUser.JWTToken);

                if (result)
                {
                    return true;
                }

                //else proceed as normal to retrieve a new token    
            }

            var response = await StaticReferences.HttpCommsObject.GetNewToken(refUser.UserName, refUser.Password);
            // On failure the stored token is left unchanged.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return false;
            }
            else
            {
                refUser.JWTToken = response.Token;
                await StaticReferences.DataBase.UpdateUserInfoAsync(refUser);
                return true;

            }
        }
    }
}
