/*
 * Runs the sign-in and sign-up screen: two sub-views sit in two borders, only one is visible, and
 * a label toggles between them. Both button handlers disable the inputs, check the form, may
 * confirm the identifier with a one-time code by email or SMS, and then call the server.
 * Registration ends by copying its credentials into the login entries and calling the login
 * handler itself. The static RunLogInSequence does the server check, the local account update and
 * the role fetches after login; the login button, the page's first load and BackgroundLogin all
 * use it. Static IsLoggedIn and firstLoad are shared by every page instance, while
 * IsAttemptingExternalLogin and IsAutoLoginAfterRegistration decide which checks each pass skips.
 */
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.AccountTemplates.Services;

using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Authentication;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;


namespace TalvoTec.Custom.AccountTemplates.Views;


public partial class LoginPage : ContentPage, IStandAloneAndStoryBoardPage
{
    /// <summary>
    /// The constructor places this in mainFrame1, and its LoginButton click runs
    /// LoginButton_Clicked.
    /// </summary>
    protected LoginSubView logInSubView = new();

    /// <summary>
    /// The constructor places this in mainFrame2, and its RegisterButton click runs
    /// RegisterButton_Clicked.
    /// </summary>
    protected RegistrationSubView registrationSubView = new();

    /// <summary>
    /// Static, so every LoginPage sees the same value. Only a successful RunLogInSequence sets it,
    /// and LogOff clears it. ContentPage_Loaded and BackgroundLogin skip a new login while it is
    /// true.
    /// </summary>
    public static bool IsLoggedIn { get; set; } = false;

    /// <summary>
    /// Points at whichever border is visible. SwitchView and IsRegistrationViewActive read its
    /// Content, so EnableLoginView or EnableRegistrationView must run before either of them.
    /// </summary>
    Border? mainFrame = null;

    /// <summary>
    /// Scheme name taken from the external provider result. It is passed to RunLogInSequence and
    /// reset to null after every login attempt.
    /// </summary>
    string? ExternalProviderName = null;

    /// <summary>
    /// Set by ExternalLoginProvider_ExternalProviderUpdated. While it is true, registration skips
    /// the form error check and the one-time code, and login skips the one-time code.
    /// </summary>
    bool IsAttemptingExternalLogin = false;

    /// <summary>
    /// When true, login requires a one-time code, does not raise LoginComplete from the button
    /// path, and navigates through GetTargetPageOnLogInSuccess on success.
    /// </summary>
    protected bool IsInitialLoginPage = false;

    /// <summary>
    /// Set just before registration calls LoginButton_Clicked, so that pass skips a second one-time
    /// code. The login handler clears it right after that check.
    /// </summary>
    bool IsAutoLoginAfterRegistration = false;
    /// <summary>
    /// Receives the validated email or mobile number. When it is null, the validation callbacks
    /// store nothing.
    /// </summary>
    protected AuthenticationParameters? _authenticationParameters = null;

    private ExternalLoginProviders? SelectedLoginProvider { get => ExternalLoginProvider.SelectedLoginProvider; }

    /// <summary>
    /// These static events are raised with a null sender and null arguments, so subscribers cannot
    /// rely on either.
    /// </summary>
    public static event EventHandler? LoginComplete;
    public static event EventHandler? MobileNumberValidated;
    public static event EventHandler? EmailValidated;

    public LoginPage()
	{
        InitializeComponent();
        ExternalLoginProvider.UpdateDisplay(true);
        // DisplayHelper is the page itself, so alerts raised through it appear on this page.
        DisplayHelper = this;
        ActivityIndicatorHelper = mainActivityIndicator;

        // Content must be assigned before EnableLoginView, because SwitchView compares
        // mainFrame.Content with the sub-views.
        mainFrame1.Content = logInSubView;
        mainFrame2.Content = registrationSubView;

        EnableLoginView();

        // The handlers are attached once, here. The registration flow and the external provider
        // also call the same handlers directly.
        logInSubView.LoginButton!.Clicked += LoginButton_Clicked;
        registrationSubView.RegisterButton!.Clicked += RegisterButton_Clicked;
        registrationSubView.InfoImageTappedEvent += RegistrationSubView_InfoImageTappedEvent;
    }
    private async void RegistrationSubView_InfoImageTappedEvent(object? sender, EventArgs e)
    {
        await DisplayHelper!.DisplayAlert("Registration Info", "Username can be an email address or mobile number\n\nPassword needs to be atleast 6 characters long", "OK");
    }
    /// <summary>
    /// Decides which form an external provider result fills in.
    /// </summary>
    private bool IsRegistrationViewActive { get => mainFrame!.Content == registrationSubView; }

