/*
 * Storyboard for automated timetable creation. The constructor builds one
 * TimeTableAutomationViewModel for the branch and gives it to the step pages. The final Next press
 * asks for a group name, copies the view model's branch, day infos and grade groups into a
 * creation DTO, and posts it. The UI is frozen for the request. Success pops the page; failure
 * shows an alert and leaves the steps in place so the user can retry.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;
using TalvoTec.Custom.ViewModels.TimeTable;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable.Automation;
using System.Collections.ObjectModel;

namespace TalvoTec.Custom.Pages.SubPages.TimeTable
{
    /// <summary>
    /// Automated timetable creation for a branch: choose the grades, set each grade's recess and
    /// period counts, then name the timetable group and send it to the server.
    /// </summary>
    public class TimeTableAutomationStoryBoardPage : GenericStoryBoardPage
    {
        private readonly TimeTableAutomationViewModel _ViewModel;

        public TimeTableAutomationStoryBoardPage(int branchId)
        {
            Title = "TimeTable Automation";
            RootPageRoute = null;
            SetExitLabelStatus(true);
            FirstBackButtonVisible = false;
            LastNextButtonVisible = true;

            // One view model is handed to every step as the storyboard's Model.
            _ViewModel = new TimeTableAutomationViewModel(branchId);
            Model = _ViewModel;

            // Steps appear in list order: grade selection, then grade options. Only the first
            // receives the view model through its constructor.
            PageCollection = new ObservableCollection<IStoryBoardPage>
            {
                new TimeTableGradeSelectionPage(_ViewModel),
                new TimeTableAutomationGradeOptionsPage()
            };

            // This handler is the only place the request is sent; earlier steps only fill the
            // shared view model.
            LastNextClicked += TimeTableAutomationStoryBoardPage_LastNextClicked;
        }

        private async void TimeTableAutomationStoryBoardPage_LastNextClicked(object sender, EventArgs e)
        {
            string groupName = await DisplayPromptAsync("TimeTable Name", "Please enter a name for the new timetables.", "Create", "Cancel");
            // Cancel yields null, and a blank or whitespace name is rejected too. Either way
            // nothing is sent and the user stays on the last step.
            if (string.IsNullOrWhiteSpace(groupName))
                return;

            // The name is stored on the view model first and then read back into the DTO.
            _ViewModel.TimeTableGroupName = groupName;

            var automationDto = new TimeTableCreationAndAutomationDto
            {
                BranchId = _ViewModel.BranchId,
                TimeTableName = _ViewModel.TimeTableGroupName,
                TimeTableDayCreationInfos = _ViewModel.TimeTableDayCreationInfos,
                GradeGroups = _ViewModel.GradeGroups
            };

            // Freezing before the await keeps the steps and the Next button from being used while
            // the post is in flight.
            FreezeUI();
            var response = await StaticReferences.HttpCommsObject.PostEntity(automationDto, "TimeTables/CreateAutomatedTimeTables", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            UnFreezeUI();

            if (response.IsSuccessStatusCode)
            {
                await DisplayAlert("Success", "TimeTables created successfully.", "Ok");
                // Popping through Shell's navigation stack leaves the storyboard once the server
                // reports success.
                await Shell.Current.Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("Failure", "TimeTables could not be created. Please try again.", "Ok");
            }
        }
    }
}
