using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.SubViews.Common;
using TalvoTec.Custom.ViewModels.StaffViewModels;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using System.Collections.ObjectModel;

namespace TalvoTec.Custom.Pages.SubViews
{

    /// <summary>
    /// Displays all branch grades and indicates which grades are selected by a specific staff member.
    /// </summary>
    public partial class StaffMemberGradesView : ContentView, IFreezableView
    {

        #region MEMBER VARIABLES
        StaffGradesDetailsViewModel ViewModel;
        CustomSearchEntry<StaffGradeDTO> customSearchEntry;
        #endregion

        #region CONSTRUCTOR
        public StaffMemberGradesView(StaffGradesDetailsViewModel vm)
        {
            // InitializeComponent must run first; the named controls used below are null until it
            // does.
            InitializeComponent();
            ViewModel = vm;
            StaffNameLabel.Text = ViewModel.StaffFullName;
            BindCollection(ViewModel.AllBranchGrades);

            // Adjust layout if the staff member has no name
            if (string.IsNullOrEmpty(StaffNameLabel.Text))
            {
                // Zeroing margin and height collapses the empty label so it leaves no gap above
                // the search entry.
                StaffNameLabel.Margin = new Thickness(0);
                StaffNameLabel.HeightRequest = 0;
            }
        }
        #endregion

        #region BIND COLLECTION
        /// <summary>
        /// Binds the grade collection to the grade selection view and initializes search functionality.
        /// </summary>
        private void BindCollection(ObservableCollection<StaffGradeDTO> gradeDTOs)
        {
            StaffGradesListView.GradeCollectionView.ItemsSource = gradeDTOs;
            // The search entry filters the same collection instance the list displays, so both
            // must be built from the same gradeDTOs.
            customSearchEntry = new CustomSearchEntry<StaffGradeDTO>(mainSearchEntry, gradeDTOs);
        }
        #endregion

        #region ON CHECKED CHANGED - SHOW SELECTED GRADES
        /// <summary>
        /// Toggles between showing only selected grades or all grades.
        /// </summary>
        private void ShowSelectedGradesCheckBoxChanged(object sender, CheckedChangedEventArgs e)
        {
            // CheckedChanged can fire during XAML initialization, before the view is loaded and
            // possibly before ViewModel is assigned, so early events are ignored to avoid touching
            // the view model too soon.
            if (!this.IsLoaded)
                return;

            if (ShowSelectedGradesCheckBox.IsChecked)
                ViewModel.ShowSelectedGradesOnly();
            else
                ViewModel.ShowAllGrades();           
        }
        #endregion

        #region UI FREEZE / UNFREEZE
        public void FreezeUI()
        {
            // Disabling the root layout blocks search, checkbox and grade selection together while
            // work runs.
            this.mainLayout.IsEnabled = false;
        }

        public void UnFreezeUI()
        {
            this.mainLayout.IsEnabled = true;
        }
        #endregion

    }
}