    public Page? DisplayHelper { get; set; }
    public ActivityIndicator? ActivityIndicatorHelper { get; set; }

    /// <summary>
    /// Refreshes the app shell. This is the default action after a successful login from the
    /// initial page.
    /// </summary>
    public void AssignAccountsPage()
    {
        StaticReferences.MainAppShell.UpdateShellView();
    }

    private void EnableLoginView()
    {
        mainFrame1.IsVisible = true;
        mainFrame2.IsVisible = false;

        mainFrame = mainFrame1;

        // The label names the other view, the one a tap will switch to.
        SwitchLabel.Text = "Create an account.";
    }

    private void EnableRegistrationView()
    {
        mainFrame1.IsVisible = false;
        mainFrame2.IsVisible = true;

        mainFrame = mainFrame2;

        SwitchLabel.Text = "Log into an existing account";
    }

    /// <summary>
    /// Switches by comparing the visible border's content; if it holds neither sub-view, nothing
    /// changes. Registration also calls this after the server accepts the account, to return to the
    /// login form.
    /// </summary>
    public void SwitchView()
    {
        if (mainFrame!.Content == logInSubView)
        {
            EnableRegistrationView();
        }
        else if (mainFrame!.Content == registrationSubView)
        {
            EnableLoginView();
        }
    }

    public void SwitchLabel_Tapped(object? sender, EventArgs e)
    {
        SwitchView();
    }

    /// <summary>
    /// Disables the external provider control and every argument that is a View; other arguments,
    /// including a null sender, are ignored.
    /// </summary>
    private void FreezeUI(params object[] views)
    {
        ExternalLoginProvider.IsEnabled = false;
        foreach (var v in views)
        {
            if (v is View view)
                view.IsEnabled = false;
        }
    }

    /// <summary>
    /// Reverses FreezeUI. Every early return in the handlers calls it with the same arguments so
    /// the form is usable again.
    /// </summary>
    private void UnFreezeUI(params object[] views)
    {
        ExternalLoginProvider.IsEnabled = true;
        foreach (var v in views)
        {
            if (v is View view)
                view.IsEnabled = true;
        }
    }

    /// <summary>
    /// An async void handler: callers cannot await it or catch its exceptions, and both the
    /// external provider path and the registration flow start it without waiting.
    /// </summary>
    public async void RegisterButton_Clicked(object? sender, EventArgs e)
    {
        FreezeUI(sender, registrationSubView);
        await Animator.SpongeEffect(sender);

        // External registrations skip the form error check because
        // ExternalLoginProvider_ExternalProviderUpdated filled the entries from the provider
        // result.
        if (!IsAttemptingExternalLogin)
        {
            if (await registrationSubView.CheckForError(DisplayHelper!))
            {
                UnFreezeUI(sender, registrationSubView);
                return;
            }
        }
        string emailOrPhoneNumber = registrationSubView.RegistrationUserNameEntry.Text, emailOrPhoneNumber2 = emailOrPhoneNumber;
        if (AppHelper.IsValidPhoneNumber(emailOrPhoneNumber2) && !IsAttemptingExternalLogin)
        {
            emailOrPhoneNumber2 = $"{emailOrPhoneNumber2}@{AppConfig.VirtualDomainName}.com";
        }
        // A false result stops registration with an alert.
        var usernameExists = await StaticReferences.HttpCommsObject.CheckForUsername($"CheckIfUsernameExists/{emailOrPhoneNumber2}");
        if (!usernameExists)
        {
            await DisplayHelper!.DisplayAlert("Username unavailable", $"This username is already registered.\nIf you forgot your password please tap forgot details.", "Ok");
            UnFreezeUI(sender, registrationSubView);
            return;
        }

        bool IsUsernameAnEmailAddress = false;

        // External logins count as email-validated without a one-time code. Otherwise
        // ValidateCredentials sends a code and reports whether the username was an email.
        if (IsAttemptingExternalLogin)
        {
            EmailValidationComplete(emailOrPhoneNumber);
            IsUsernameAnEmailAddress = true;
        }
        else
        {
            var resultState = await ValidateCredentials(emailOrPhoneNumber);
            if (!resultState.Item1)
            {
                UnFreezeUI(sender, registrationSubView);
                return;
            }
            IsUsernameAnEmailAddress = resultState.Item2;
        }
        ActivityIndicatorHelper!.IsRunning = true;

        UserAccountInfo userInfo = new();

        StaticReferences.DataBase!.CreateUserInfoAsync(userInfo);

        userInfo.UserName = registrationSubView.RegistrationUserNameEntry.Text;
        userInfo.Password = registrationSubView.RegistrationPasswordEntry.Text;

        // Phone usernames get the same domain suffix as in the server check, so the stored
        // UserName matches the name the later login sends.
        if (!IsUsernameAnEmailAddress)
        {
            userInfo.UserName = $"{userInfo.UserName}@{AppConfig.VirtualDomainName}.com";
            userInfo.HasPhoneNoBeenVerified = true;
            userInfo.MobileNumber = emailOrPhoneNumber;
        }
        else
        {
            userInfo.HasEmailBeenVerified = true;
            userInfo.EmailAddress = emailOrPhoneNumber;
        }

        userInfo.EmailAddress = userInfo.UserName;

        // Registration continues there and, on full success, runs straight into a login.
        await RegisterUserOnlineAsync(userInfo);

        UnFreezeUI(sender, registrationSubView);
    }

