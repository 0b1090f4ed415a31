/*
 * Builds a two-step login recovery flow in which both pages are given the same RecoveryParameters,
 * and hides the first back button, the last next button and the main button panel.
 */
using TalvoTec.Custom.Pages.Authentication;

namespace TalvoTec.Custom.Pages.StoryBoards;
 

public class LoginRecoveryStoryBoard : GenericStoryBoardPage
{
	public LoginRecoveryStoryBoard()
	{ 
		RootPageRoute = null;
		FirstBackButtonVisible = false;
		LastNextButtonVisible = false;
		mainButtonPanel.IsVisible = false;
		
		RecoveryParameters Parameters = new RecoveryParameters();

		// The list order sets the flow: the recovery options page comes first, then the password
		// reset page.
		PageCollection = [
			new RecoveryOptionsPage( Parameters ),
			new PasswordResetPage( Parameters )
		];
	}
}
