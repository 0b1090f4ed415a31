/*
 * Connects the staff grades form to the server through the ModelViewViewModel base.
 * UpdateLocalModel binds the grade views to StaffGradesDetailsViewModel. UpdateRemoteModel turns
 * that view model's selections into a StaffGradesDetailPostDTO, fills ModelPK and JWT, and sends
 * the DTO with the base upload helper. Model must hold that DTO before IsModelValid runs, because
 * validation reads it through the StaffGradesDetailPostDTO cast.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Interfaces;

using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.ViewModels.StaffViewModels;

public class StaffGradesViewModel : ModelViewViewModel
{
	public override View RootView { get; set; } = default!;

    public override View RootViewReadOnly { get; set; } = default!;

    public override object Model { get; set; } = default!;

	public StaffGradesDetailPostDTO StaffGradesDetailPostDTO => Model as StaffGradesDetailPostDTO;

    public StaffGradesDetailsViewModel StaffGradesDetailsViewModel { get; set; }

	public TalvoTec.Custom.Pages.SubViews.StaffMemberGradesView StaffMemberGradesView => RootView as TalvoTec.Custom.Pages.SubViews.StaffMemberGradesView;

	public Pages.SubViews.StaffMemberGradesViewReadOnly StaffMemberGradesViewReadOnly => 
        RootViewReadOnly as Pages.SubViews.StaffMemberGradesViewReadOnly;

    public override string ModelPK { get; set; } = default!;

	public override string JWT { get; set; } = default!; 

	public override bool IsModelValid()
	{
		// A ModelPK of "0" or empty means a new staff member, which is valid only with at least
		// one added grade. An existing member passes with any lists, including all-empty ones.
		if (ModelPK == "0" || ModelPK == "")
		{
			// add new
			if (StaffGradesDetailPostDTO.AddedGradeDTOsForThisMember == null ||
				StaffGradesDetailPostDTO.AddedGradeDTOsForThisMember.Count == 0)
			{
				return false;
			}

			return true;
		}
		
		return true;
	}

	public override string EndPointGet { get; set; } = "StaffMembers/GetGradesForStaffMember/";

	public override string EndPointPost { get; set; } = "StaffMembers/AddStaffMemberWithGrades/";

	public override string EndPointDelete { get; set; } = "StaffMembers/DeleteGradesForStaffMember/";

	public override string EndPointPut { get; set; } = "StaffMembers/UpdateGradesForStaffMember/";
    

    public override async Task<object> UpdateLocalModel()
	{
        StaffMemberGradesView.BindingContext = StaffGradesDetailsViewModel;

        // The read-only view is bound only when StaffId is not 0.
        if (StaffGradesDetailsViewModel.StaffId != 0)
        {
			StaffMemberGradesViewReadOnly.BindingContext = StaffGradesDetailsViewModel;
        }

        return StaffGradesDetailsViewModel;
    }

    public override async Task<bool> UpdateRemoteModel()
    {
	    Model = new StaffGradesDetailPostDTO
        {
            StaffId = StaffGradesDetailsViewModel.StaffId,

            StaffRole = StaffGradesDetailsViewModel.StaffRole,

            AddedGradeDTOsForThisMember = StaffGradesDetailsViewModel.GetAddedRolesList(),

            RemovedGradeDTOsForThisMember = StaffGradesDetailsViewModel.GetRemovedRolesList(),

            UpdatedGradeDTOsForThisMember = StaffGradesDetailsViewModel.GetUpdatedRolesList(),
        };

		// A null StaffId converts to an empty string here, which IsModelValid treats as a new
		// member.
		ModelPK = StaffGradesDetailsViewModel.StaffId.ToString();
		JWT = AccountTemplates.StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

		return await UpdateServerWithModelInfo<StaffGradesDetailPostDTO>(StaffGradesDetailPostDTO);
	}

	public override async Task<bool> DeleteRemoteModel()
	{
		ModelPK = StaffGradesDetailsViewModel.StaffId.ToString();
		JWT = AccountTemplates.StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

		// DeleteModelFromServer is given DisplayHelper, and the method reports true once that call
		// has finished.
		await DeleteModelFromServer(DisplayHelper);

        return true;
    }
}
