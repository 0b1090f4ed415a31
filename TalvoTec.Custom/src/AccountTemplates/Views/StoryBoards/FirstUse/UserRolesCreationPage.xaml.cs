using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ViewModels;
using TalvoTec.Custom.Pages.StoryBoards;
using TalvoTec.Custom.Pages.Authentication;
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using TalvoTec.Custom.Pages.StoryBoards.FirstUse.Registration;
using System.Linq;
using System.Threading.Tasks;
using Controller = TalvoTec.Custom.Pages.Authentication.RolesController;
using Helper = TalvoTec.Custom.Pages.Authentication.RolesHelper<Microsoft.Maui.Controls.View>;

namespace TalvoTec.Custom.AccountTemplates.Views.StoryBoards.FirstUse
{
    public partial class UserRolesCreationPage : ContentPage, IStoryBoardPage, IStandAloneAndStoryBoardPage
    {
        private GenericStoryBoardPage _StoryBoardHostPage;
        private InitialStudentRegistrationPage InitialStudentRegistrationPage;
        private InitialTeacherRegistrationPage InitialTeacherRegistrationPage;
        private InitialAdministratorRegistrationPage InitialAdministratorRegistrationPage;
        /// <summary>
        /// True when any role check box is ticked, Accountant and Auditor included.
        /// </summary>
        private bool IsAnyRoleSelected => ParentRoleCheckBox.IsChecked || TeacherRoleCheckBox.IsChecked || AdministratorRoleCheckBox.IsChecked || CoordinatorRoleCheckBox.IsChecked || DriverRoleCheckBox.IsChecked || AccountantRoleCheckBox.IsChecked || AuditorRoleCheckBox.IsChecked;
        /// <summary>
        /// RootView is the starting view of the page.
        /// </summary>
        /// <value>RootView is the starting view of the page.</value>
        public View RootView { get; set; }
        /// <summary>
        /// The StoryBoard object that the page is being hosted on.
        /// </summary>
        public GenericStoryBoardPage StoryBoardHostPage { 
            get => _StoryBoardHostPage;
            set
            {
                _StoryBoardHostPage = value;
                // DisplayHelper follows the host from here on, so alerts from Next show on the
                // host page and not on this page.
                DisplayHelper = StoryBoardHostPage;
                // Setting the host to null throws here, because its activity indicator is read.
                ActivityIndicatorHelper = StoryBoardHostPage.mainActivityIndicator;
            }
        }
        public Page DisplayHelper { get; set; }
        public ActivityIndicator ActivityIndicatorHelper { get; set; }
        public Controller RolesController { get; set; }

        public UserRolesCreationPage()
        {
            InitializeComponent();
            DisplayHelper = this;
            RootView = mainUI;
            // Each registration page is created once and reused, so inserting and removing the
            // same instance keeps any data already typed into it.
            InitialStudentRegistrationPage = new InitialStudentRegistrationPage(new StudentRegistrationViewModel(-1, -1, ""));
            InitialTeacherRegistrationPage = new InitialTeacherRegistrationPage(new TeacherRegistrationViewModel());
            InitialAdministratorRegistrationPage = new InitialAdministratorRegistrationPage(new AdministratorRegistrationViewModel());
        }

        /// <summary>
        /// This method is fired when the command to go back is presented.
        /// It is useful for doing some last minute checks if needed.
        /// </summary>
        /// <returns>Returns true if the command can proceeed.
        /// False if otherwise.</returns>
        public async Task<bool> Back()
        {
            return true;
        }

