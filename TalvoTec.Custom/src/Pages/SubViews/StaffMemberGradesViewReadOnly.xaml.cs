/*
 * Shows a staff member's grades read-only from the view model, searchable through a search entry
 * bound to the listed collection; tapping a grade fetches its details from the server and opens
 * them in a modal page.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.ModelViews;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using System.Collections.ObjectModel;
using System.Net;

namespace TalvoTec.Custom.Pages.SubViews;

public partial class StaffMemberGradesViewReadOnly : ContentView
{
    public StaffMemberGradesViewReadOnly(ViewModels.StaffViewModels.StaffGradesDetailsViewModel vm)
	{
		InitializeComponent();

        _ViewModel = vm;

        // The view model's grades are copied into a new collection, which the list and the search
        // entry both use.
        gradesDTOcollection = new(vm.SelectedBranchGrades);
        StaffGradesListView.ItemsSource = gradesDTOcollection;

        customSearchEntry = new(mainSearchEntry, gradesDTOcollection);

        staffId = vm.StaffId;
        StaffNameLabel.Text = vm.StaffFullName;
        // With no staff name, the label's margin and height collapse to zero so it takes no space.
        if (string.IsNullOrEmpty(StaffNameLabel.Text))
        {
            StaffNameLabel.Margin = new(0);
            StaffNameLabel.HeightRequest = 0;
        }
    }

    int? staffId;
    CustomSearchEntry<StaffGradeDTO> customSearchEntry;
    ObservableCollection<StaffGradeDTO> gradesDTOcollection;
    ViewModels.StaffViewModels.StaffGradesDetailsViewModel _ViewModel;

    async void GradeTapped(object sender, TappedEventArgs e)
    {
        await Animator.SpongeEffect(sender as CustomItemBorder, AnimationSpeed.Fast, 0.8);
        // Input stays frozen until the request finishes, then unfreezes whether or not it
        // succeeded.
        ModelViewPage.CurrentModalViewPage.FreezeUI();
        var tappedGradeDTO = (sender as CustomItemBorder).AttachedViewModel as StaffGradeDTO;

        var getResult = await StaticReferences.HttpCommsObject.GetEntity<GradeInfoDTO>($"Grades/GetGradeInfo/{tappedGradeDTO.ModelId}/{staffId}/", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        // Only an OK response opens the info page; any other status just unfreezes.
        if (getResult.StatusCode == HttpStatusCode.OK)
        {
            var result = getResult.Object;
            await Shell.Current.Navigation.PushModalAsync(new Pages.SubPages.TeacherGradeInfoPage(result, tappedGradeDTO.ModelId, staffId.Value, _ViewModel.StaffFullName));
        }
        ModelViewPage.CurrentModalViewPage.UnFreezeUI();
    }
}
