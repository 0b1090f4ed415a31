using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;
using TalvoTec.Custom.ViewModels.TimeTable;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace TalvoTec.Custom.Pages.SubPages.TimeTable
{
    public class TimeTableGradeSelectionPage : GradeSelectionPage, IStoryBoardPage
    {

        private GenericStoryBoardPage _StoryBoardHostPage;
        public GenericStoryBoardPage StoryBoardHostPage
        {
            get { return _StoryBoardHostPage; }
            set
            {
                _StoryBoardHostPage = value;
                // Alerts and the busy indicator go through the host page, so this must be set
                // before Next is called or DisplayHelper is not this host.
                DisplayHelper = StoryBoardHostPage;
                ActivityIndicatorHelper = StoryBoardHostPage.mainActivityIndicator;
            }
        }

        /// <summary>
        /// The root view of this element.
        /// </summary>
        public View RootView { get; set; }

        TimeTableAutomationViewModel _ViewModel;

        /// <summary>
        /// Allows the user to choose one or more grade levels for
        /// which automated time tables should be generated.
        /// </summary>
        public TimeTableGradeSelectionPage(TimeTableAutomationViewModel viewModel) : base(0, viewModel.BranchId, StaticReferences.CurrentRole, "GradeSelectionViewDataTemplate")
        {
            RootView = mainGrid;
            // The storyboard's Next and Back drive progression, so the base page's own confirm
            // button is hidden.
            ConfirmButton.IsVisible = false;

            _ViewModel = viewModel;

            // Overrides whatever title the base constructor set, so it must run after base
            // initialisation.
            TitleLabel.Text = "Choose Grades for TimeTable";
        }

        /// <summary>
        /// Progress to the next page in the storyboard.
        /// </summary>
        /// <returns><see langword="true"/> if routing should be progressed.</returns>
        public async Task<bool> Next()
        {
            // An empty grade list counts as no selection and shows the alert below.
            if (AllModels.Any(m => m.IsSelected))
            {
                if (AllModels.All(m => !m.IsSelected))
                {
                    await DisplayHelper.DisplayAlert("Grade Selection Needed", "Please choose one or more grades before proceeding.", "Ok");
                    return false;
                }

                // The cast relies on every model being a StaffGradeDTO, which holds because
                // GetActualModelsAsListItems builds them from the StaffGradeDTO list returned by
                // the server.
                _ViewModel.GradeGroupLevels = AllModels.Where(m => m.IsSelected).Cast<StaffGradeDTO>().Select(m => m.GradeLevel).ToList();
                return true;
            }

            await DisplayHelper.DisplayAlert("Grade Selection Needed", "Please choose one or more grades before proceeding.", "Ok");
            return false;
        }

        /// <summary>
        /// Go back to the previous page in the storyboard.
        /// </summary>
        /// <returns><see langword="true"/> if routing should be progressed.</returns>
        public async Task<bool> Back()
        {
            // Going back is never blocked and keeps the current selection untouched.
            return true;
        }

        /// <summary>
        /// Returns a list of <see cref="ListItemDTO"/>s corresponding with valid
        /// model selections.
        /// </summary>
        protected override async Task<List<ListItemDTO>> GetActualModelsAsListItems()
        {
            var doc = (await StaticReferences.HttpCommsObject.GetEntity<List<StaffGradeDTO>>($"TimeTables/GetGradesForTimeTableAutomation/{_ViewModel.BranchId}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken)).Object;
            // Returns null, not an empty list, when the response carries no object.
            return doc?.Cast<ListItemDTO>().ToList();
        }

        /// <summary>
        /// Call to initialize the content and data for the page in question.
        /// </summary>
        public async Task PreLoadData(object Model)
        {
            await LoadModels(true);
        }
    }
}
