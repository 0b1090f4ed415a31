/*
 * Wraps UserRoleMapperPage in a one-step wizard whose final Next closes the wizard, reloads branch
 * policies and then signals that the story board has completed.
 */
using TalvoTec.Custom.Pages.SubPages;
using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;

namespace TalvoTec.Custom.Pages.StoryBoards;

public class AddRoleStoryBoardPage : GenericStoryBoardPage
{
	public AddRoleStoryBoardPage()
	{
        Title = "Add Roles Wizard";
        RootPageRoute = null; // No fallback route 
        FirstBackButtonVisible = false;
        LastNextButtonVisible = true;
        mainButtonPanel.IsVisible = true;
        PageCollection = new ObservableCollection<Interfaces.IStoryBoardPage>()
        {
            new UserRoleMapperPage(false),
        };
        // With a single page, the last Next is the only forward action, so this handler is the
        // wizard's exit.
        LastNextClicked += AddRoleStoryBoardPage_LastNextClicked;
    }

    private async void AddRoleStoryBoardPage_LastNextClicked(object? sender, EventArgs e)
    {
        // The modal stack is checked first; if the page is on neither stack nothing is popped, but
        // the policies are still reloaded.
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            await Shell.Current.Navigation.PopModalAsync();
        }
        else if (Shell.Current.Navigation.NavigationStack.Contains(this))
        {
            await Shell.Current.Navigation.PopAsync();
        }
        // The codes added may bring new branches and roles: the shell then shows the role's home page.
        await Helpers.AuthenticationHelper.GetAppBranchPolicies();
        AccountTemplates.StaticReferences.OnstoryBoardCompleted();
    }
}
