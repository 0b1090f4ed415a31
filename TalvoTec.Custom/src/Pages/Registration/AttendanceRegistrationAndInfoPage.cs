/*
 * Builds a grade's attendance list page and turns either a list selection or a new-item request
 * into an AttendanceModelViewPage. Both paths fetch an AttendanceDetailDTO over HTTP with the main
 * account's JWT token. Both then copy the time of day out of DateTime into Time, and return null
 * when the response holds no object. The title and the new-form route both depend on the host view
 * model being an AttendanceRegistrationViewModel with a GradeDTO.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.ViewModels;
using TalvoTec.Custom.ViewModels.Attendance;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance;

namespace TalvoTec.Custom.Pages.Registration
{
    public class AttendanceRegistrationAndInfoPage : ModelViewHostPage
	{
        /// <summary>
        /// Virtual so a subclass can send detail requests to another route; the item's ModelId is
        /// appended after a slash, e.g. model 42 gives Attendances/GetAttendanceDetail/42.
        /// </summary>
        protected virtual string AttendanceDetailEndPoint => "Attendances/GetAttendanceDetail";        

        /// <summary>
        /// Reads MVHVM as AttendanceRegistrationViewModel on each access; the result is null if the
        /// host view model is of another type.
        /// </summary>
        private AttendanceRegistrationViewModel AttendanceRegistrationViewModel => MVHVM as AttendanceRegistrationViewModel;
        

        public AttendanceRegistrationAndInfoPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
        {
           // The page title is the grade's name.
           Title = AttendanceRegistrationViewModel.GradeDTO.Name;           
            mainCustomListView.ListTitle = "";
            mainAddModelLabel.Text = "New Attendance";
            mainCustomListView.SelectionMode = Microsoft.Maui.Controls.SelectionMode.Single;
            mainCustomListView.DataTemplate = "AttendanceDataTemplate";
        }
                

        protected override async Task<ModelViewPage> GetSelectedModelViewPage(object model)
        {
            AttendanceItemDTO attendanceItemDTO = model as AttendanceItemDTO;
            var response = await StaticReferences.HttpCommsObject.GetEntity<AttendanceDetailDTO>(AttendanceDetailEndPoint + "/" + attendanceItemDTO.ModelId, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null)
            {
                // Time is split out of DateTime so the detail page holds a separate time-of-day
                // value, e.g. a 2:30 PM timestamp gives 14:30:00.
                response.Object.Time = response.Object.DateTime.TimeOfDay;
                return new AttendanceModelViewPage(response.Object);
            }
            return null;
        }

        protected override async Task<ModelViewPage> GetNewModelViewPage()
        {
            // The new form is requested per grade and current role:
            // Attendances/GetNewAttendanceForm/{grade ModelId}/{CurrentRole}.
            var response = await StaticReferences.HttpCommsObject.GetEntity<AttendanceDetailDTO>("Attendances/GetNewAttendanceForm/" + AttendanceRegistrationViewModel.GradeDTO.ModelId + "/" + StaticReferences.CurrentRole,StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if(response.Object != null)
            {
                // A new record starts at the current local time, replacing whatever date the form
                // returned, and Time is derived after that so both fields agree.
                response.Object.DateTime = DateTime.Now;
                response.Object.Time = response.Object.DateTime.TimeOfDay;
                return new AttendanceModelViewPage(response.Object);
            }
            return null;
        }
    }
}
