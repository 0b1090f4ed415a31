/*
 * Loads the current role's leave applications for a host page and turns them into list cells,
 * newest first. The history window is read once from AppConfig when the view model is built, and
 * the base refresh runs only after the collection has been replaced.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Application;

namespace TalvoTec.Custom.ViewModels.LeaveApplication
{
    public class LeaveApplicationRegistrationViewModel : ModelViewHostViewModel
    {
        int _historyRequired = AppConfig.FetchHistoryInDays;

        protected async override Task<bool> GetCollectionDataFromServer()
        {
            // Path example: with a 30-day window and role R the request is
            // "LeaveApplications/GetExistingApplications/30/R".
            var response = await StaticReferences.HttpCommsObject.GetEntity<List<LeaveApplicationItemDTO>>("LeaveApplications/GetExistingApplications/" + _historyRequired.ToString() + "/" + StaticReferences.CurrentRole, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null)
            {
                var allEvents = response.Object.OrderBy(x => x.DateTime).Reverse().Select(la =>
                {
                    var viewModel = new LeaveApplicationItemViewModel(la);
                    // Unlike the fee voucher cells, no ContentView or view-type flag is set on
                    // these cells.
                    return new ListInfoAppViewModel() { Model = viewModel, ModelId = viewModel.ModelId, IsAnimatableModel = true };
                }).ToList();
                AppHelper.RefreshCollection<ListInfoAppViewModel>(ModelsCollection, allEvents);
                return await base.GetCollectionDataFromServer();
            }
            // A null payload leaves the collection as it was and reports false.
            return false;
        }
    }
}
