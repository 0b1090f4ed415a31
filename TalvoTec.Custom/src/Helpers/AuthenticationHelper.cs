/*
 * Wraps server calls under the Authorize and Users routes: sending messages and one-time PINs,
 * checking a PIN, and refreshing the signed-in user's roles, branch policies and flags. The
 * message and PIN methods turn a caller's activity indicator on and off and report through that
 * page's alerts. All three PIN senders go through one private method that calls
 * Authorize/{endpoint}/{destination} and returns the response body as an auth GUID, which
 * VerifyOTP later posts together with the typed PIN. PIN and destination calls send the virtual
 * account's token, while role and policy calls send the main account's token.
 * UpdateActiveUserRoles and GetAppBranchPolicies write their results into static StaticReferences
 * fields that other code reads afterwards.
 */
using Newtonsoft.Json;

using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.AccountTemplates.Services;

namespace TalvoTec.Custom.Helpers
{
    public static class AuthenticationHelper
    {
        /// <summary>
        /// Returns true only for a success status, and shows an alert in both cases before
        /// returning.
        /// </summary>
        public static async Task<bool> SendSmsOrEmail(Page DisplayHelper, ActivityIndicator ActivityIndicatorHelper,
            string emailOrPhoneNumber, string message)
        {
            ActivityIndicatorHelper.IsRunning = true;
            string emailOrSms = "";

            // Any contact that fails the phone check is labelled Email, and the label is only used
            // in alert text because both kinds go to the same route.
            if (AppHelper.IsValidPhoneNumber(emailOrPhoneNumber)) emailOrSms = "Sms";
            else emailOrSms = "Email";

            // Contact and message go into the URL path, so they are escaped before sending.
            HttpResponseMessage response =
                await StaticReferences.HttpCommsObject.GetEntity($"Authorize/SendSmsOrEmail/" +
                $"{Uri.EscapeDataString(emailOrPhoneNumber)}/{Uri.EscapeDataString(message)}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            // Stopped before either alert is awaited, so the spinner is not left running behind
            // the alert.
            ActivityIndicatorHelper.IsRunning = false;
            if (response.IsSuccessStatusCode)
            {
                await DisplayHelper.DisplayAlert($"{emailOrSms} Sent", $"{emailOrSms} was sent to contact",
                    "Ok");
                return true;
            }
            await DisplayHelper.DisplayAlert("System Error", "Message could not be sent.\nPlease try later.",
                "Ok");
            return false;
        }

        /// <summary>
        /// The call finishes once the server answers, and its result is not returned to the caller.
        /// The path takes the message first and the destination second, the reverse of
        /// SendSmsOrEmail.
        /// </summary>
        public static async Task SendMessageToDestination(string message, string destination)
        {
            var response = await StaticReferences.HttpCommsObject.GetEntity($"Authorize/SendSmsOrEmailToDestination/" +
                $"{Uri.EscapeDataString(message)}/{Uri.EscapeDataString(destination)}", StaticReferences.DataBase.VirtualUserInfoAccount.JWTToken);
        }

        /// <summary>
        /// send a message to the destinations and ask for the otp
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> SendOtpViaSmsOrEmail(Page DisplayHelper,
            ActivityIndicator ActivityIndicatorHelper, string messageType, string emailOrPhoneNumber)
        {
            // Holds the server's auth GUID, or null when the send call got a non-success status.
            string authGuid = await SendOTPToDestination(ActivityIndicatorHelper, emailOrPhoneNumber);
            // Entry is limited to AppConfig.OTPLength numeric characters, and the type is
            // lowercased into the text, so "Sms" reads "An sms with a PIN code...".
            string otp = await DisplayHelper.DisplayPromptAsync($"{messageType} Sent", $"An {messageType.ToLower()} " +
                $"with a PIN code has been sent to {emailOrPhoneNumber}.\nPlease enter the PIN code below.", "OK", "Cancel",
                null, AppConfig.OTPLength, Keyboard.Numeric, "");
            // DisplayPromptAsync returns null when the user cancels, and the literal text "Cancel"
            // is treated the same way.
            if (otp == null || otp == "Cancel")
                return false;
            return await VerifyOTP(DisplayHelper, ActivityIndicatorHelper, authGuid, otp);
        }

        public static async Task<string> SendUsernameToRegisteredEmail(ActivityIndicator ActivityIndicatorHelper,
            string email)
        {
            // The email becomes the last path segment of Authorize/RecoverUsernameViaEmail.
            return await SendOtpToDestination(ActivityIndicatorHelper, "RecoverUsernameViaEmail", email);
        }

        public static async Task<string> SendOTPToRegisteredDestination(ActivityIndicator ActivityIndicatorHelper,
            string Username, string sendMode)
        {
            // Two path segments are built here, so user1 with "Sms" calls
            // Authorize/GenerateAndSendOtpToRegisteredUser/user1/Sms.
            return await SendOtpToDestination(ActivityIndicatorHelper, "GenerateAndSendOtpToRegisteredUser",
                $"{Username}/{sendMode}");
        }

        public static async Task<string> SendOTPToDestination(ActivityIndicator ActivityIndicatorHelper,
            string MobileNumberOrEmail)
        {
            return await SendOtpToDestination(ActivityIndicatorHelper, "GenerateAndSendOtpToDestination",
                MobileNumberOrEmail);
        }

        /// <summary>
        /// Spaces are stripped from the whole destination before it goes into the path, so "+1 555
        /// 0100" is sent as "+15550100". The indicator is cleared on both paths, and the method
        /// returns the body text on success or null otherwise.
        /// </summary>
        private static async Task<string> SendOtpToDestination(ActivityIndicator ActivityIndicatorHelper,
            string endPoint, string Destination)
        {
            string cleanedDestination = Destination.Replace(" ", string.Empty);
            ActivityIndicatorHelper.IsRunning = true;
            var response =
                await StaticReferences.HttpCommsObject.GetEntity($"Authorize/{endPoint}/" +
                $"{cleanedDestination}", StaticReferences.DataBase.VirtualUserInfoAccount.JWTToken);
            if (response.IsSuccessStatusCode)
            {
                // The body is read before the spinner stops, so the indicator covers the whole
                // request.
                string authGuid = await response.Content.ReadAsStringAsync();
                ActivityIndicatorHelper.IsRunning = false;
                return (authGuid);
            }
            ActivityIndicatorHelper.IsRunning = false;
            return null;
        }

        /// <summary>
        /// Verify otp submitted by end user against otp generated server side 
        /// if the verification is comlpeted successfully, then return true or else --> false
        /// </summary>
        /// <param name="DisplayHelper"></param>
        /// <param name="ActivityIndicator"></param>
        /// <param name="AuthGuid"></param>
        /// <param name="OTP"></param>
        /// <returns></returns>
        public static async Task<bool> VerifyOTP(Page DisplayHelper,
            ActivityIndicator ActivityIndicator, string AuthGuid, string OTP)
        {
            // Pairs the GUID returned when the PIN was sent with the PIN the user typed.
            TwoFADto twoFADto = new TwoFADto
            {
                AuthGuid = AuthGuid,
                OTP = OTP
            };

            ActivityIndicator.IsRunning = true;

            var responseMessage = await StaticReferences.HttpCommsObject.PostEntity
                (twoFADto, $"Authorize/ValidateOTP", StaticReferences.DataBase.VirtualUserInfoAccount.JWTToken);

            // Any success status counts as verified. The alert is awaited before the spinner
            // stops, so the spinner stays on while the alert is open.
            if (responseMessage.IsSuccessStatusCode)
            {
                await DisplayHelper.DisplayAlert("Success", "OTP successfully verified", "OK");
                ActivityIndicator.IsRunning = false;

                return true;
            }
            await DisplayHelper.DisplayAlert("Failure", "OTP verification failed", "OK");

            ActivityIndicator.IsRunning = false;
            return false;
        }

        /// <summary>
        /// Roles are stored and the JWT sequence reruns only when the roles fetch succeeds. The
        /// store, scholar and class-teacher checks then run one after another either way.
        /// </summary>
        public static async Task UpdateActiveUserRoles()
        {
            var response = await StaticReferences.HttpCommsObject.GetEntity("Users/GetUserRoles",
               StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.IsSuccessStatusCode)
            {
                StaticReferences.ActiveUserRoleInfos = JsonConvert.DeserializeObject<List<UserRoleInfo>>
                    (await response.Content.ReadAsStringAsync(), AppConfig.JsonSerializerSettings);
                await Registration.RunUserJWTSequenceAsync(StaticReferences.DataBase.MainUserInfoAccount, true);
            }
            await UpdateOnlineStoreRoles();
            await UpdateReinforcementLearningScholarRoleForUser();
            await UpdateClassTeacherInfoForUser();
        }

        /// <summary>
        /// A null list and an empty list both set ClassTeacherGradeIds to null, so readers see
        /// null, never an empty list, for a user with no class.
        /// </summary>
        public static async Task UpdateClassTeacherInfoForUser()
        {
            var response = await StaticReferences.HttpCommsObject.GetEntity<List<int>>("Users/GetClassTeacherGradeIds",
               StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null && response.Object.Count > 0)
            {
                StaticReferences.ClassTeacherGradeIds = response.Object;
            }
            else StaticReferences.ClassTeacherGradeIds = null;
        }

        /// <summary>
        /// The flag is rewritten on each call, and any non-success status sets it to false.
        /// </summary>
        public static async Task UpdateOnlineStoreRoles()
        {
            var response = await StaticReferences.HttpCommsObject.GetEntity("Users/ValidateStoreAdmin",
                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.IsSuccessStatusCode)
                StaticReferences.IsUserAnOnlineStoreManager = true;
            else StaticReferences.IsUserAnOnlineStoreManager = false;
        }

        /// <summary>
        /// Same pattern as the store check, and the scholar flag is reset to false on any
        /// non-success status.
        /// </summary>
        public static async Task UpdateReinforcementLearningScholarRoleForUser()
        {
            var response = await StaticReferences.HttpCommsObject.GetEntity("Users/ValidateReinforcementScholarRole",
                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.IsSuccessStatusCode)
                StaticReferences.IsUserAScholar = true;
            else StaticReferences.IsUserAScholar = false;
        }

        /// <summary>
        /// The enum goes into the path by its name. A success body that is not integer text makes
        /// Convert.ToInt32 throw FormatException, and a non-success status returns -1.
        /// </summary>
        public static async Task<int> GetBranchIdFromUsage(int modelId, QueryUsageContext usageContext)
        {
            var response = await StaticReferences.HttpCommsObject.GetEntity($"Users/GetBranchIdFromUsageContext" +
                $"/{modelId}/{usageContext}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.IsSuccessStatusCode)
                return Convert.ToInt32(await response.Content.ReadAsStringAsync());
            return -1;
        }

        /// <summary>
        /// A branch user gets a policy map, and a non-branch user gets an allowed-module list
        /// instead. The resulting flags are then saved to the local account.
        /// </summary>
        public static async Task GetAppBranchPolicies()
        {
            var policiesHttpResponse = await StaticReferences.HttpCommsObject
                .GetEntity<List<AppPolicy>>("Users/GetAppPoliciesForAllUserBranches", 
                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            // A user with no branch (an empty list) is a non-branch user.
            if (policiesHttpResponse.Object != null && policiesHttpResponse.Object.Count > 0)
            {
                // ToDictionary throws ArgumentException if two policies share a BranchId.
                StaticReferences.CurrentBranchAppPolicies =
                    policiesHttpResponse.Object.ToDictionary(o => o.BranchId);
                StaticReferences.IsUserANonBranchUser = false;
            }
            else
            {
                var moduleHttpResponse = await StaticReferences.HttpCommsObject
                    .GetEntity<List<int>>("Users/GetAllowedModulesForNonBranchUsers",
                    StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
                // A null module list leaves any earlier AllowedModulesForNonBranchUsers value in
                // place.
                if (moduleHttpResponse.Object != null)
                {
                    StaticReferences.AllowedModulesForNonBranchUsers = moduleHttpResponse.Object;
                }
                StaticReferences.IsUserANonBranchUser = true;
            }

            // The static flags are copied onto the stored account and saved, so they persist in
            // the local database.
            var account = StaticReferences.DataBase.MainUserInfoAccount;
            account.IsNonBranchUser = StaticReferences.IsUserANonBranchUser;
            // Branch policies come for the branches of the user's roles.
            account.DoRolesExist = !StaticReferences.IsUserANonBranchUser;

            await StaticReferences.DataBase.UpdateUserInfoAsync(account);
        }
    }
}
