/*
 * Runs the teacher's side of school pickup: each time the page is shown, it either asks for a
 * grade in a modal dialogue or, once a grade is known, checks the device is within the branch's
 * pickup radius and leaves the page if not. PrepareHubComms subscribes to the grade's hub group,
 * then fills the list from students already queued on the server. Incoming guardian messages add
 * one row per student name or animate the row already there, and cancellation messages remove that
 * row.
 */
using ClientLibrariesNET;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Pages.SubViews;
using ModelsSharedProject.DataModels;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs;

namespace TalvoTec.Custom.Pages.Pickup
{
    public class TeacherSchoolPickupPage : SchoolPickupPage
    {
        #region PublicVariables
        #endregion

        #region PrivateVariables
        string noArrivalString = "No Pickup requests yet";
        /// <summary>
        /// True only while the grade dialogue is being pushed, so ContentPage_NavigatedFrom can
        /// tell that push apart from really leaving the page.
        /// </summary>
        bool pushedDialoguePage = false;
        string className = "";
        /// <summary>
        /// Kept once it loads, so later visits reuse its chosen branch and grade instead of asking
        /// again.
        /// </summary>
        TeacherSchoolPickupDialoguePage gradePickerDialogue;
        #endregion


        #region Constructor
        public TeacherSchoolPickupPage() : base()
        {
            mainTitleLabel.Text = "Send Students";
            mainCustomListView.ListTitle = "Pickup request for Students";
            mainCallAllLabel.IsVisible = false;
            mainCustomListView.EmptyTitle = noArrivalString;

            this.NavigatedTo += TeacherSchoolPickupPage_NavigatedTo;
        }
        #endregion


        #region PublicMethods
        protected override void ContentPage_NavigatedFrom(object sender, NavigatedFromEventArgs e)
        {
            // While the modal dialogue is being pushed over this page, the base leaving logic is
            // skipped.
            if (!pushedDialoguePage)
            {
                base.ContentPage_NavigatedFrom(sender, e);
            }
        }

        async void TeacherSchoolPickupPage_NavigatedTo(object sender, NavigatedToEventArgs e)
        {
            await CheckAndPresentDialoguePage();
        }
        async Task CheckAndPresentDialoguePage()
        {
            //If we have already worked out the Class then we don't need to show the dialogue again, just be sure we are close enough to the branch
            if (gradePickerDialogue != null)
            {
                // Only the distance is rechecked on return visits, using the branch saved in the
                // dialogue.
                if(!IsCloseToBranch(gradePickerDialogue.SelectedBranch.Latitude.Value, gradePickerDialogue.SelectedBranch.Longitude.Value, gradePickerDialogue.SelectedBranch.PickupRadius))
                {
                    await DisplayAlert("Distance Alert", "You are too far from the school branch", "Ok");
                    await Shell.Current.Navigation.PopAsync();
                }

                return;
            }
            //Push a modal page asking for the Grade we are picking for
            gradePickerDialogue = new TeacherSchoolPickupDialoguePage(this);

            //In case of no Internet, we return anyway in this case
            if (!await gradePickerDialogue.PreLoadData())
            {
                // Dropping the failed dialogue lets the next NavigatedTo build and load a new one.
                gradePickerDialogue = null;
                return;
            }

            pushedDialoguePage = true;
            await Shell.Current.Navigation.PushModalAsync(gradePickerDialogue);
            // PushModalAsync returns once the push is done, not when the dialogue closes, so the
            // flag covers only the push itself.
            pushedDialoguePage = false;
        }

        public override async Task<bool> PreLoadData()
        {
            if (!await base.PreLoadData())
            {
                return false;
            }

            return true;
        }

        public async void PrepareHubComms()
        {
            //Initalize our appropriate MainHub object with listener functions
            mainTitleLabel.Text = "Send Students" + "\n(" + gradePickerDialogue.SelectedGrade.Name + ")\n";

            // The minified grade name is both the hub group joined and the listener key. The same
            // name plus "_Cancel" carries cancellations.
            className = StudentHelper.MinifyGradeName(gradePickerDialogue.SelectedGrade.Fullname);
            mainHub.RegisterGenericListener(className, ProcessGuardiansMessage);
            mainHub.RegisterGenericListener(className + "_Cancel", ProcessGuardiansCancellationMessage);

            //Once the Teacher (Or any other user for that matter) logs in the appropriate group is added.
            await mainHub.AddUserToGroup(className);

            // Students queued before this teacher subscribed are loaded last, through the same
            // handler as live messages.
            await GetExistingStudentsFromQueueIfAny();
        }
        /// <summary>
        /// The teacher's rows come from hub messages, each wrapped as it arrives.
        /// </summary>
        public override ListInfoAppViewModel ListModelDelegate<T>(T s)
        {
            return new ListInfoAppViewModel() { Model = s };
        }

        async Task GetExistingStudentsFromQueueIfAny()
        {
            // Asks the server for the members of this grade's coded group that hold a student
            // role. Each returned name becomes one queue row.
            GenericEntityDto<List<string>> GuardiansInGroup = await StaticReferences.HttpCommsObject.GetEntity<List<string>>("Schools/GetUsersInGroup/" + mainHub.GetCodedName(className) + "/" + AuthorizedAppRoles.AllStudentRoles, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            // On any other status or a null body, the list is left as it is.
            if (GuardiansInGroup.StatusCode == System.Net.HttpStatusCode.OK && GuardiansInGroup.Object != null)
            {
                foreach (var student in GuardiansInGroup.Object)
                {
                    ProcessGuardiansMessage(student);
                }
            }
        }

        bool IsArrivalsQueueEmpty()
        {
            //If this is the start of the queue, it picks up from here.
            if (StudentsCollection.Count == 0)
            {
                return true;
            }
            return false;
        }

        TeacherSchoolPickupItemSubView IsStudentAlreadyInQueue(string studentName)
        {
            if (StudentsCollection.Count >= 1)
            {
                // Matching is by the row's displayed name, so two requests with the same name map
                // to one row.
                var AllSameRequests = StudentsCollection.Select(s => s.Model as TeacherSchoolPickupItemSubView).Where(x => x.NameLabelText == studentName);
                if (AllSameRequests != null && AllSameRequests.Count() > 0)
                {
                    return AllSameRequests.First();
                }
            }
            return null;
        }
        async void ProcessGuardiansMessage(string studentName)
        {
            if (IsArrivalsQueueEmpty())
            {
                StudentsCollection.Clear();
            }

            // A repeat request for a queued student animates that row rather than adding a second
            // one.
            var existingStudentSubViewObject = IsStudentAlreadyInQueue(studentName);
            if (existingStudentSubViewObject != null)
            {
                //The Guardian has re-added this student
                await existingStudentSubViewObject.AnimateReminder();

                return;
            }

            var newStudentObject = new TeacherSchoolPickupItemSubView(className, studentName, mainHub);

            // New rows go to the end, so the list keeps arrival order.
            StudentsCollection.Add(new ListInfoAppViewModel() { Model = newStudentObject });
        }

        async void ProcessGuardiansCancellationMessage(string studentName)
        {
            if (IsArrivalsQueueEmpty())
            {
                return;
            }

            var targetStudentView = IsStudentAlreadyInQueue(studentName);

            if (targetStudentView != null)
            {
                // Finds the wrapper whose Model is that exact view and removes it.
                var removeObject = StudentsCollection.Where(s => s.Model == targetStudentView).First();
                StudentsCollection.Remove(removeObject);
            }
        }
        #endregion
    }
}
