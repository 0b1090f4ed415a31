/*
 * Builds the role list shown when a staff member is tapped or created. CreateViewModel gathers
 * every record that belongs to the same person and gives them one shared UserId and TempUserId. It
 * then lays those records over one placeholder per configured role, so each role slot holds either
 * the person's record or an empty placeholder. The Get...RolesList methods compare IsSelected with
 * whether a slot has an id to split the roles into added, removed and kept ones.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.Custom.Interfaces;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.StoryBoards.FirstUse;
using TalvoTec.Custom.Pages.SubViews;



namespace TalvoTec.Custom.ViewModels.StaffViewModels;

public class StaffItemDetailViewModel
{
    public bool IsNewStaffMember { get; set; }

    public StaffDTO TappedStaffMember { get; set; }

    public List<StaffDTO> StaffList { get; set; }

    public StaffItemDetailViewModel() { }

    public static StaffItemDetailViewModel CreateViewModel(StaffDTO staffDTOTapped, List<StaffDTO> allStaffDTOList)
    {
        StaffItemDetailViewModel viewModel = new StaffItemDetailViewModel();

        List<StaffDTO> allTKRelatedStaffDTOsList = null;

        if(staffDTOTapped != null)
        {
            // Records match on UserId when both have one, otherwise on TempUserId when both have
            // one, otherwise on first and last name. For example, if the tapped record has UserId
            // 5 and another record has none, UserId is skipped and TempUserId or the names decide.
            allTKRelatedStaffDTOsList = allStaffDTOList
                .Where(s =>
                {
                    if (staffDTOTapped.UserId != null && s.UserId != null)
                    {
                        if (staffDTOTapped.UserId == s.UserId)
                            return true;
                        else
                            return false;
                    }
                    else if (staffDTOTapped.TempUserId != null && s.TempUserId != null)
                    {
                        if (staffDTOTapped.TempUserId == s.TempUserId)
                            return true;
                        else
                            return false;
                    }
                    // Sometimes it can happen that a teacher has the same first and last name, but not the
                    // same auth id
                    else if (staffDTOTapped.FirstName == s.FirstName && staffDTOTapped.LastName == s.LastName)
                    {
                        return true;
                    }

                    return false;
                })
                .ToList();

            // These queries are lazy and are run again inside the loop. Every related record
            // receives the first non-null UserId and the first non-null TempUserId found, so
            // records split across different ids end up sharing both.
            var staffIdsList = allTKRelatedStaffDTOsList.Select(s => s.UserId).Distinct();

            var tempIdsList = allTKRelatedStaffDTOsList.Select(s => s.TempUserId).Distinct();

            foreach (var staff in allTKRelatedStaffDTOsList)
            {
                if (staffIdsList.Where(u => u != null).Count() > 0)
                    staff.UserId = staffIdsList.Where(u => u != null).FirstOrDefault();

                if (tempIdsList.Where(u => u != null).Count() > 0)
                    staff.TempUserId = tempIdsList.Where(u => u != null).FirstOrDefault();
            }
        }
        
        List<string> configuredRoles = UserRolesCreationPage.GetConfiguredRoles();

        List<string> orderList = new List<string>();

        // Roles named in orderList are taken out of the configured roles, so no Parent slot is
        // offered.
        orderList.Add("Parent");

        foreach (var role in orderList)
        {
            if (configuredRoles.Contains(role))
                configuredRoles.Remove(role);
        }

        List<StaffDTO> staffList = configuredRoles
            .Select(r => new StaffDTO
            {
                UserId = null,

                TempUserId = null,

                Role = r,

                IsSelected = false
            })
            .ToList();

        if (allTKRelatedStaffDTOsList != null)
        {
            foreach (var staffDTO in allTKRelatedStaffDTOsList)
            {
                var currentStaffMember = staffDTO;

                // Each related record takes the place of the first slot with its role, which keeps
                // the slot order. A second record with the same role then replaces the first one,
                // and records whose role is not configured are left out.
                StaffDTO? staffDTOFound = staffList
                    .Where(l => l.Role == currentStaffMember.Role)
                    .FirstOrDefault();

                if (staffDTOFound != null)
                {
                    int index = staffList.IndexOf(staffDTOFound);

                    staffList.Insert(index, staffDTO);

                    staffList.Remove(staffDTOFound);
                }
            }
        }

        viewModel.StaffList = staffList;

        if (staffDTOTapped != null)
        {
            viewModel.TappedStaffMember = staffDTOTapped;
        }
        else
        {
            // A new member gets a fresh TempUserId from StaffMember.NewStaffAuthCode and is
            // flagged, so the role lists treat every selected role as added.
            viewModel.IsNewStaffMember = true;

            viewModel.TappedStaffMember = new StaffDTO()
            {
                TempUserId = StaffMember.NewStaffAuthCode(),      
            };
        }

        return viewModel;
    }
    
    public void AlignStaffList()
    {
        foreach(var staffMember in StaffList)
        {
            // The tapped record itself is skipped by reference; every other slot, placeholders
            // included, gets CloneRelevantProperties from it.
            if(staffMember != TappedStaffMember)
            {
                staffMember.CloneRelevantProperties(TappedStaffMember);
            }
        }
    }

    public List<StaffDTO> GetAddedRolesList()
    {
        if (IsNewStaffMember)
        {
            return StaffList.Where(s => s.IsSelected == true).ToList();
        }
        else
        {
            // For an existing member, a selected slot without any id is a placeholder, so it is a
            // newly chosen role. Slots that have an id are either removed when deselected or
            // updated when still selected.
            return StaffList.Where(s => s.UserId == null && s.TempUserId == null && s.IsSelected == true).ToList();
        }
    }

    public List<StaffDTO> GetRemovedRolesList()
    {
        if (IsNewStaffMember)
            return new List<StaffDTO>();

        return StaffList.Where(s => (s.UserId != null || s.TempUserId != null) && s.IsSelected == false).ToList();
    }

    public List<StaffDTO> GetUpdatedRolesList()
    {
        if (IsNewStaffMember)
            return new List<StaffDTO>();

        return StaffList.Where(s => (s.UserId != null || s.TempUserId != null) && s.IsSelected == true).ToList();
    }

    public void RemoveAllStaffRoles()
    {
        foreach(var staffDTO in StaffList)
        {
            staffDTO.IsSelected = false;
        }
    }

    public List<StaffDTO> GetActiveStaffRolesInfo()
    {
        var selectedStaffMemberDTOs = StaffList.Where(s => s.IsSelected == true);

        return selectedStaffMemberDTOs.ToList();
    }
}
