/*
 * Runs an attendance edit screen for a grade's students or for staff. It binds an
 * AttendanceDetailDTO to the views and resets student statuses from server leave data whenever the
 * picked date changes. It also saves or deletes the record through the inherited server endpoints.
 * The snapshot list of each student's prior status is shared state: UpdateLocalModel or the
 * date-change handler fills it, and UpdateRemoteModel compares the saved statuses against it to
 * send parent absence notifications.
 */
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.ViewModels;
using System.Globalization;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Services;
using TalvoTec.Custom.ModelViews;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Notification;
using Newtonsoft.Json;
using TalvoTec.Custom.Pages.SubViews.Attendances;

namespace TalvoTec.Custom.ViewModels.Attendance
{
    public class AttendanceViewModel : ModelViewViewModel
    {
        private View _rootView;

        public AttendanceDetailDTO AttendanceDetailViewModel { get; set; }

        /// <summary>
        /// Pairs of StudentId and status captured before editing. While it is null,
        /// UpdateRemoteModel sends no notifications.
        /// </summary>
        List<Tuple<int, StudentAttendanceStatus>> originalStudentAttendanceStatusList;

        public AttendancePostDTO AttendanceItemDetailPostDTO
        {
            get
            {
                // Yields null unless Model holds an AttendancePostDTO, which UpdateRemoteModel
                // assigns before reading this.
                return this.Model as AttendancePostDTO;
            }
        }

        public override View RootView
        {
            get { return this._rootView; }

            set
            {
                this._rootView = value;


                // The handler is attached through the AttendanceView cast, so the assigned view is
                // expected to be an AttendanceView.
                this.AttendanceView.DatePickerDateChanged += AttendanceView_DatePickerDateChanged;
            }
        }
        AttendanceView AttendanceView
        {
            get
            {
                return this.RootView as AttendanceView;
            }
        }