    /// <summary>
    /// Returns a pair: whether the code step succeeded, and whether the username is an email. Text
    /// that is neither a valid email nor a valid phone number returns (false, false) without
    /// sending anything. Only the email branch can set the second value.
    /// </summary>
    private async Task<Tuple<bool, bool>> ValidateCredentials(string emailOrPhoneNumber)
    {
        bool result = false;
        bool IsUsernameAnEmailAddress = false;
        if (AppHelper.IsValidEmailAddress(emailOrPhoneNumber))
        {
            result = await AuthenticationHelper.SendOtpViaSmsOrEmail(DisplayHelper!, ActivityIndicatorHelper!, "Email", emailOrPhoneNumber);
            if (result)
            {
                EmailValidationComplete(emailOrPhoneNumber);
                IsUsernameAnEmailAddress = true;
            }
        }
        else if (AppHelper.IsValidPhoneNumber(emailOrPhoneNumber))
        {
            result = await AuthenticationHelper.SendOtpViaSmsOrEmail(DisplayHelper!, ActivityIndicatorHelper!, "Sms", emailOrPhoneNumber);
            if (result)
            {
                PhoneNumberValidationComplete(emailOrPhoneNumber);
            }
        }

        return Tuple.Create(result, IsUsernameAnEmailAddress);
    }

    /// <summary>
    /// Stores the number. It raises MobileNumberValidated only when the parameters exist and this
    /// is the initial login page.
    /// </summary>
    private void PhoneNumberValidationComplete(string emailOrPhoneNumber)
    {
        if (_authenticationParameters is not null)
        {
            _authenticationParameters.MobileNumber = emailOrPhoneNumber;
            if (IsInitialLoginPage && MobileNumberValidated is not null)
            {
                MobileNumberValidated.Invoke(null, null);
            }
        }
    }

    /// <summary>
    /// Unlike the phone version, this raises EmailValidated even when _authenticationParameters is
    /// null.
    /// </summary>
    private void EmailValidationComplete(string emailOrPhoneNumber)
    {
        if (_authenticationParameters is not null)
        {
            _authenticationParameters.EmailAddress = emailOrPhoneNumber;
        }
        if (IsInitialLoginPage && EmailValidated is not null)
        {
            EmailValidated.Invoke(null, null);
        }
    }

