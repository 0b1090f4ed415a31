/*
 * Bindable branch details for a staff listing: branch id, branch and school names, and the staff
 * collection. Each setter stores the value and raises PropertyChanged for its property.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.ViewModels;

using System.Collections.ObjectModel;

namespace TalvoTec.Custom.ViewModels.StaffViewModels;

public class StaffInfoBranchViewModel : BaseInfoViewModel
{
#nullable enable
    int? branchId;

    public int? BranchId

    {
        get => branchId;
        set
        {
            branchId = value;

            OnPropertyChanged(nameof(BranchId));
        }
    }

    string? branchName;
    public string? BranchName
    {
        get => branchName;
        set
        {
            branchName = value;

            OnPropertyChanged(nameof(BranchName));
        }
    }

    string? schoolName;
    public string? SchoolName
    {
        get => schoolName;
        set
        {
            schoolName = value;
            OnPropertyChanged(nameof(SchoolName));
        }
    }

    ObservableCollection<StaffDTO> personel = new();
    /// <summary>
    /// Setting Personel replaces the whole collection and notifies; adding or removing staff inside
    /// it notifies through ObservableCollection instead.
    /// </summary>
    public ObservableCollection<StaffDTO> Personel
    {
        get => personel;
        set
        {
            personel = value;

            OnPropertyChanged(nameof(Personel));
        }
    }
}
