/*
 * Runs the whole first-use setup from login details passed in as Shell query parameters, with a
 * six-step progress page as the only visible step. On navigation it checks the email-or-phone and
 * password, registers a new account when the username check returns true, logs in, makes sure a
 * server user row exists, stores the credentials and app state locally, refreshes roles and
 * policies, and then opens the professional profile page modally. Each failure shows an alert and
 * stops. The steps must run in this order because each one uses the token, id or row key that the
 * one before it produced.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.AccountTemplates.Views;
using TalvoTec.Custom.AccountTemplates.Views.StoryBoards.FirstUse;
using TalvoTec.Custom.Interfaces;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs;
using System.Collections.ObjectModel;
using ModelsSharedProject.DataModels.Custom.Enums;
using System.Net;
using TalvoTec.Custom.Helpers;

namespace TalvoTec.Custom.Pages.StoryBoards;

/// <summary>
/// Shell navigation sets these four properties from the named query keys.
/// </summary>
[QueryProperty(nameof(IsAttemptingExternalProviderLogin), "externalProviderLogin")]
[QueryProperty(nameof(ExternalLoginProviderName), "scheme")]
[QueryProperty(nameof(ExternalLoginStartupProviderEmail), "email")]
[QueryProperty(nameof(ExternalLoginStartupProviderPassword), "password")]
public class SimpleStartupStoryBoardPage : StartupStoryBoardPage
{
    /// <summary>
    /// Step is called six times on the full success path, matching the count of 6 given to the
    /// constructor.
    /// </summary>
    private SetupProgressPage progressPage;
    public bool IsAttemptingExternalProviderLogin { get; set; }
    public string? ExternalLoginProviderName { get; set; }
    public string? ExternalLoginStartupProviderEmail { get; set; }
    public string? ExternalLoginStartupProviderPassword { get; set; }

    public SimpleStartupStoryBoardPage() : base()
    {
        // Both ends of the story board lose their buttons, so the user cannot leave the progress
        // page by hand.
        FirstBackButtonVisible = false;
        LastNextButtonVisible = false;

        progressPage = new SetupProgressPage(6);

        PageCollection = new ObservableCollection<IStoryBoardPage>() { progressPage };
    }

    protected override async void StartupStoryBoardPage_NavigatedTo(object? sender, NavigatedToEventArgs e)
    {
        await Task.Delay(100);
        bool enough = true;
        string? potentialUsername = "";
        string? number = null;
        string? passCode = "";

        // A fixed trial credential pair skips registration altogether; the base flow builds its
        // login, role and user pages instead, with the last Next shown.
        if (ExternalLoginStartupProviderEmail == "TrialRole@onlinestore.example" && ExternalLoginStartupProviderPassword == "TRIAL_ROLE_PASSWORD")
        {
            LastNextButtonVisible = true;
            base.StartupStoryBoardPage_NavigatedTo(sender, e);
            return;
        }

        // && binds tighter than ||, so the check fails when the value is neither a valid email nor
        // a valid phone, or when the password is null even if the email is valid.
        if (!AppHelper.IsValidEmailAddress(ExternalLoginStartupProviderEmail) && !AppHelper.IsValidPhoneNumber(ExternalLoginStartupProviderEmail) || ExternalLoginStartupProviderPassword == null)
        {
            await Shell.Current.DisplayAlert("Error", "Invalid login or registration details. Please restart the app and try again.", "OK");
            return;
        }

        potentialUsername = ExternalLoginStartupProviderEmail;
        passCode = ExternalLoginStartupProviderPassword;
        if (AppHelper.IsValidPhoneNumber(potentialUsername))
        {
            number = potentialUsername;
            potentialUsername = potentialUsername + "@" + AppConfig.VirtualDomainName + ".com";
        }

        progressPage.Step();
        if (enough)
        {
            progressPage.Step();

            // Registration happens only when this check returns true; otherwise the flow goes
            // straight to login with the given credentials.
            if (await StaticReferences.HttpCommsObject.CheckForUsername("CheckIfUsernameExists/" + potentialUsername))
            {
                // A blank local record is created here, and CheckAndCreateUserId fills it in after
                // the server returns the new ApplicationUserId.
                var refUserInfo = new UserAccountInfo();
                StaticReferences.DataBase.CreateUserInfoAsync(refUserInfo);                

                // The same value serves as username and email, so for phone logins it is the
                // made-up address.
                var pr = new RegisterBindingModel
                {
                    Username = potentialUsername,
                    Email = potentialUsername,
                    Password = passCode,
                    ConfirmPassword = passCode,
                    IsVirtualUser = false
                };

                var registrationResult = await StaticReferences.HttpCommsObject.RegisterUser(pr);

                if (registrationResult.StatusCode == HttpStatusCode.OK)
                {
                    // An OK response with no user id is treated as the username being taken.
                    if (registrationResult.ApplicationUserId == null)
                    {
                        await Shell.Current.DisplayAlert("Registration Failed 1", "Username unavailable. Please use a different username.", "OK");
                        return;

                    }
                    else
                    {
                        // The token is needed because CheckAndCreateUserId posts Users/AddUser
                        // with it; a failed token request returns without an alert.
                        var tokenresult = await StaticReferences.HttpCommsObject.GetNewToken(potentialUsername, passCode);
                        if(tokenresult.StatusCode != HttpStatusCode.OK)
                        {
                            return;
                        }                        

                        var enough_one = await CheckAndCreateUserId(refUserInfo, registrationResult.ApplicationUserId, tokenresult.Token);
                        if (!enough_one)
                        {
                            await Shell.Current.DisplayAlert("Registration Failure 2", "System error, could not create user Id. Please try again later.", "OK");
                            return;
                        }
                    }
                }
                else
                {
                    await Shell.Current.DisplayAlert("Registration Failure 3", "System error. Please try again later.", "OK");
                    return;
                }
            }

            progressPage.Step();
            // Runs for both newly registered and existing accounts, and only success continues the
            // setup.
            if (await LoginPage.RunLogInSequence(potentialUsername, passCode, true, IsAttemptingExternalProviderLogin, true, ExternalLoginProviderName))
            {
                progressPage.Step();

                var refUserInfo = StaticReferences.DataBase.MainUserInfoAccount;
                
                // UserTablePK holds the server row key as text. A value of -1 triggers creating
                // the row with the stored id and token, any other number passes through, and text
                // that is not a number aborts.
                if (int.TryParse(refUserInfo.UserTablePK, out int prn))
                {
                    if (prn == -1)
                    {
                        var enough_one = await CheckAndCreateUserId(refUserInfo, refUserInfo.ApplicationUserId, refUserInfo.JWTToken);

                        if (!enough_one)
                        {
                            await Shell.Current.DisplayAlert("Registration Failure 4", "System error, could not create user Id. Please try again later.", "OK");
                            return;
                        }

                    }
                }
                else
                {
                    await Shell.Current.DisplayAlert("Registration Failure 5", "System error, could not create user Id. Please try again later.", "OK");
                    return;
                }

                // Overwrites the local record with the credentials just used. MobileNumber stays
                // null for email logins, while the phone is marked verified either way.
                refUserInfo.UserName = potentialUsername;
                refUserInfo.Password = passCode;
                refUserInfo.HasPhoneNoBeenVerified = true;
                refUserInfo.MobileNumber = number;
                refUserInfo.EmailAddress = potentialUsername;
                refUserInfo.StayLoggedIn = true;
                await StaticReferences.DataBase.UpdateUserInfoAsync(refUserInfo);

                // For phone logins only, the password is posted as a UserRoleCode to the endpoint
                // for updating roles by code and number.
                var urc = new UserRoleCode
                {
                    Code = passCode
                };

                if (number != null)
                {
                    await StaticReferences.HttpCommsObject.PostEntity<UserRoleCode>(urc, "Users/UpdateMultipleUserRolesViaCodeAndNumber/" + number, StaticReferences.DataBase.MainUserInfoAccount.JWTToken, null);
                }
                progressPage.Step();                

                // These run after the role-code post, so any roles it changed on the server can be
                // fetched here.
                await AuthenticationHelper.GetAppBranchPolicies();
                await AuthenticationHelper.UpdateActiveUserRoles();

                // Marks first use finished by setting the shell's final state and both
                // initial-page flags. These are saved before the starting-page settings and the
                // shell view are refreshed.
                StaticReferences.MainAppShell.IsFinalState = true;
                var state = StaticReferences.DataBase.MainAppState;
                
                state.HasInitialRolesPageBeenCrossed = true;
                state.HasInitialAccountPageBeenCrossed = true;
                
                await StaticReferences.DataBase.UpdateAppStateLocallyAsync(state);
                progressPage.Step();                

                StaticReferences.UpdateAppStartingPageSettings();

                StaticReferences.MainAppShell.UpdateShellView();
                // The optional professional profile ends the first use (App loads the main page when it is skipped or created).
                await Shell.Current.Navigation.PushModalAsync(new TalvoTec.Pages.StoryBoards.FirstUse.ProfessionalAccountPage(true));
            }
            else
            {
                await Shell.Current.DisplayAlert("Login Failure 1", "System error, could not login to your account. Please try again later.", "OK");
                return;
            }
        }
        else
        {
            await Shell.Current.DisplayAlert("Incorrect Code", "Please restart the app and enter a valid code.", "Ok");
        }
    }

    /// <summary>
    /// Marks the local record registered and saves the id first, then posts a new User with empty
    /// details and a Family guid of length 12. On OK the response body, read as text, becomes
    /// UserTablePK and is saved. Any other status returns false, but IsRegistered and the id stay
    /// saved.
    /// </summary>
    private static async Task<bool> CheckAndCreateUserId(UserAccountInfo refUserInfo, string applicationUserId, string JWToken)
    {
        refUserInfo.IsRegistered = true;
        refUserInfo.ApplicationUserId = applicationUserId;
        await StaticReferences.DataBase.UpdateUserInfoAsync(refUserInfo);

        var us = new User
        {
            PersonalDetail = new PersonalDetail(),
            Address = new Address(),
            Family = new Family
            {
                FamilyGuid = AuthorizedAppRoles.GenerateOTP(12),
            },
            ApplicationUserId = refUserInfo.ApplicationUserId,
            LastNotificationDateTime = DateTime.Now,
            ExternalLoginProvider = null
        };        

        var resp = await StaticReferences.HttpCommsObject.PostEntity<User>(us, "Users/AddUser", JWToken, AuthenticationTypes.Client);

        if (resp.StatusCode == HttpStatusCode.OK)
        {
            refUserInfo.UserTablePK = await resp.Content.ReadAsStringAsync();
            await StaticReferences.DataBase.UpdateUserInfoAsync(refUserInfo);
            return true;
        }
        else
        {
            return false;
        }
    }
}