    /// <summary>
    /// Order of steps: register, take a token with the new credentials, save the local record, then
    /// post a new User authorized by that token. An OK status with no ApplicationUserId is treated
    /// as a taken username.
    /// </summary>
    private async Task RegisterUserOnlineAsync(UserAccountInfo refUserInfo)
    {
        var result = await Registration.RegisterAsync(refUserInfo);
        if (result!.StatusCode == System.Net.HttpStatusCode.OK)
        {
            if (result.ApplicationUserId == null)
            {
                await DisplayHelper!.DisplayAlert("Registration Failed", "Username unavailable. Please use a different username.", "OK");
                ActivityIndicatorHelper!.IsRunning = false;
                return;
            }
            refUserInfo.IsRegistered = true;
            refUserInfo.ApplicationUserId = result.ApplicationUserId;

            TokenDto? resultJWT = await StaticReferences.HttpCommsObject!.GetNewToken(refUserInfo.UserName, refUserInfo.Password);

            if (resultJWT.StatusCode != System.Net.HttpStatusCode.OK)
            {
                return;
            }

            await StaticReferences.DataBase!.UpdateUserInfoAsync(refUserInfo);

            // The new record has empty detail objects and a family identifier from
            // GenerateOTP(12). Its external provider is whatever is selected at the time, possibly
            // null.
            User userToAdd = new()
            {
                PersonalDetail = new PersonalDetail(),
                Address = new Address(),
                Family = new Family { FamilyGuid = AuthorizedAppRoles.GenerateOTP(12) },
                ApplicationUserId = refUserInfo.ApplicationUserId,
                LastNotificationDateTime = DateTime.Now,
                ExternalLoginProvider = SelectedLoginProvider
            };

            if (AppHelper.IsValidEmailAddress(refUserInfo.UserName))
            {
                userToAdd.PersonalDetail.EmailAddress = refUserInfo.UserName;
            }


            var userObjectAdditionResult = await StaticReferences.HttpCommsObject!.PostEntity<User>(userToAdd, "Users/AddUser", resultJWT.Token, AuthenticationTypes.Serialnumber);

            if (userObjectAdditionResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Registration always runs from the registration view, so SwitchView returns to
                // the login form.
                SwitchView();
                // The response body is stored as the user table key.
                refUserInfo.UserTablePK = await userObjectAdditionResult.Content.ReadAsStringAsync();

                await StaticReferences.DataBase!.UpdateUserInfoAsync(refUserInfo);

                await DisplayHelper!.DisplayAlert("Registration Successful", "Successfully registered with system and created an account.", "OK");
                ActivityIndicatorHelper!.IsRunning = false;

                IsAttemptingExternalLogin = false;

                // Tells the login pass below to skip a second one-time code for the same username.
                IsAutoLoginAfterRegistration = true;

                logInSubView.LoginUserNameEntry.Text = registrationSubView.RegistrationUserNameEntry.Text;
                logInSubView.LoginPasswordEntry.Text = registrationSubView.RegistrationPasswordEntry.Text;

                // Login starts with the copied credentials and is not awaited, so this method
                // returns while login is still running.
                LoginButton_Clicked(logInSubView.LoginButton, null);
            }
            else
            {
                // The server accepted the registration but creating the user record failed. The
                // user goes back to the login form without an automatic login.
                SwitchView();
                await DisplayHelper!.DisplayAlert("Registration Successful", "Successfully registered with system.", "OK");
                ActivityIndicatorHelper!.IsRunning = false;
            }

        }
        else
        {
            await DisplayAlert("Registration Failed", "Could not register with the system. Please try again later.", "OK");
            ActivityIndicatorHelper!.IsRunning = false;
        }
    }

