using ClientLibrariesNET;
using TalvoTec.Custom.AccountTemplates.Services;
using TalvoTec.Custom.Interfaces;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalvoTec.Custom.AccountTemplates;

/// <summary>
/// App-wide static state: roles, branch policies, device references and the start-up sequence for
/// the anonymous virtual user.
/// </summary>
public class StaticReferences
{
    //NEED CHANGING on update
    public static string ApplicationName { get; set; } = "Your App Name";

    #region App Related Properties

          

    #region Online Store and Roles
    //allows to track if virtual user has been created
    public static event EventHandler VirtualUserReady;
    /// <summary>
    /// These events carry no event data; the two role-flag events pass the new bool as the sender.
    /// </summary>
    public static event EventHandler ChangeAppMainPage;
    public static event EventHandler RolesListUpdated;
    public static event EventHandler OnlineStoreRoleUpdated;
    public static event EventHandler ScholarRoleUpdated;

    public static bool HasVirtualUserBeenVerified { get; set; } = false;
    public static bool HasVirtualUserTokenBeenVerified { get; set; } = false;

    public static bool IsVirtualUserVerificationInProgress { get; set; } = false;
    public static bool IsVirtualUserTokenVerificationInProgress { get; set; } = false;
    #endregion

    #region Device and Platforms
    //holds data passed around the program
    public static LocalDataBase DataBase { get; set; }

    //holds the device unique ID
    public static string DeviceID { get; set; }

    public static AppShell MainAppShell { get; set; }
    #endregion

    #endregion

    #region User Info

    #region User Roles
    private static List<string> _ActiveUserRoles;

    public static string CurrentRole { get; set; }
    public static bool IsCurrentRoleAnAuditorRole => AuthorizedAppRoles.IsAuditorRole(CurrentRole);
    public static bool IsCurrentRoleAnAdminRole => AuthorizedAppRoles.IsAdminRole(CurrentRole);
    public static bool IsCurrentRoleAStaffRole => AuthorizedAppRoles.IsStaffRole(CurrentRole);
    public static bool IsCurrentRoleATeacherRole => AuthorizedAppRoles.IsTeacherRole(CurrentRole);
    public static bool IsCurrentRoleAnAccountsRole => AuthorizedAppRoles.IsAccountsRole(CurrentRole);
    public static bool IsCurrentRoleAStudentRole => AuthorizedAppRoles.IsStudentRole(CurrentRole);
    public static List<string> ActiveUserRoles
    {
        get => _ActiveUserRoles;
        private set => _ActiveUserRoles = value;
    }
    public static List<int> ClassTeacherGradeIds { get; set; }

    /// <summary>
    /// Throws if CurrentRole is null or not among the active roles, so a role must be chosen first.
    /// </summary>
    public static int ActiveModelId => ActiveUserRoleInfoDictionary[CurrentRole];

    private static bool _IsUserAnOnlineStoreManager;
    public static bool IsUserAnOnlineStoreManager
    {
        get => _IsUserAnOnlineStoreManager;
        set
        {
            _IsUserAnOnlineStoreManager = value;
            OnlineStoreRoleUpdated?.Invoke(value, null);
        }
    }

    private static bool _IsUserAScholar;
    public static bool IsUserAScholar
    {
        get => _IsUserAScholar;
        set
        {
            _IsUserAScholar = value;
            ScholarRoleUpdated?.Invoke(value, null);
        }
    }

    public static string RemoteServerUrl => Application.Current.Resources["ServerWebUri"].ToString();
    public static string RemoteServerApiUrl => Application.Current.Resources["ServerWebApiUri"].ToString();

    /// <summary>
    /// These checks throw until ActiveUserRoleInfos has been set, since ActiveUserRoles starts as
    /// null.
    /// </summary>
    public static bool IsUserATeacher => ActiveUserRoles.Any(a => a == "Teacher");
    public static bool IsUserAnAdmin => ActiveUserRoles.Any(a => a == "SchoolAdmin");
    public static bool IsUserAnAccountant => ActiveUserRoles.Any(a => a == "Accountant");
    public static bool IsUserAnAuditor => ActiveUserRoles.Any(a => a == "Auditor");

