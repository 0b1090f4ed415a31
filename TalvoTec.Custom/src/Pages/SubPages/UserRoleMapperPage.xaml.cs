using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using ModelsSharedProject;
using TalvoTec.Custom.AccountTemplates.Views.Common;

namespace TalvoTec.Custom.Pages.SubPages;

public partial class UserRoleMapperPage : IStoryBoardPage, IStandAloneAndStoryBoardPage
{
    UserRoleCodesViewModel ViewModel;
    ObservableCollection<UserRoleCode> RoleMappings = new ObservableCollection<UserRoleCode>();

    private GenericStoryBoardPage _StoryBoardHostPage;
    bool IsInitialStoryBoard;
    /// <summary>
    /// True once any entry has a non-empty Code. An empty list, or entries that all have blank
    /// codes, count as nothing selected and block Next.
    /// </summary>
    private bool IsAnyRoleSelected => RoleMappings.Where(r => string.IsNullOrEmpty(r.Code) == false).Count() > 0;
    bool InstructionDisplayed;

    public View RootView { get; set; }
    public GenericStoryBoardPage StoryBoardHostPage { get => _StoryBoardHostPage;
        set
        {
            // Sets page that contains this control as a GenericStoryBoardPage.
            // This is required to use some functions that are only available in
            // The host page.
            _StoryBoardHostPage = value;
            // Alerts go through the host page once the page sits inside a storyboard. This reads
            // the property, so it must come after the backing field is set.
            DisplayHelper = StoryBoardHostPage;
            ActivityIndicatorHelper = StoryBoardHostPage.mainActivityIndicator;
        }
    }
    public Page DisplayHelper { get; set; } // Helps with displaying alerts when storyboard is present / absent.
    public ActivityIndicator ActivityIndicatorHelper { get; set; } // Helps with running the activity monitor when storyboard is present / absent.


    public UserRoleMapperPage(bool isInitialStoryBoard = false)
    {
        InitializeComponent();
        // Standalone default: the page shows its own alerts until a storyboard host replaces this.
        DisplayHelper = this;
        // Setting this value helps identify how to display certain views.
        IsInitialStoryBoard = isInitialStoryBoard;
        // Sets main content. Different from itself as this is where the
        // ContentPage is set. Also required for loadin some functions that are only
        // available in IStoryGenericBoardPage child instances.
        RootView = mainUI;
        // Bound once to the same collection instance. Refreshes update it in place so this binding
        // keeps working.
        UserRoleMapperCollection.ItemsSource = RoleMappings;
    }

    /// <summary>
    /// Required when the page is on top of a storyboard.
    /// Called before the storyboard moves back from this page.
    /// </summary>
    /// <returns> Always true. </returns>
    public async Task<bool> Back()
    {
        return true;
    }

    /// <summary>
    /// Required when the page is on top of a storyboard.
    /// Called before a page changes position.
    /// Allows for the page to be allowed to move forward or backwards.
    /// </summary>
    /// <returns> true if allowed movement, false if not allowed movement. </returns>
    public virtual async Task<bool> Next()
    {
        // Onboarding cannot move past this page until at least one code is linked.
        if (!IsAnyRoleSelected)
        {
            await DisplayHelper.DisplayAlert("Enter a Code", "At least one code has to be entered before proceeding.","OK");
            return false;
        }

        // The step is marked as crossed and saved locally only after the check above passes.
        AppState currentAppState = StaticReferences.DataBase.MainAppState;
        currentAppState.HasInitialRolesPageBeenCrossed = true;
        await StaticReferences.DataBase.UpdateAppStateLocallyAsync(currentAppState);
        
        return true;
    }