        /// <summary>
        /// This method is fired when the command to go next is presented.
        /// It is useful for doing some last minute checks if needed.
        /// </summary>
        /// <returns>Returns true if the command can proceeed.
        /// False if otherwise.</returns>
        public virtual async Task<bool> Next()
        {
            if(!IsAnyRoleSelected)
            {
                // Returning false keeps the wizard on this page until a role is ticked.
                await DisplayHelper.DisplayAlert("Choose a Role", "At least one role has to be chosen before proceeding.", "OK");
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method is fired when StoryBoardPage collection changes is detected,
        /// So that it can initialize whatever it wants to initialize based on the latest data.
        /// </summary>
        /// <param name="Model">Takes in a null argument
        /// to just use as a default for initialization</param>
        public virtual async Task PreLoadData(Object Model)
        {
            // The controller is rebuilt each time the host's page collection changes and is null
            // until then, so anything reading RolesController must run after PreLoadData.
            RolesController = new Controller(AuditorRoleCheckBox,
                AccountantRoleCheckBox, DriverRoleCheckBox,
                CoordinatorRoleCheckBox, AdministratorRoleCheckBox,
                TeacherRoleCheckBox, ParentRoleCheckBox);
        }

        private void InsertPageIntoPageCollection(IStoryBoardPage page)
        {
            // A box ticked before a host is set does not add a step. Ticking it again after the
            // host is set adds the step as usual.
            if (StoryBoardHostPage == null)
                return;

            // Ticking a role again does not add a second copy of its step, since the same page
            // instance is kept for the life of this page.
            if (StoryBoardHostPage.PageCollection.Contains(page))
                return;

            var index = StoryBoardHostPage.PageCollection.IndexOf(this);
            // Puts the registration step right after this page. If several roles are ticked, the
            // most recent one comes first, because each insert goes to index + 1.
            StoryBoardHostPage.PageCollection.Insert(index + 1, page);
            page.StoryBoardHostPage = StoryBoardHostPage;
        }

        private void RemovePageFromPageCollection(IStoryBoardPage page)
        {
            if (StoryBoardHostPage == null)
                return;

            if (!StoryBoardHostPage.PageCollection.Contains(page))
                return;

            // Only removes the step. The host stays set on the removed page, and ticking the role
            // again sets the host on it once more.
            StoryBoardHostPage.PageCollection.Remove(page);
        } 

        protected void ParentRoleCheckBox_CheckedChanged(System.Object sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
        {
            // Parent adds the student registration step, not a parent step.
            if ((sender as CheckBox).IsChecked)
                InsertPageIntoPageCollection(InitialStudentRegistrationPage);
            else
                RemovePageFromPageCollection(InitialStudentRegistrationPage);
        }

        protected void TeacherRoleCheckBox_CheckedChanged(System.Object sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
        {
            if ((sender as CheckBox).IsChecked)
                InsertPageIntoPageCollection(InitialTeacherRegistrationPage);
            else
                RemovePageFromPageCollection(InitialTeacherRegistrationPage);
        }       
        
        protected void AdministratorRoleCheckBox_CheckedChanged(System.Object sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
        {
            if ((sender as CheckBox).IsChecked)
                InsertPageIntoPageCollection(InitialAdministratorRegistrationPage);
            else
                RemovePageFromPageCollection(InitialAdministratorRegistrationPage);
        }

        private void AccountantRoleCheckBox_CheckedChanged(System.Object sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
        {
            var roleChoice = (sender as CheckBox).IsChecked;
        }

        protected void CoordinatorRoleCheckBox_CheckedChanged(System.Object sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
        {
            var roleChoice = (sender as CheckBox).IsChecked;
        }

        protected void DriverRoleCheckBox_CheckedChanged(System.Object sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
        {
            var roleChoice = (sender as CheckBox).IsChecked;
        }

        public static List<String> GetConfiguredRoles()
        {
            var UserRolesCreationPage = new UserRolesCreationPage();
            // PreLoadData has no await inside, so the controller is already set when the next line
            // reads it, even though the task is not awaited.
            UserRolesCreationPage.PreLoadData(null);
            // Only roles whose row is visible count as configured, so Coordinator and Driver are
            // left out while their rows have IsVisible="False". Rows come from the RolesController
            // built in PreLoadData, which is run on a throwaway page that is never shown.
            return UserRolesCreationPage.RolesController.RoleHelper.Where(r => (r.ViewElement.Parent as HorizontalStackLayout).IsVisible).Select(r => r.Name).ToList();
        }

        private void AuditorRoleCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var roleChoice = (sender as CheckBox).IsChecked;
        }       
    }
}