    private static List<UserRoleInfo> _ActiveUserRoleInfos;
    public static bool IsUserANonBranchUser { get; set; }

    public static List<int> AllowedModulesForNonBranchUsers { get; set; } = new();

    //an administrator could have access to multiple branches

    public static Dictionary<int?, AppPolicy> CurrentBranchAppPolicies { get; set; }

    //at any point a user selects a certain branch this property stores the plocied for that branch
    //when returning to the drop down page or reaaigning branches this property is changed to the new value
    public static AppPolicy CurrentlySelectedAppPolicy { get; set; }

    //a list containing all active user roles
    public static Dictionary<string, int> ActiveUserRoleInfoDictionary { get; set; }
    public static List<UserRoleInfo> ActiveUserRoleInfos
    {
        get => _ActiveUserRoleInfos;
        // Setting this rebuilds the role-name list and the name-to-id map, then raises
        // RolesListUpdated. Null throws here, and a repeated role name throws in the Dictionary
        // constructor.
        set
        {
            _ActiveUserRoleInfos = value;
            ActiveUserRoles = ActiveUserRoleInfos.Select(a => a.RoleName).ToList();
            ActiveUserRoleInfoDictionary = new Dictionary<string, int>(ActiveUserRoleInfos.Select(a => KeyValuePair.Create<string, int>(a.RoleName, a.RoleId)));
            RolesListUpdated?.Invoke(null, null);
        }
    }
    #endregion

    #endregion

    #region Custom Methods

    /// <summary>
    /// Returns false when no grade ids are loaded, so an unset list means no class teacher role.
    /// </summary>
    public static bool CheckForClassTeacherRole(int gradeId)
    {
        if (ClassTeacherGradeIds == null || ClassTeacherGradeIds.Count == 0) return false;

        if (ClassTeacherGradeIds.Contains(gradeId)) return true;

        return false;
    }

    /// <summary>
    /// A null branch counts as disabled. A branch missing from CurrentBranchAppPolicies throws
    /// rather than returning false.
    /// </summary>
    public static bool IsModuleEnabledForBranch(int? branchId, int logicalId)
    {
        if (branchId == null) return false;

        return !CurrentBranchAppPolicies[branchId].Branch.UnusedAppModules.Select(u => u.LogicalId).Contains(logicalId);
    }

    public static void UpdateCurrentBranchInfo(int? branchId)
    {
        if(branchId == null)
        {
            CurrentlySelectedAppPolicy = null;
            return;
        }

        // The branch id must be a key in CurrentBranchAppPolicies, otherwise the indexer throws.
        CurrentlySelectedAppPolicy = CurrentBranchAppPolicies[branchId];
    }

    public static void UpdateCurrentBranchInfoUsingBranchName(string branchName)
    {
        // Picks the first policy whose BranchFullName matches. An unknown name clears the
        // selection, and duplicate names resolve to the earliest entry.
        var id = CurrentBranchAppPolicies.Values.Where(a => a.BranchFullName == branchName).FirstOrDefault()?.BranchId;

        if (id == null)
        {
            CurrentlySelectedAppPolicy = null;
            return;
        }

        CurrentlySelectedAppPolicy = CurrentBranchAppPolicies[id];
    }

    #region UI n UX
    public static Color GetTargetColor(string colorKey)
    {
        // Only the first merged dictionary is searched; a missing key or a non-Color value gives
        // null.
        return Application.Current.Resources.MergedDictionaries.First()[colorKey] as Color;
    }

    public static double FontSizeFromDescription(string description)
    {
        var fontSizeConverter = new FontSizeConverter();
        // Takes named sizes such as "Large" and turns them into a platform size in device units.
        return (double)fontSizeConverter.ConvertFromString(description);
    }
    #endregion

    #endregion

