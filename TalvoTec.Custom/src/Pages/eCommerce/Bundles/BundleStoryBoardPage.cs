/*
 * Builds a three-step bundle ordering flow of school selection, grade selection and summary. All
 * three steps share one ShoppingBundleParameters, so choices made in earlier steps reach the
 * summary's request. The exit label is on, and the back and next buttons are hidden at the ends of
 * the flow.
 */
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;
using TalvoTec.Custom.Pages.SubPages;
using System;
using System.Linq;

namespace TalvoTec.Custom.Pages.eCommerce.Bundles
{
    public class BundleStoryBoardPage : GenericStoryBoardPage
    {
        public BundleStoryBoardPage()
        {
            this.Title = "Bundle Ordering";
            this.RootPageRoute = null;
            SetMainView(2);

            SetExitLabelStatus(true);
            this.FirstBackButtonVisible = false;
            this.LastNextButtonVisible = false;
            // A single shared instance, so the summary can read GradesForBundles set by earlier
            // steps.
            var parameters = new ShoppingBundleParameters();

            PageCollection = new System.Collections.ObjectModel.ObservableCollection<IStoryBoardPage>{new SchoolSelectionStoryBoardPage(parameters),
                                                                                           new GradeSelectionStoryBoardPage(parameters),
                                                                                           new BundleSummaryStoryBoardPage(parameters)};


        }

        protected override bool OnBackButtonPressed()
        {

            // If it is a modal page
            if (Shell.Current.Navigation.ModalStack.Contains(this))
            {
                Shell.Current.Navigation.PopModalAsync();
            }
            else
                Shell.Current.Navigation.PopAsync();

            // Returning true stops the default back handling, so only the pop above runs.
            return true;
        }
    }
}
