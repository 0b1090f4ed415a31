/*
 * Lists leave applications and opens a LeaveApplicationModelViewPage for a selected application or
 * for a new form fetched from the server. Both paths go through public static helpers that take
 * the endpoint as a parameter and fetch a LeaveApplicationDetailDTO with the main account's JWT
 * token. Both return null when the response has no object. Staff roles see the list without the
 * ability to create.
 */
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Application;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.LeaveApplication;

namespace TalvoTec.Custom.Pages.Registration
{
    public class LeaveApplicationRegistrationAndInfoPage : ModelViewHostPage
    {
        public LeaveApplicationRegistrationAndInfoPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
        {
            Title = "Leave Applications";         
            mainCustomListView.ListTitle = "";
            mainAddModelLabel.Text = "New Application";
            mainCustomListView.SelectionMode = Microsoft.Maui.Controls.SelectionMode.Single;
            mainCustomListView.DataTemplate = "LeaveApplicationDataTemplate";
            // Staff roles cannot start a new application from this page.
            if (TalvoTec.Custom.AccountTemplates.StaticReferences.IsCurrentRoleAStaffRole)
            {
                DisableModelCreationAbility();
            }
        }

        /// <summary>
        /// The url is used exactly as given, with no id or role appended.
        /// </summary>
        public static async Task<ModelViewPage> GetNewLeaveApplicationPage(string url)
        {
            var response = await TalvoTec.Custom.AccountTemplates.StaticReferences.HttpCommsObject.GetEntity<LeaveApplicationDetailDTO>(url, TalvoTec.Custom.AccountTemplates.StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null)
            {
                return new LeaveApplicationModelViewPage(response.Object);          
            }
            return null;
        }
        
        /// <summary>
        /// modelId is concatenated straight onto url, so url needs its trailing slash, e.g.
        /// LeaveApplications/GetLeaveApplicationDetail/ with id 15 becomes
        /// LeaveApplications/GetLeaveApplicationDetail/15.
        /// </summary>
        public static async Task<ModelViewPage> GetSelectedLeaveApplicationPage(string url,int modelId)
        {
            var response = await TalvoTec.Custom.AccountTemplates.StaticReferences.HttpCommsObject.GetEntity<LeaveApplicationDetailDTO>(url + modelId, TalvoTec.Custom.AccountTemplates.StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null)
            {
                return new LeaveApplicationModelViewPage(response.Object);
            }
            return null;
        }

        protected override async Task<ModelViewPage> GetSelectedModelViewPage(object model)
        {
            // The selected object must be a LeaveApplicationItemDTO for its ModelId to be read.
            return await GetSelectedLeaveApplicationPage("LeaveApplications/GetLeaveApplicationDetail/", (model as LeaveApplicationItemDTO).ModelId);
            
        }

        protected override async Task<ModelViewPage> GetNewModelViewPage()
        {
            return await GetNewLeaveApplicationPage("LeaveApplications/GetNewApplicationForm");
        }
    }
}