    #region App Start
    //helper method to assign the http reference and the database reference
    public static void AssignStaticReferences(HttpComms externalHttpCommsRef, LocalDataBase externalDataBaseRef, Page externalHomePageRef, string externalDeviceID)
    {
        DeviceID = externalDeviceID;
        HttpCommsObject = externalHttpCommsRef;
        DataBase = externalDataBaseRef;
        HomePageObject = externalHomePageRef;
        // A new AppShell is made on each call, replacing any earlier one, so this should run
        // before GetStartingPage.
        MainAppShell = new AppShell();
    }

    //this method serves to return the main app page which can either be AppShell, if user is logged in, or the start page
    public static Page GetStartingPage()
    {
        // NOTE THAT CHANGES TO THIS METHOD MAY NEED TO BE REFLECTED IN "INotificationStatusHomePage"
        UpdateAppStartingPageSettings();

        // Always returns the shell; only its IsFinalState changes depending on whether stored user
        // info exists.
        return MainAppShell;
    }

    public static void CheckAndSyncCloudNotificationToken(string token)
    {
        DataBase.UpdateRemoteNotificationToken(token);
    }

    /// <summary>
    /// DataBase must already be assigned, or this throws.
    /// </summary>
    public static void UpdateAppStartingPageSettings()
    {
        //If there is user info, load AppShell. 
        //it is necessary to check if a local database is created.
        if (!DataBase.IsUserInfoPresent())
        {
            MainAppShell.IsFinalState = false;
            return;
        }

        MainAppShell.IsFinalState = true;
    }

    public static void OnstoryBoardCompleted()
    {
        ChangeAppMainPage?.Invoke(null, null);
    }

    public static bool IsVirtualAppReady()
    {
        return HasVirtualUserBeenVerified && HasVirtualUserTokenBeenVerified;
    }

    public static async Task VerifyVirtualUserAndVirtualToken()
    {
        // The in-progress flag stops a second overlapping call from starting registration again. A
        // failed run leaves the verified flag false, so the next call retries.
        if (!HasVirtualUserBeenVerified && !IsVirtualUserVerificationInProgress)
        {
            //check if virtual user has been created and if not run registration steps
            IsVirtualUserVerificationInProgress = true;
            try
            {
                HasVirtualUserBeenVerified = await Registration.RunNewVirtualUserRegistrationSequenceAsync();
            }
            finally
            {
                IsVirtualUserVerificationInProgress = false;
            }
        }


        //get virtual user token from remote to local
        if (!HasVirtualUserTokenBeenVerified && !IsVirtualUserTokenVerificationInProgress)
        {
            // Runs even if user registration just failed, passing whatever virtual account the
            // database currently holds.
            IsVirtualUserTokenVerificationInProgress = true;
            try
            {
                // run  database object check again, to ensure it is reloaded in case something changed
                HasVirtualUserTokenBeenVerified = await Registration.RunUserJWTSequenceAsync(DataBase.VirtualUserInfoAccount, false);
            }
            finally
            {
                IsVirtualUserTokenVerificationInProgress = false;
            }
        }

        // notify listeners once both the virtual user and its token have been verified
        if (IsVirtualAppReady() && VirtualUserReady != null) VirtualUserReady(null, null);
    }

    public static async Task OnStart()
    {
        //this is called once on app start up
        await VerifyVirtualUserAndVirtualToken();
    }

    public static void OnSleep()
    {
        //this is called on app being minimzed
    }

    public static void OnResume()
    {
        //this is called on app resum after being minimized
    }

    #endregion

    #region Static Methods
    public static List<Page> StoryBoardPages = new List<Page>();
    #endregion

    #region New Features

    public static Page HomePageObject;
    public static HttpComms HttpCommsObject;

    

    public static INotificationStatusHomePage CurrentHomePage;

    //this changes the underlying code UI in the attendance view to be cards
    public static bool UseNewSubjectResultView { get; set; } = true;

    public static string TeacherRole => AuthorizedAppRoles.Teacher;

    #endregion
}