    public virtual async Task PreLoadData(object Model)
    {
        // Check whether or not back image needs to be visible
        if (((NavigableElement)Shell.Current).Navigation.ModalStack.Contains(this))
        {
            BackImage.IsVisible = true;
        }

        mainActivityIndicator.IsRunning = true;
        GenericEntityDto<List<UserRoleCode>> result = await StaticReferences.HttpCommsObject.GetEntity<List<UserRoleCode>>("Users/GetUserRoleCodes", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        // With no list from the server, the current rows and ViewModel are left unchanged.
        if(result.Object != null)
        {
            ViewModel = new UserRoleCodesViewModel();
            ViewModel.OriginalRoles = result.Object;

            await ModelsSharedProject.DataModels.Custom.Helpers.AppHelper.RefreshCollection(RoleMappings, result.Object, true, 0);
        }

        // Shown at most once per page instance, only during onboarding and only while no code
        // exists.
        if (IsInitialStoryBoard && !InstructionDisplayed && !IsAnyRoleSelected)
        {
            // Not awaited, so loading finishes while the alert is open.
            Shell.Current.DisplayAlert("Instruction", "Enter any codes given to you by your school one by one, using the + button.", "Ok");
            InstructionDisplayed = true;
        }

        mainActivityIndicator.IsRunning = false;

    }

    /// <summary>
    /// Event to be triggered from back button being tapped.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected async void BackImage_Tapped(object sender, TappedEventArgs e)
    {
        await ((NavigableElement)Shell.Current).Navigation.PopModalAsync();
    }

    private async void DeleteTapped(object sender, TappedEventArgs e)
    {
        mainActivityIndicator.IsRunning = true;
        // The tapped image carries its row's item through AttachedViewModel, which the template
        // binds to SelfRef.
        UserRoleCode referencedCode = (sender as Custom.AccountTemplates.Views.Common.CustomImage).AttachedViewModel as UserRoleCode;
        HttpResponseMessage response = await StaticReferences.HttpCommsObject.PostEntity<UserRoleCode>(referencedCode, "Users/UpdateSingleUserRoleViaCode/Remove", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (response.IsSuccessStatusCode)
        {
            string possibleNumber = await response.Content.ReadAsStringAsync();
            // The server replies with a number in the body. For Remove, only 0 triggers a reload
            // and a success message; any other reply ends silently.
            if (int.TryParse(possibleNumber, out int result))
            {
                if(result == 0)
                {
                    await PreLoadData(null);
                    await AuthenticationHelper.UpdateActiveUserRoles();
                    await Shell.Current.DisplayAlert("Success", "Code was removed successfully", "Ok");
                }

            }
        }

        mainActivityIndicator.IsRunning = false;
    }

    private void EyeTapped(object sender, TappedEventArgs e)
    {
        UserRoleCode referencedCode = (sender as Custom.AccountTemplates.Views.Common.CustomImage).AttachedViewModel as UserRoleCode;
        // Only the row's flag flips here; the list is not reloaded.
        referencedCode.IsCodeHidden = !referencedCode.IsCodeHidden;
    }

    private async void NewItemTapped(object sender, TappedEventArgs e)
    {
        string result = await Shell.Current.DisplayPromptAsync("Enter Code", "Enter a code given to you by the school.",keyboard: Keyboard.Numeric);

        // A dismissed prompt returns null, so nothing is posted.
        if (result == "Cancel" || result == null) return;

        // Next stays disabled while the add request runs, so onboarding cannot advance
        // mid-request.
        StoryBoardHostPage?.DisableNextButton();
        mainActivityIndicator.IsRunning = true;
        UserRoleCode newRole = new UserRoleCode()
        {
            Code = result
        };

        HttpResponseMessage response = await StaticReferences.HttpCommsObject.PostEntity<UserRoleCode>(newRole,"Users/UpdateSingleUserRoleViaCode/Add", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            mainActivityIndicator.IsRunning = false;
        if (response.IsSuccessStatusCode)
        {

            string possibleNumber = await response.Content.ReadAsStringAsync();
            if(int.TryParse(possibleNumber, out int resultCode) )
            {
                // For Add, 1 means newly linked and 2 means already linked. Any other number shows
                // no message.
                if(resultCode == 1)
                {
                // PreLoadData stops the indicator when it finishes, so it is restarted for the
                // role update that follows.
                await PreLoadData(null);
                mainActivityIndicator.IsRunning = true;
                await AuthenticationHelper.UpdateActiveUserRoles();
                    await Shell.Current.DisplayAlert("Success", "New code was linked successfully", "Ok");
                    mainActivityIndicator.IsRunning = false;
                }
                else if(resultCode == 2)
                {
                    await Shell.Current.DisplayAlert("No Change", "Code is already linked.", "Ok");
                }
            }
            
        }
        // Runs on every path that reaches here, including failed or unrecognised replies.
        StoryBoardHostPage?.EnableNextButton();
    }
}
