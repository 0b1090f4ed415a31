/*
 * Serves as the learning home page and holds static helpers that other screens also call. On first
 * navigation it reveals the admin-only content button and refreshes tutorial status. The
 * topic-revision flow first checks the scholar role, offering a credit purchase when the role is
 * missing. It then chains four server-backed pickers (school, class level, subject, topic),
 * fetches the tutorial slides and pushes a carousel page. While requests run, the page freezes
 * itself behind an overlay, and every return of the revision flow unfreezes the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Helpers.PlatformSpecific;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.SubPages;
using TalvoTec.Custom.Pages.SubPages.Learning;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using static TalvoTec.Custom.AccountTemplates.StaticReferences;

namespace TalvoTec.Custom.Pages.Home;

public partial class LearningHomePage : ContentPage, INotificationStatusHomePage, IFreezableView
{
    /// <summary>
    /// Prefix for every selection and tutorial request in the revision flow: controller name, API
    /// key, then the teachers route segment.
    /// </summary>
    public static string endpointPreFix = LearningController.controllerName + $"/{LearningController.apiKey}" + $"/{LearningController.RouteFromTeachers}";
    /// <summary>
    /// Same prefix without the teachers segment, used for the purchase-credit request.
    /// </summary>
    public static string controllerEndpointPreFix = LearningController.controllerName + $"/{LearningController.apiKey}";
    public int NotificationCheckTimerInterval { get; set; }
    public Timer NotificationCheckingTimer { get; set; }
    /// <summary>
    /// Lets the one-time setup in the navigation handler run once per page instance, while the
    /// current home page reference is still refreshed on every navigation.
    /// </summary>
    bool firstLoad = true;

    public LearningHomePage()
    {
        InitializeComponent();
        NavigatedTo += LearningHomePage_NavigatedTo;
    }

    void LearningHomePage_NavigatedTo(object sender, NavigatedToEventArgs e)
    {
        // Set on every navigation, including returns to this page, so shared code targets the page
        // that is actually showing.
        StaticReferences.CurrentHomePage = this;

        if (!firstLoad)
            return;

        // Only ever reveals the button; nothing here hides it again for non-admins.
        if (StaticReferences.IsUserAnAdmin)
            contentControlButton.IsVisible = true;
        UpdateUIModulesTutorialStatus();
        firstLoad = false;
    }

    /// <summary>
    /// Blocks input with an overlay layout and shows the spinner; each call should be matched by
    /// UnFreezeUI or the page stays blocked.
    /// </summary>
    public void FreezeUI()
    {
        mainActivityIndicator.IsRunning = true;
        BlockerVerticalLayout.IsVisible = true;
    }

    public void UnFreezeUI()
    {
        mainActivityIndicator.IsRunning = false;
        BlockerVerticalLayout.IsVisible = false;
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }

    /// <summary>
    /// Delegates to the administrator page's helper, passing this page's grid.
    /// </summary>
    public void UpdateUIModulesTutorialStatus()
    {
        AdministratorHomePage.UpdateTutorialStatus(mainGrid);
    }

    /// <summary>
    /// Fetches a string list and turns it into one choice. A null or empty list shows the no-data
    /// alert and returns null. A single item such as ["Maths"] is returned without asking the user.
    /// Two or more items open an action sheet. Picking cancel or dismissing returns null; otherwise
    /// the picked text is returned.
    /// </summary>
    public static async Task<string?> PromptForSelectionAsync(string endpoint, string title, string noDataTitle, string noDataMessage, string cancelText = "Cancel")
    {
        // The null-forgiving operators assume a signed-in account with a token; a missing one
        // throws instead of returning null.
        GenericEntityDto<List<string>> result = await StaticReferences.HttpCommsObject.GetEntity<List<string>>(endpoint, StaticReferences.DataBase!.MainUserInfoAccount!.JWTToken!);

        if (result.Object == null || result.Object.Count == 0)
        {
            await Shell.Current.DisplayAlert(noDataTitle, noDataMessage, "Ok");
            return null;
        }

        if (result.Object.Count == 1)
        {
            return result.Object[0];
        }

        // The action sheet returns the text of the tapped button, so the chosen list entry comes
        // back directly.
        var choice = await Shell.Current.DisplayActionSheet(title, cancelText, null, result.Object.ToArray());
        if (choice == cancelText || string.IsNullOrEmpty(choice))
        {
            return null;
        }

        return choice;
    }

    /// <summary>
    /// Refreshes the scholar role from the server before testing it, so a role granted since the
    /// last check is seen. Non-scholars are offered a credit purchase for a chosen student, and the
    /// method returns false for them in every case.
    /// </summary>
    public static async Task<bool> CheckAccessForLearningModule()
    {
        await AuthenticationHelper.UpdateReinforcementLearningScholarRoleForUser();

        if (!StaticReferences.IsUserAScholar)
        {
            var result = await Shell.Current.DisplayActionSheet("Insufficent Credit", "Cancel", null, new string[] { "Purchase Credit", "Later" });

            // A null result means the sheet was dismissed without a choice.
            if (result == null || result == "Cancel" || result == "Later")
                return false;

            Student student = await StudentHelper.PresentStudentOptionsForParent();

            if (student == null)
            {
                await Shell.Current.DisplayAlert("No Student Found", "You need add a student to purchase learning credit on their behalf.", "Ok");
                return false;
            }

            // Item1 is the PSID, which is copied for the user; Item2 is the amount quoted in the
            // message.
            var psidResult = await StaticReferences.HttpCommsObject.GetEntity<Tuple<string, string>>(controllerEndpointPreFix + $"/{LearningController.RoutePurchaseLearningCredit}/{LearningScholarType.Student}/{student.Id}", DataBase.MainUserInfoAccount.JWTToken);

            if (psidResult.Object != null)
            {
                await PlatformHelper.CopyDetailsAndDisplayConfirmation(psidResult.Object.Item1, "PSID: ", $"Please pay Rs. {psidResult.Object.Item2} using this PSID via your banking app or at your bank branch.\n Details of the payment have been added to accounts page in the app.");
            }

            // Still false after a PSID is issued, because access is granted only once a later role
            // refresh reports the user as a scholar.
            return false;
        }

        return true;
    }

    /// <summary>
    /// Freezes first; PresentTopicRevisionOptions unfreezes the page on each of its returns.
    /// </summary>
    async void ReviseTopicImage_Tapped(object sender, EventArgs e)
    {
        FreezeUI();
        await PresentTopicRevisionOptions(sender, this);
    }

    /// <summary>
    /// Static so another list can reuse it; the caller must freeze beforehand. The sender must be a
    /// CustomImageButton, otherwise the null-forgiving cast makes the animation calls throw
    /// NullReferenceException. Returns true only when the slide page is pushed.
    /// </summary>
    public static async Task<bool> PresentTopicRevisionOptions(object sender, IFreezableView homePage)
    {
        if (!await CheckAccessForLearningModule())
        {
            homePage.UnFreezeUI();
            return false;
        }

        //since this is accessed from both home page and the convenient list, branch info has to be updated everytime
        StaticReferences.UpdateCurrentBranchInfo(null);

        (sender as CustomImageButton)!.StartAnimation(true, 0.5, 1000);

        // Step 1: user selects school
        string? schoolChoice = await PromptForSelectionAsync(
            endpointPreFix + $"/{LearningController.RouteGetSchools}/{StaticReferences.CurrentRole}/{-1}",
            "Choose School",
            "No Schools Found",
            "No schools found for revision topics.");
        // A cancel or empty list at any step ends the flow, stopping the animation and unfreezing
        // the caller.
        if (schoolChoice == null)
        {
            (sender as CustomImageButton)!.StopAnimation();
            homePage.UnFreezeUI();
            return false;
        }

        // Step 2: user selects class level
        string? classLevelChoice = await PromptForSelectionAsync(
            endpointPreFix + $"/{LearningController.RouteGetClassLevels}/{schoolChoice}/{StaticReferences.CurrentRole}",
            "Choose Level",
            "No Class Levels Found",
            "No class levels found for revision topics.");
        if (classLevelChoice == null)
        {
            (sender as CustomImageButton)!.StopAnimation();
            homePage.UnFreezeUI();
            return false;
        }

        // Step 3: user selects subject
        string? subjectChoice = await PromptForSelectionAsync(
            endpointPreFix + $"/{LearningController.RouteGetSubjects}/{schoolChoice}/{classLevelChoice}",
            "Choose Subject",
            "No Subjects Found",
            "No subjects found for revision topics in this class level.");
        if (subjectChoice == null)
        {
            (sender as CustomImageButton)!.StopAnimation();
            homePage.UnFreezeUI();
            return false;
        }

        // Step 4: user selects topic
        string? topicChoice = await PromptForSelectionAsync(
            endpointPreFix + $"/{LearningController.RouteGetTopics}/{schoolChoice}/{classLevelChoice}/{subjectChoice}",
            "Choose Topic",
            "No Topics Found",
            "No topics found for revision for this subject in this class level.");
        if (topicChoice == null)
        {
            (sender as CustomImageButton)!.StopAnimation();
            homePage.UnFreezeUI();
            return false;
        }

        // When Item1 is true, Item3 already holds the slides. When it is false, Item3 lists
        // tutorial options by ImageSource, and Item2 is the tutorial id needed to fetch the chosen
        // one.
        GenericEntityDto<Tuple<bool, string, List<ImageWithTranscription>>> res = await StaticReferences.HttpCommsObject!.GetEntity<Tuple<bool, string, List<ImageWithTranscription>>>(endpointPreFix + $"/{LearningController.RouteGetTutorialOptions}/{schoolChoice}/{classLevelChoice}/{subjectChoice}/{topicChoice}", DataBase!.MainUserInfoAccount!.JWTToken!);
        List<ImageWithTranscription> imageTranscriptions = null;

        // A missing response ends the flow silently, without any alert.
        if (res?.Object == null)
        {
            (sender as CustomImageButton)!.StopAnimation();
            homePage.UnFreezeUI();
            return false;
        }

        if (res.Object.Item1)
            imageTranscriptions = res.Object.Item3;
        else
        {
            // Offers the tutorial options' ImageSource strings as the choices.
            string choice = await Shell.Current.DisplayActionSheet("Choose Tutorial", "Cancel", null, res.Object.Item3.Select(t => t.ImageSource).ToArray());

            if (choice == "Cancel" || string.IsNullOrEmpty(choice))
            {
                (sender as CustomImageButton)!.StopAnimation();
                homePage.UnFreezeUI();
                return false;
            }

            var tutorialId = res.Object.Item2;
            // The chosen option text and the tutorial id both go into the route of this second
            // request.
            imageTranscriptions = (await StaticReferences.HttpCommsObject!.GetEntity<List<ImageWithTranscription>>(endpointPreFix + $"/{LearningController.RouteGetTutorials}/{schoolChoice}/{classLevelChoice}/{subjectChoice}/{topicChoice}/{tutorialId}/{choice}", DataBase!.MainUserInfoAccount!.JWTToken!)).Object;
        }

        // Covers both branches: slides returned directly, or fetched after a choice.
        if (imageTranscriptions == null || imageTranscriptions.Count == 0)
        {
            await Shell.Current.DisplayAlert("No Data", "No slides found for this tutorial", "Ok");
            (sender as CustomImageButton)!.StopAnimation();
            homePage.UnFreezeUI();
            return false;
        }

        // The slide show is prepared before unfreezing, and the caller is unfrozen before the
        // push, so the page the user returns to is not left blocked.
        ImageCarouselPage page = await ImageCarouselPage.PrepareSlideShow(topicChoice, imageTranscriptions);
        (sender as CustomImageButton)!.StopAnimation();
        homePage.UnFreezeUI();
        await Shell.Current.Navigation!.PushAsync(page);

        return true;
    }

    public void UpdateLocalNotificationStatus()
    {

    }

    public void ActionOnTimerTick(object timer)
    {

    }

    /// <summary>
    /// Preloads the content page's data while the UI is frozen, and navigates only if PreloadData
    /// returns a positive count; zero or below leaves the user on this page.
    /// </summary>
    async void SetLearningContent_Tapped(object sender, EventArgs e)
    {
        //since this is accessed from both home page and the convenient list, branch info has to be updated everytime
        StaticReferences.UpdateCurrentBranchInfo(null);

        (sender as CustomImageButton)!.StartAnimation(true, 0.5, 1000);
        FreezeUI();

        LearningContentControlPage page = new(ContentControlModes.AddFromApp);
        int result = await page.PreloadData();

        UnFreezeUI();
        (sender as CustomImageButton)!.StopAnimation();

        if (result > 0)
        {
            await Shell.Current.Navigation!.PushAsync(page);
        }
    }
}
