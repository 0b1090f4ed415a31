/*
 * Base first-use story board that picks its pages at navigation time. The constructor freezes the
 * UI and hides the buttons. The NavigatedTo handler adds an initial login page only when the local
 * database reports login as incomplete; otherwise it copies the stored email and mobile into the
 * shared parameters and marks the user logged in. The role mapper and user model pages always
 * follow, and assigning PageCollection and unfreezing the UI come last.
 */
using TalvoTec;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.AccountTemplates.Services;
using TalvoTec.Custom.Pages.SubPages;
using TalvoTec.Custom.Interfaces;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using TalvoTec.Custom.AccountTemplates.Views;
using TalvoTec.Custom.AccountTemplates.Views.StoryBoards.FirstUse;
using TalvoTec.Custom.Pages.Authentication;
using TalvoTec.Custom.Helpers;

namespace TalvoTec.Custom.Pages.StoryBoards
{
    public class StartupStoryBoardPage : GenericStoryBoardPage
    {
        public StartupStoryBoardPage() : base()
        {
            FreezeUI();
            mainButtonPanel.IsVisible = false;

            RootPageRoute = AppShell.WelcomePageRoute;
            FirstBackButtonVisible = false;
            LastNextButtonVisible = true;

            // Pages are built on navigation because IsLoginComplete is awaited, which a
            // constructor cannot do.
            NavigatedTo += StartupStoryBoardPage_NavigatedTo;
        }

        /// <summary>
        /// Virtual so SimpleStartupStoryBoardPage can replace it, and that override calls it only
        /// for the trial pair.
        /// </summary>
        protected virtual async void StartupStoryBoardPage_NavigatedTo(object? sender, NavigatedToEventArgs e)
        {
            LocalDataBase localDB = StaticReferences.DataBase;
            var pageCollection = new ObservableCollection<IStoryBoardPage>();
            // The login page and the user model page share this one instance, so details filled in
            // at login reach the later page.
            var authenticationParameters = new AuthenticationParameters();

            //If the account has not been setup.
            if (!await localDB.IsLoginComplete())
            {
                //Question the user about whether a login detail exists.
                pageCollection.Add(new InitialLoginPage(authenticationParameters));
            }
            else
            {
                authenticationParameters.EmailAddress = localDB.MainUserInfoAccount.EmailAddress;
                authenticationParameters.MobileNumber = localDB.MainUserInfoAccount.MobileNumber;                               
                LoginPage.IsLoggedIn = true;
            }            

            //Role mapper setup hub goes here.
            pageCollection.Add(new UserRoleMapperPage(true));

            pageCollection.Add(new InitialUserModelViewPage(authenticationParameters));

            // Assigned once the list is complete, replacing whatever the constructor or a subclass
            // had set.
            PageCollection = pageCollection;
            mainButtonPanel.IsVisible = true;
            UnFreezeUI();
        }        
    }
}
