using System;
using System.Linq;
using System.Threading;
using TalvoTec.Custom;
using TalvoTec.DataStorage;
using TalvoTec.Pages;
using TalvoTec.Custom.Helpers.PlatformSpecific.Windows;
using ClientLibrariesNET;
using TalvoTec.Pages.StoryBoards.FirstUse;
using Microsoft.Maui.Graphics;
using ModelsSharedProject;

namespace TalvoTec
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    public partial class App : Application
    {
        public static HttpComms HttpCommsObject;
        public static string DeviceID { get; set; }
        public static Page HomePage;
        private Page _StartingPage;
        private bool Firstload = true;
        private static System.Threading.Timer VirtualUserValidationTimer;
        private int VirtualUserTimerInterval = 3600000;
        public static GarrilioDataBase DataBase { get; set; }
        public static Custom.Helpers.PlatformSpecific.PlatformHelper CurrentPlatform { get; set; }
        private Custom.Helpers.PlatformSpecific.PlatformHelper GetDevice()
        {
            return new WindowsPlatformHelper();
        }
        byte[] PersonalPicture;
        byte[] IDPicture;
        ProfessionalAccountPage professionalDetailsPage;

        private void InitializeHandlers()
        {
            AppendOrReplaceEntryBGTintOnAndroid(true, null);
        }

        public static void AppendOrReplaceEntryBGTintOnAndroid(bool appendOrReplace, Color color = null)
        {
        }
        
        /// <summary>
        /// Initializes the singleton application object.  This is the first line of authored code
        /// executed, and as such is the logical equivalent of main() or WinMain().
        /// </summary>
        public App()
        {
            InitializeComponent();
            UseServerFromEnvironment();
            InitializeHandlers();

            CurrentPlatform = GetDevice();
            DeviceID = CurrentPlatform.GetDeviceID();

            HttpCommsObject = new HttpComms(Resources["ServerWebApiUri"].ToString(), ModelsSharedProject.AuthenticationTypes.VirtualUserRegistrationCode);

#if WINDOWS
            // Blocks on the async permission check with .Result because a constructor cannot
            // await.
            if (Permissions.CheckStatusAsync<Permissions.StorageWrite>().Result !=
                PermissionStatus.Granted)
            {
                // The request is not awaited, so the status read below may still reflect the state
                // from before the user answers.
                Permissions.RequestAsync<Permissions.StorageWrite>();
            }
            if (Permissions.CheckStatusAsync<Permissions.StorageRead>().Result !=
                PermissionStatus.Granted)
            {
                Permissions.RequestAsync<Permissions.StorageRead>();
            }

            // These values are read but not used later in the constructor.
            PermissionStatus writeStatus = Permissions.CheckStatusAsync<Permissions.StorageWrite>().Result;
            PermissionStatus readStatus = Permissions.CheckStatusAsync<Permissions.StorageRead>().Result;
#endif

            CurrentPlatform.CleanUpTempFiles();
            string DBSuffix = CurrentPlatform.GetLocalDBSuffix();

            // The suffix from the platform helper becomes part of the SQLite file name, so a
            // different suffix opens a separate database file.
            DataBase = new GarrilioDataBase(CurrentPlatform.GetLocalFilePath("EducationMarshallsSQLite" + DBSuffix + ".db3"));

            Custom.AccountTemplates.StaticReferences.ApplicationName = "Education Marshalls";

            HomePage = new NavigationPage(new Custom.Pages.HomePage());
            // Must run after DataBase and HomePage exist and before GetStartingPage, which works
            // from these shared references.
            Custom.AccountTemplates.StaticReferences.AssignStaticReferences(HttpCommsObject, DataBase, HomePage, DeviceID);

            // Chosen here so that CreateWindow can hand it to the first window.
            _StartingPage = Custom.AccountTemplates.StaticReferences.GetStartingPage();

            Custom.AccountTemplates.Views.LoginPage.LoginComplete += LoginPage_LoginComplete;
            Custom.AccountTemplates.StaticReferences.ChangeAppMainPage += StaticReferences_ChangeAppMainPage;
            ProfessionalAccountPage.ProfessionalAccountCreationSkipped += ProfessionalAccountPage_ProfessionalAccountCreationSkipped;
            ProfessionalAccountConfirmationPage.ProfessionalAccountCreated += ProfessionalAccountConfirmationPage_ProfessionalAccountCreated;
            // The timer is created with no due time or period, so it stays idle until OnStart arms
            // it on the first launch.
            VirtualUserValidationTimer = new System.Threading.Timer(ValidateVirtualUser);

            // The instance is kept only in a local variable; synchronisation below goes through
            // static members.
            Custom.AccountTemplates.Services.NotificationHandler TempNotificationHandler = new Custom.AccountTemplates.Services.NotificationHandler();

            // Each new notification a sync stores is listed, and the shell's icon shows whether any is unseen.
            Custom.AccountTemplates.Services.NotificationHandler.NewNotificationReceived += (s, e) => MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Custom.AccountTemplates.Views.NotificationsPage.LoadNotifications();
                Custom.AccountTemplates.StaticReferences.MainAppShell?.UpdateNotificationIcon(DataBase.AnyNewNotificationsToShow());
            });

            // Requests notifications from the server at launch, before any page is shown.
            Custom.AccountTemplates.Services.NotificationHandler.SyncNotificationsFromServer("-1", true);
            Custom.AccountTemplates.Views.NotificationsPage.LoadNotifications();
        }
        /// <summary>
        /// When the environment variable TALVOTEC_SERVER names a server (for example
        /// "http://127.0.0.1:5080/"), the app's web API, web and hub addresses point at it instead
        /// of the ones App.xaml names.
        /// </summary>
        private void UseServerFromEnvironment()
        {
            string server = Environment.GetEnvironmentVariable("TALVOTEC_SERVER");
            if (string.IsNullOrWhiteSpace(server))
            {
                return;
            }
            if (!server.EndsWith("/"))
            {
                server += "/";
            }
            Resources["ServerWebApiUri"] = new Uri(server + "api/");
            Resources["ServerWebUri"] = new Uri(server);
            Resources["ServerWebHubUri"] = new Uri(server + "GeneralHub");
        }

        protected override Window CreateWindow(IActivationState activationState)
        {
            return new Window(_StartingPage);
        }
        /// <summary>
        /// Gets a FULL URL from a RELATIVE url EXACTLY as it appeared on the server database and according to the server's base URL
        /// </summary>
        /// <param name="RelativeURL">a RELATIVE url EXACTLY as it appeared on the server database</param>
        /// <returns>FULL URL relative to the app's base URL</returns>
        public static string GetFullURL(string RelativeURL)
        {
            if (RelativeURL == null)
            {
                return null;
            }
            return Current.Resources["ServerWebApiUri"].ToString() + "//" + RelativeURL.Replace("~", "");
        }

        /// <summary>
        /// Runs on a thread-pool thread from the timer, not the UI thread; as async void, an
        /// exception thrown by the check is not observed by any caller, so it is caught here.
        /// </summary>
        private async void ValidateVirtualUser(object timer)
        {
            try
            {
                await Custom.AccountTemplates.StaticReferences.VerifyVirtualUserAndVirtualToken();
            }
            catch (Exception)
            {
                // A failed check is retried on the next tick.
            }
        }

        private async void LoginPage_LoginComplete(object sender, EventArgs e)
        {
            LoadAppMainPage();
        }

        private async void ProfessionalAccountPage_ProfessionalAccountCreationSkipped(object sender, EventArgs e)
        {
            await Shell.Current.Navigation.PopModalAsync();
            LoadAppMainPage();
        }

        private async void ProfessionalAccountConfirmationPage_ProfessionalAccountCreated(object sender, EventArgs e)
        {
            await Shell.Current.Navigation.PopModalAsync();
            LoadAppMainPage();
        }

        private async void StaticReferences_ChangeAppMainPage(object sender, EventArgs e)
        {
            LoadAppMainPage();
        }

        /// <summary>
        /// Used by login, account skip, account creation and main-page change events. MainPage must
        /// be an AppShell, otherwise the cast yields null and UpdateShellView throws.
        /// </summary>
        private void LoadAppMainPage()
        {
            Custom.AccountTemplates.StaticReferences.UpdateAppStartingPageSettings();
            (MainPage as AppShell).UpdateShellView();
        }

        #region Item Template Handlers
        // Handlers named by the score and remarks templates in App.xaml. Their entries and editors
        // bind Score, Grade and the remarks two-way, so the typed value reaches the item without
        // more work here.
        private void OnScoreTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void OnScoreTapped(object sender, TappedEventArgs e)
        {
        }

        private void Editor_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        #endregion

        #region Application Lifecycle
        
        protected override void OnStart()
        {
            Custom.AccountTemplates.StaticReferences.OnStart();
            if (Firstload == true)
            {
                // Arms the session check once per process: first run after one hour, then every
                // hour (3600000 ms). The Firstload flag keeps later OnStart calls from resetting
                // the schedule.
                VirtualUserValidationTimer.Change(VirtualUserTimerInterval, VirtualUserTimerInterval);
                Firstload = false;
            }
        }

        protected override void OnSleep()
        {
            Custom.AccountTemplates.StaticReferences.OnSleep();
        }

        protected override void OnResume()
        {
            Custom.AccountTemplates.StaticReferences.OnResume();
        }
        #endregion
    }
}