    public async void LoginButton_Clicked(object? sender, EventArgs e)
    {
        FreezeUI(sender, logInSubView);
        await Animator.SpongeEffect(sender);
        if (await logInSubView.CheckForError(this))
        {
            UnFreezeUI(sender, logInSubView);
            return;
        }

        // The one-time code is asked for only on the initial page, and never for external logins
        // or the pass right after registration.
        if (IsInitialLoginPage && !IsAttemptingExternalLogin && !IsAutoLoginAfterRegistration)
        {
            var resultState = await ValidateCredentials(logInSubView.LoginUserNameEntry.Text);
            if (!resultState.Item1)
            {
                UnFreezeUI(sender, logInSubView);
                return;
            }
        };

        // Cleared regardless of the outcome above, so the next manual login validates again.
        IsAutoLoginAfterRegistration = false;

        ActivityIndicatorHelper!.IsRunning = true;
        var username = logInSubView.LoginUserNameEntry.Text;

        if (!username.Contains("@"))
        {
            username = $"{username}@{AppConfig.VirtualDomainName}.com";
        }

        // raiseLoginCompleteEvent is the inverse of IsInitialLoginPage, because the initial page
        // navigates by itself through GetTargetPageOnLogInSuccess.
        bool testResult = await RunLogInSequence(username, logInSubView.LoginPasswordEntry.Text, !IsInitialLoginPage, IsAttemptingExternalLogin, false, ExternalProviderName);

        if (testResult)
        {
            // RunLogInSequence has just filled MainUserInfoAccount. The raw entry text, not the
            // suffixed username, decides which identifier is marked verified.
            UserAccountInfo refUserInfo = StaticReferences.DataBase!.MainUserInfoAccount;

            if (AppHelper.IsValidEmailAddress(logInSubView.LoginUserNameEntry.Text))
            {
                refUserInfo.HasEmailBeenVerified = true;
                refUserInfo.EmailAddress = logInSubView.LoginUserNameEntry.Text;
            }
            else
            {
                refUserInfo.HasPhoneNoBeenVerified = true;
                refUserInfo.MobileNumber = logInSubView.LoginUserNameEntry.Text;
            }

            // StayLoggedIn lets ContentPage_Loaded and BackgroundLogin log in again from the
            // stored values without the form.
            refUserInfo.StayLoggedIn = true;
            await StaticReferences.DataBase!.UpdateUserInfoAsync(refUserInfo);
            if (IsInitialLoginPage)
            {
                await GetTargetPageOnLogInSuccess();
            }
        }
        else
        {
            await DisplayHelper!.DisplayAlert("Login Unsuccessful", "Cannot log in with system.", "OK");
        }
        IsAttemptingExternalLogin = false;

        ExternalProviderName = null;

        ActivityIndicatorHelper!.IsRunning = false;
        // After a successful login from the initial page, the inputs stay disabled.
        if (IsInitialLoginPage && IsLoggedIn)
        {
            return;
        }
        UnFreezeUI(sender, logInSubView);
    }


