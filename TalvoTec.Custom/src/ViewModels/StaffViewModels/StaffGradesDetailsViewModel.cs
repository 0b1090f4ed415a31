/*
 * Holds one staff member's grade choices. The full branch grade list is kept as given, while
 * AllBranchGrades is the bound collection and can show either every grade or only the selected
 * ones. The added, removed and updated lists compare each grade's IsSelected with its IsActive on
 * the full list, so they stay complete whatever the view is filtered to.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.Custom.Interfaces;
using ModelsSharedProject.DataModels.DTOs;
using Microsoft.Maui.Controls.PlatformConfiguration;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.ViewModels;
using System.Collections.ObjectModel;

namespace TalvoTec.Custom.ViewModels.StaffViewModels;

public class StaffGradesDetailsViewModel
{
    public int? StaffId { get; set; }

    public string StaffRole { get; set; }

    public string StaffFullName { get; set; }

    public ObservableCollection<StaffGradeDTO> AllBranchGrades { get; set; } = new();

    private List<StaffGradeDTO> originalBranchGradesList;

    /// <summary>
    /// These two read the bound collection, so after ShowSelectedGradesOnly they cover only the
    /// grades still shown.
    /// </summary>
    public List<StaffGradeDTO> UnSelectedBranchGrades => AllBranchGrades.Where(b => !b.IsSelected).ToList();

    public List<StaffGradeDTO> SelectedBranchGrades => AllBranchGrades.Where(b => b.IsSelected).ToList();

    public StaffGradesDetailsViewModel(int staffId, string role, string staffFullName, List<StaffGradeDTO> allBranchGrades)
    {
        StaffId = staffId;

        StaffRole = role;

        StaffFullName = staffFullName;

        originalBranchGradesList = allBranchGrades;

        AppHelper.RefreshCollection(AllBranchGrades, originalBranchGradesList);
    }

    /// <summary>
    /// A grade that is not active yet but is selected is new; an active grade that is deselected is
    /// removed; an active grade that is still selected is kept. For example, IsActive false with
    /// IsSelected true lands only in the added list.
    /// </summary>
    public List<StaffGradeDTO> GetAddedRolesList() =>
        originalBranchGradesList.Where(g => g.IsActive == false && g.IsSelected).ToList();

    public List<StaffGradeDTO> GetRemovedRolesList() =>
        originalBranchGradesList.Where(g => g.IsActive == true && !g.IsSelected).ToList();

    public List<StaffGradeDTO> GetUpdatedRolesList() =>
        originalBranchGradesList.Where(g => g.IsActive == true && g.IsSelected).ToList();

    public void ShowSelectedGradesOnly()
    {
        var copy = originalBranchGradesList.Where(g => g.IsSelected).ToList();

        AppHelper.RefreshCollection(AllBranchGrades, copy);
    }

    public void ShowAllGrades()
    {
        var copy = originalBranchGradesList.ToList();

        AppHelper.RefreshCollection(AllBranchGrades, copy);
    }
}