        /// <summary>
        /// The sender is the newly picked date itself, boxed as a DateTime, not the picker control.
        /// </summary>
        private async void AttendanceView_DatePickerDateChanged(object sender, EventArgs e)
        {
            var dateTime = (DateTime)sender;

            // Invariant culture keeps the posted date text the same whatever the device locale is.
            var sentDate = dateTime.ToString(AppConfig.DateTimeStringFormat, CultureInfo.InvariantCulture);

            // The grade id goes in the route and the date in the body. The response's Object holds
            // the ids of that grade's students on leave for the date.
            var getStudentIdsOnLeave = await StaticReferences.HttpCommsObject.PostEntityGetEntity<string, List<int>>(sentDate, $"Attendances/GetStudentIdsLeaveStatus/{this.AttendanceDetailViewModel.GradeDTO.ModelId.ToString()}",
                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            // The snapshot built next ignores the current statuses. It records OnLeave for
            // returned ids and IsPresent for everyone else, so students 1, 2 and 3 with 2 on leave
            // give (1, IsPresent), (2, OnLeave), (3, IsPresent). Marking 1 or 3 absent later will
            // then notify their parents.
            var studentIdsOnLeave = getStudentIdsOnLeave;

            //save current state for later use
            this.originalStudentAttendanceStatusList = this.AttendanceDetailViewModel.StudentAttendanceInfoDTOs.Select(a => !studentIdsOnLeave.Object.Contains(a.StudentId) ? Tuple.Create(a.StudentId, StudentAttendanceStatus.IsPresent) : Tuple.Create(a.StudentId, StudentAttendanceStatus.OnLeave)).ToList();


            // Everyone is reset to present first so flags from the previously picked date don't
            // carry over. Leave flags are then applied on top.
            foreach (var a in this.AttendanceDetailViewModel.StudentAttendanceInfoDTOs)
            {
                a.IsPresent = true;
            }


            foreach (var studentId in studentIdsOnLeave.Object)
            {
                var studentAttendanceInfoDTO = this.AttendanceDetailViewModel.StudentAttendanceInfoDTOs.Where(a => a.StudentId == studentId)
                    .FirstOrDefault();

                // Returned ids with no matching student in this list are skipped.
                if (studentAttendanceInfoDTO != null)
                    studentAttendanceInfoDTO.IsOnLeave = true;

            }
        }

        public override View RootViewReadOnly { get; set; }

        public override object Model { get; set; }

        public override string EndPointGet { get; set; } = "Attendances/GetExistingAttendances/";
        public override string EndPointPost { get; set; } = "Attendances/PostNewAttendance/";
        public override string EndPointPut { get; set; } = "Attendances/UpdateAttendance/";
        public override string EndPointDelete { get; set; } = "Attendances/DeleteAttendance/";

        public override string ModelPK { get; set; }

        public override string JWT { get; set; }

        public override async Task<bool> DeleteRemoteModel()
        {
            // The record id and the current account's token are placed in ModelPK and JWT before
            // the delete request.
            this.ModelPK = AttendanceDetailViewModel.ModelId.ToString();
            this.JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

            await DeleteModelFromServer(this.DisplayHelper);

            return true;
        }

        public override async Task<object> UpdateLocalModel()
        {
            this.RootView.BindingContext = this.AttendanceDetailViewModel;

            // A ModelId of 0 marks a record not yet saved, so only existing records get the
            // read-only view bound.
            if (this.AttendanceDetailViewModel.ModelId != 0)
            {
                this.RootViewReadOnly.BindingContext = this.AttendanceDetailViewModel;
            }

            //save current state for later use
            this.originalStudentAttendanceStatusList = this.AttendanceDetailViewModel.StudentAttendanceInfoDTOs.Select(a => Tuple.Create(a.StudentId, a.AttendanceStatus)).ToList();

            return this.AttendanceDetailViewModel;
        }

        public override async Task<bool> UpdateRemoteModel()
        {
            // The JSON round trip builds a separate AttendancePostDTO from the matching properties
            // of the bound detail object.
            this.Model = JsonConvert.DeserializeObject<AttendancePostDTO>(JsonConvert.SerializeObject(this.AttendanceDetailViewModel));

            // The date part is combined with the chosen Time, so a date at midnight plus a Time of
            // 09:30 becomes that date at 09:30. Model was copied before this, so its DateTime and
            // DateTimeString are set again below.
            this.AttendanceDetailViewModel.DateTime = this.AttendanceDetailViewModel.DateTime.Date + this.AttendanceDetailViewModel.Time;

            (this.Model as AttendancePostDTO).DateTimeString =
                 this.AttendanceDetailViewModel.DateTime
                 .ToString(AppConfig.DateTimeStringFormat, CultureInfo.InvariantCulture);

            (this.Model as AttendancePostDTO).DateTime = this.AttendanceDetailViewModel.DateTime;

            this.ModelPK = AttendanceDetailViewModel.ModelId.ToString();
            this.JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;



            // The returned flag reports whether the server update succeeded. Notifications are
            // sent only after a successful student save.
            var res = await this.UpdateServerWithModelInfo(this.AttendanceItemDetailPostDTO);


            if (res && !AttendanceDetailViewModel.IsStaffAttendance)
            {
                // The UI stays frozen while the notifications go out and is released after the
                // loop.
                ModelViewPage.CurrentModalViewPage.FreezeUI();

                //If success, Create Absence Reminder Notification
                if (originalStudentAttendanceStatusList != null)
                    foreach (var studentAttendanceStatus in originalStudentAttendanceStatusList)
                    {
                        //if previously marked present and is now marked absent, fire parent notification
                        var studentAttendanceInfoDTO = ((AttendanceDetailDTO)this.AttendanceItemDetailPostDTO).StudentAttendanceInfoDTOs.Where(s => s.StudentId == studentAttendanceStatus.Item1 && s.AttendanceStatus == StudentAttendanceStatus.IsAbsent && studentAttendanceStatus.Item2 == StudentAttendanceStatus.IsPresent).FirstOrDefault();

                        // A match needs IsPresent in the snapshot and IsAbsent after saving.
                        // Students on leave in the snapshot never trigger a notice.
                        if (studentAttendanceInfoDTO != null)
                        {
                            //construct absence notification
                            var studentName = studentAttendanceInfoDTO.Name;
                            var studentId = studentAttendanceInfoDTO.StudentId;
                            var branchId = ((AttendanceDetailDTO)this.AttendanceItemDetailPostDTO).BranchId;

                            // Formats use the current culture: two-digit day, abbreviated month
                            // and four-digit year, then 12-hour time with an AM/PM marker.
                            var attendanceDate = ((AttendanceDetailDTO)this.AttendanceItemDetailPostDTO).DateTime
                            .ToString("dd MMM yyyy");

                            var attendanceTime = ((AttendanceDetailDTO)this.AttendanceItemDetailPostDTO).DateTime
                            .ToString("hh:mm tt");


                            var absentTodayMessage = " was absent today.";

                            var attendanceRecordedAtMessage = $"\nAttendance was taken on {attendanceDate} at {attendanceTime}";

                            var detailTitle = "Student Absent";

                            // For earlier dates, the "today" wording is replaced with the
                            // attendance date.
                            if (((AttendanceDetailDTO)this.AttendanceItemDetailPostDTO).DateTime.Date < DateTime.Today)
                            {
                                absentTodayMessage = $" was absent on {attendanceDate}";
                            }

                            var detailDescription = $"Dear Parent,\n\n" +
                              $"This is to inform you that {studentName}{absentTodayMessage}{attendanceRecordedAtMessage}" +
                              $"\n\n" +
                              $"Best Regards,\n\n" +
                              $"School Administration";

                            // This short text is shown in the notification list, while
                            // DetailDescription carries the full letter.
                            var notificationDescription = $"{studentName} was absent...";

                            // The school name forms the file name of the logo image linked in the
                            // notification.
                            var schoolName = ((AttendanceDetailDTO)this.AttendanceItemDetailPostDTO).SchoolName;

                            //Notification Details
                            var pushMessage = new AppNotificationDTO
                            {
                                Notification = new AppNotification
                                {
                                    Title = detailTitle,
                                    SubTitle = string.Empty,
                                    Description = notificationDescription,
                                    TargetRoles = "Parent",
                                    DetailTitle = detailTitle,
                                    DetailDescription = detailDescription,
                                    DetailImageUrl = $"{StaticReferences.RemoteServerUrl}Images/{AppConfig.ImageFolderGUID}/{schoolName}_Logo.png",
                                    AppNotificationType = AppNotificationType.AbsenceReminder,
                                    ModelId = studentId,
                                    BranchId = branchId
                                }
                            };

                            // No uploaded files are attached to absence notices.
                            pushMessage.UploadIds = null;

                            // Notices are sent one per matched student, each awaited before the
                            // next.
                            await NotificationHandler.SendNotification(pushMessage);




                        }
                    }

                ModelViewPage.CurrentModalViewPage.UnFreezeUI();
            }

            // Returns the server result, whether or not any notifications were sent.
            return res;
        }
    }
}