    /// <summary>
    /// Static, so it works without a page. On Success it selects the local account by
    /// ApplicationUserId, stores the credentials and server ids, refreshes the token and roles, and
    /// sets IsLoggedIn. A null result or any other code returns false and changes nothing.
    /// </summary>
    public static async Task<bool> RunLogInSequence(string username, string password, bool raiseLoginCompleteEvent = true, bool _IsAttemptingExternalLogin = false, bool isInitialActivationPhase = false, string? externalProviderName = null)
    {
        UserValidationDto? testResult = await StaticReferences.HttpCommsObject.ValidateUser(new AuthorizeRequestDto { AppToken = username, AppSecret = password, IsExternallyLoggingIn = _IsAttemptingExternalLogin, ExternalProvider = externalProviderName }, endpoint: "ValidateUser");

        if (testResult?.AccountValidationCode == AccountValidationCodes.Success)
        {
            StaticReferences.DataBase!.SetUserInfo(testResult.ApplicationUserId);
            UserAccountInfo refUserInfo = StaticReferences.DataBase.MainUserInfoAccount;
            refUserInfo.UserName = username;
            refUserInfo.Password = password;
            refUserInfo.ApplicationUserId = testResult.ApplicationUserId;
            refUserInfo.UserTablePK = testResult.UserId.ToString();

            // Provider fields are written only when a provider name is given, so a plain login
            // leaves earlier provider values in place.
            if (externalProviderName is not null)
            {
                refUserInfo.IsUsingExternalLogin = _IsAttemptingExternalLogin;
                refUserInfo.ExternalLoginProviderName = externalProviderName;
            }
            await StaticReferences.DataBase.UpdateUserInfoAsync(refUserInfo);

            // Receives the account object just updated above.
            await Registration.RunUserJWTSequenceAsync(StaticReferences.DataBase.MainUserInfoAccount, forceNewToken: true);

            await Registration.SyncUserCloudNotificationTokens();

            await AuthenticationHelper.UpdateOnlineStoreRoles();

            await AuthenticationHelper.UpdateReinforcementLearningScholarRoleForUser();

            // Branch policies and class teacher info are skipped only in the activation phase;
            // every caller on this page passes false.
            if (!isInitialActivationPhase)
            {
                await AuthenticationHelper.GetAppBranchPolicies();
                await AuthenticationHelper.UpdateClassTeacherInfoForUser();
            }

            // Stored exactly as ValidateUser returned it.
            StaticReferences.ActiveUserRoleInfos = testResult!.UserRoles;

            await Task.Delay(10);

            IsLoggedIn = true;

            if (raiseLoginCompleteEvent && LoginComplete is not null)
            {
                LoginComplete.Invoke(null, null);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns at most one role: the first entry of the highest-priority name present, in the order
    /// Parent, SchoolAdmin, SchoolCoordinator, Teacher, Driver. For example, roles Teacher and
    /// Parent give [Parent]. If none of these names match, the list is empty.
    /// </summary>
    static List<UserRoleInfo> OrderRoles(List<UserRoleInfo> userRoles)
    {
        List<UserRoleInfo> compiledUserRoles = [];

        if (userRoles.Select(u => u.RoleName).Contains("Parent"))
        {
            compiledUserRoles.Add(userRoles.Where(u => u.RoleName == "Parent").First());
        }
        else if (userRoles.Select(u => u.RoleName).Contains("SchoolAdmin"))
        {
            compiledUserRoles.Add(userRoles.Where(u => u.RoleName == "SchoolAdmin").First());
        }
        else if (userRoles.Select(u => u.RoleName).Contains("SchoolCoordinator"))
        {
            compiledUserRoles.Add(userRoles.Where(u => u.RoleName == "SchoolCoordinator").First());
        }
        else if (userRoles.Select(u => u.RoleName).Contains("Teacher"))
        {
            compiledUserRoles.Add(userRoles.Where(u => u.RoleName == "Teacher").First());
        }
        else if (userRoles.Select(u => u.RoleName).Contains("Driver"))
        {
            compiledUserRoles.Add(userRoles.Where(u => u.RoleName == "Driver").First());
        }
        return compiledUserRoles;
    }

    /// <summary>
    /// Derived pages can override what happens after a login from the initial page. The default
    /// refreshes the shell.
    /// </summary>
    public virtual async Task GetTargetPageOnLogInSuccess()
    {
        AssignAccountsPage();
    }

    /// <summary>
    /// Resetting firstLoad stops the next ContentPage_Loaded from logging in by itself. The
    /// database update is started without being awaited.
    /// </summary>
    public static void LogOff()
    {
        IsLoggedIn = false;
        firstLoad = false;
        // Signing out ends staying logged in, so the shell shows the login page, now and at the next start.
        StaticReferences.DataBase.MainUserInfoAccount.StayLoggedIn = false;
        _ = StaticReferences.DataBase.UpdateUserInfoAsync(StaticReferences.DataBase.MainUserInfoAccount);
        StaticReferences.MainAppShell.UpdateShellView();
    }
    /// <summary>
    /// Unchecking clears both entries and turns StayLoggedIn off. Checking does nothing here,
    /// because only a successful login sets StayLoggedIn.
    /// </summary>
    protected async void RememeberMeCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        if (!e.Value)
        {
            logInSubView.LoginUserNameEntry!.Text = string.Empty;
            logInSubView.LoginPasswordEntry!.Text = string.Empty;

            UserAccountInfo refMinimalUserInfo = StaticReferences.DataBase!.MainUserInfoAccount;
            refMinimalUserInfo.StayLoggedIn = false;
            await StaticReferences.DataBase!.UpdateUserInfoAsync(refMinimalUserInfo);
        }
    }

    /// <summary>
    /// Static, so automatic login on load can happen only on the first load, and never after
    /// LogOff.
    /// </summary>
    static bool firstLoad = true;

    /// <summary>
    /// On the first load with StayLoggedIn set and a verified identifier, it fills the entries and
    /// reruns the login from the stored values, raising LoginComplete. Otherwise it only fills the
    /// entries. The early returns for an unverified account or an existing login leave firstLoad
    /// unchanged.
    /// </summary>
    protected async void ContentPage_Loaded(object sender, EventArgs e)
    {
        if (StaticReferences.DataBase!.MainUserInfoAccount.StayLoggedIn && firstLoad)
        {
            if (!StaticReferences.DataBase!.MainUserInfoAccount.HasPhoneNoBeenVerified && !StaticReferences.DataBase!.MainUserInfoAccount.HasEmailBeenVerified)
            {
                return;
            }
            // Checking the box raises CheckedChanged with true, which its handler ignores.
            RememeberMeCheckBox.IsChecked = true;
            if (IsLoggedIn)
            {
                return;
            }
            FreezeUI(logInSubView.LoginButton, logInSubView);
            ActivityIndicatorHelper!.IsRunning = true;
            var accountInfo = PopulateUserNameAndPasswordEntries();

            ExternalLoginProvider.IsEnabled = false;

            var result = await RunLogInSequence(accountInfo.UserName, accountInfo.Password, raiseLoginCompleteEvent: true, accountInfo.IsUsingExternalLogin, false, accountInfo.ExternalLoginProviderName);

            ExternalLoginProvider.IsEnabled = true;

            await Task.Delay(10000);
            ActivityIndicatorHelper!.IsRunning = false;
        }
        else
        {
            PopulateUserNameAndPasswordEntries();
        }

        firstLoad = false;
        UnFreezeUI(logInSubView.LoginButton, logInSubView);
    }

    private UserAccountInfo PopulateUserNameAndPasswordEntries()
    {
        var refUserInfo = StaticReferences.DataBase!.MainUserInfoAccount;
        var u = refUserInfo.UserName;
        if (u.Contains($"@{AppConfig.VirtualDomainName}.com"))
        {
            u = u.Split(["@"], System.StringSplitOptions.RemoveEmptyEntries)[0];
        }
        if (refUserInfo.IsUsingExternalLogin)
        {
            registrationSubView.RegistrationUserNameEntry.IsPassword = true;
            logInSubView.LoginUserNameEntry.IsPassword = true;
        }
        logInSubView.LoginUserNameEntry!.Text = u;
        logInSubView.LoginPasswordEntry!.Text = refUserInfo.Password;

        return refUserInfo;
    }

    /// <summary>
    /// Makes the same checks as ContentPage_Loaded without any UI. It returns true when already
    /// logged in and otherwise returns the result of RunLogInSequence with the stored credentials.
    /// It returns false when StayLoggedIn is off or neither identifier is verified, and never
    /// touches firstLoad.
    /// </summary>
    public static async Task<bool> BackgroundLogin()
    {
        if (StaticReferences.DataBase.MainUserInfoAccount.StayLoggedIn)
        {
            if (!StaticReferences.DataBase.MainUserInfoAccount.HasPhoneNoBeenVerified && !StaticReferences.DataBase.MainUserInfoAccount.HasEmailBeenVerified)
            {
                return false;
            }
            if (!IsLoggedIn)
            {
                var refUserInfo = StaticReferences.DataBase.MainUserInfoAccount;
                var testResult = await RunLogInSequence(refUserInfo.UserName, refUserInfo.Password, raiseLoginCompleteEvent: true, StaticReferences.DataBase.MainUserInfoAccount.IsUsingExternalLogin, false, StaticReferences.DataBase.MainUserInfoAccount.ExternalLoginProviderName);

                return testResult;
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    protected void ExternalLoginProvider_ExternalProviderUpdated(object? sender, EventArgs e)
    {
        // The sender must be an ExternalProviderDetails whose AuthenticationResult carries the
        // scheme, email and password properties; the cast fails for any other sender.
        ExternalProviderDetails externalProviderDetails = (ExternalProviderDetails)sender!;
  
        var scheme = externalProviderDetails.AuthenticationResult!.Properties["scheme"];

        ExternalProviderName = scheme;

        // Set before the handlers run, so they skip the form checks and one-time codes.
        IsAttemptingExternalLogin = true;
        if (externalProviderDetails.LoginProvider == ExternalLoginProviders.Outlook)
        {
            registrationSubView.RegistrationUserNameEntry.IsPassword = true;
            logInSubView.LoginUserNameEntry.IsPassword = true;
        }

        // The visible form decides whether the provider result registers or logs in. Both handlers
        // are started without being awaited.
        if (IsRegistrationViewActive)
        {
            registrationSubView.RegistrationUserNameEntry.Text = externalProviderDetails.AuthenticationResult!.Properties["email"];
            registrationSubView.RegistrationPasswordEntry.Text = externalProviderDetails.AuthenticationResult!.Properties["password"];
            registrationSubView.RegistrationConfirmPasswordEntry.Text = externalProviderDetails.AuthenticationResult!.Properties["password"];
            RegisterButton_Clicked(registrationSubView.RegisterButton, null);
        }
        else
        {
            logInSubView.LoginUserNameEntry.Text = externalProviderDetails.AuthenticationResult!.Properties["email"];
            logInSubView.LoginPasswordEntry.Text = externalProviderDetails.AuthenticationResult!.Properties["password"];
            LoginButton_Clicked(logInSubView.LoginButton, null);
        }
    }
}
