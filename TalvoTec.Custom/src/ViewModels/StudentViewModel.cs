/*
 * Edits a single Student record against the server. UpdateLocalModel fetches the schools for the
 * parent branch code. When StudentBranch is set, it trims them to that branch's school and branch,
 * fills the StudentView school list, and preselects school, branch and grade. UpdateRemoteModel
 * reshapes the student before saving. For a new student, it then sends the server's response text
 * to the father by SMS. RunDeletePreRequisites asks for an exit reason and rewrites
 * EndPointDelete, which DeleteRemoteModel then uses.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Pages.SubViews;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using System.ComponentModel.Design;
using ModelsSharedProject.DataModels.Custom.Helpers;

namespace TalvoTec.Custom.ViewModels
{
    public class StudentViewModel : ModelViewViewModel
    {
        /// <summary>
        /// Null when StudentBranch is null; UpdateLocalModel reads it before its own null check.
        /// </summary>
        public string ParentBranchCode { get => StudentBranch?.ParentPinCode; }
        public Branch StudentBranch { get; set; }
        /// <summary>
        /// Null whenever Model holds something other than a Student.
        /// </summary>
        public Student StudentModel { get => Model as Student; }
        public int? CurrentGradeId { get; set; }


        public override string ModelPK { get; set; }
        public override string JWT { get; set; }
        public override object Model { get; set; }
        public override View RootView { get; set; }
        public override View RootViewReadOnly { get; set; }
        /// <summary>
        /// Null whenever RootView is not a StudentView; UpdateLocalModel uses it for all picker
        /// work.
        /// </summary>
        public StudentView MainStudentView
        {
            get => RootView as StudentView;
        }

        public override async Task<object> UpdateLocalModel()
        {
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
            // The request is built from ParentBranchCode, so StudentBranch decides which schools
            // come back.
            GenericEntityDto<List<School>> schoolListDtoWrapperObj = await StaticReferences.HttpCommsObject.GetEntity<List<School>>("Students/GetBranchUsingCode/" + ParentBranchCode, JWT);
            var schoolObjs = schoolListDtoWrapperObj.Object;
            if (schoolObjs != null)
            {
                List<School> allSchools = schoolObjs;
                if (StudentBranch != null)
                {
                    // The loop walks a copy because schools are removed from allSchools inside it.
                    // Every school other than the one holding StudentBranch is dropped. In the
                    // school that stays, each active branch with a different Id is removed from
                    // its Branches list.
                    var listWithoutStudentSchool = allSchools.ToList();

                    School school = allSchools.Where(s => s.ActiveBranches.Select(b => b.Id).Contains(StudentBranch.Id)).FirstOrDefault();

                    for (var ind = 0; ind < listWithoutStudentSchool.Count; ind++)
                    {
                        var s = listWithoutStudentSchool[ind];

                        if(s.Id != school.Id)
                        {
                            allSchools.Remove(s);
                        }
                        foreach (var b in s.ActiveBranches)
                        {
                            if (b.Id != StudentBranch.Id)
                            {
                                var actualSchool = allSchools.Where(sc => sc.Id == s.Id).FirstOrDefault();
                                if (actualSchool != null)
                                {
                                    actualSchool.Branches.Remove(b);
                                }
                            }
                        }
                    }
                    
                }
                // The trimmed list replaces the contents of the view's Schools collection before
                // any picker index is set.
                AppHelper.RefreshCollection<School>(MainStudentView.Schools, allSchools, true, 0);
                if (StudentModel.Id != 0)
                {
                    // For an existing student, the branch is found by the student's grade rather
                    // than by StudentBranch. First throws if no active branch contains that grade.
                    var studentSchoolBranch = allSchools.SelectMany((s) => s.ActiveBranches).Where((x) => x.Grades.Select(y => y.Id).Contains(StudentModel.Grade.Id)).First();
                    Grade studentGrade = StudentModel.Grade;
                    var school = allSchools.Where((x) => x.ActiveBranches.Contains(studentSchoolBranch)).First();
                    MainStudentView.SchoolPicker.SelectedIndex = MainStudentView.Schools.IndexOf(school);
                    MainStudentView.BranchPicker.SelectedIndex = MainStudentView.Branches.IndexOf(studentSchoolBranch);
                    // The grade is matched by Id, since the Grade object on the student need not
                    // be the same instance as the one in the picker list.
                    MainStudentView.GradePicker.SelectedIndex = MainStudentView.Grades.IndexOf(MainStudentView.Grades.Where(g=> g.Id == studentGrade.Id).First());

                }
                else
                {
                    // For a new student, StudentBranch must be set here. The grade defaults to the
                    // first in the list unless CurrentGradeId names one.
                    var studentSchool = StudentBranch.School;
                    var school = MainStudentView.Schools.Where(s => s.Id == studentSchool.Id).FirstOrDefault();
                    MainStudentView.SchoolPicker.SelectedIndex = MainStudentView.Schools.IndexOf(school);
                    var studentBranch = MainStudentView.Branches.Where(b => b.Id == StudentBranch.Id).FirstOrDefault();
                    MainStudentView.BranchPicker.SelectedIndex = MainStudentView.Branches.IndexOf(studentBranch);
                    var grade = MainStudentView.Grades.FirstOrDefault();
                    if (CurrentGradeId != null)
                    {
                        grade = MainStudentView.Grades.Where((g) => g.Id == CurrentGradeId).FirstOrDefault();
                    }
                    MainStudentView.GradePicker.SelectedIndex = MainStudentView.Grades.IndexOf(grade);

                }
            }
            return Model;
        }

        public override async Task<bool> UpdateRemoteModel()
        {
            int userId = Convert.ToInt32(StaticReferences.DataBase.MainUserInfoAccount.UserTablePK);
            ModelPK = StudentModel.Id.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

            // A new student is created with the current user as its only parent; updates send
            // Parents as null.
            if (StudentModel.Id == 0)
            {
                //student does not exist yet
                StudentModel.Parents = new List<Parent>
                {
                    new Parent()
                    {
                        UserId = userId
                    }
                };

            }
            else
            {
                StudentModel.Parents = null;
            }

            // Only GradeId is sent, so Grade is cleared on the model itself and is no longer set
            // after saving.
            if (StudentModel.Grade != null)
            {
                //we send the GradeId field instead of the Grade object
                StudentModel.GradeId = StudentModel.Grade.Id;
                StudentModel.Grade = null;
            }

            // ModelPK was just taken from StudentModel.Id, so a new student gives "0" here.
            bool isNewModel = ModelPK == "0" || ModelPK == ""; 
            bool res = await UpdateServerWithModelInfo<Student>(StudentModel);
            //lets check if we should send a message
            //1) request was successfull
            //2)its a new model
            //3) there is a server response to read
            if(res == true && isNewModel == true && LastHTTPResponseMessage != null)
            {
                // The response body of a successful add is treated as the auth code, and the UI
                // stays frozen while the SMS is sent.
                var authCode = await this.LastHTTPResponseMessage.Content.ReadAsStringAsync();
                ModelViews.ModelViewPage.CurrentModalViewPage.FreezeUI();
                await StudentHelper.SendAuthCodeViaSmsToParent(StudentModel.FatherPhoneNumber, StudentModel.PersonalDetail.FirstName, authCode);
                ModelViews.ModelViewPage.CurrentModalViewPage.UnFreezeUI();
            }
            return res;
        }

        public override bool IsModelValid()
        {
            var invalidPersonalDetails = string.IsNullOrEmpty(StudentModel.PersonalDetail.FirstName) || string.IsNullOrEmpty(StudentModel.PersonalDetail.LastName) || string.IsNullOrEmpty(StudentModel.FatherName);
            // A valid student needs a first name, last name and father's name, and a phone number
            // that AppHelper.IsValidPhoneNumber accepts.
            if (!AppHelper.IsValidPhoneNumber(StudentModel.FatherPhoneNumber) || invalidPersonalDetails)
            {
                return false;
            }
            return true;
        }

        public override async Task<bool> RunDeletePreRequisites()
        {
            string graduatedStr = "Student Graduated";
            string leavingStr = "Student Left School";
            string dataEntryStr = "Data Entry Error";
            var choice = await Shell.Current.DisplayActionSheet("Choose Reason","Cancel",null, graduatedStr, leavingStr, dataEntryStr);
            // Returning false leaves EndPointDelete as it was.
            if(choice == null || choice == "Cancel")
            {
                return false;
            }
            StudentExitReasons reason;
            if(choice == graduatedStr)
            {
                reason = StudentExitReasons.Graduated;
            }
            else if (choice == leavingStr)
            {
                reason = StudentExitReasons.Leaving;
            }
            else
            {
                reason = StudentExitReasons.DataEntry;
            }
            // Enum ToString gives the member name, so choosing "Student Graduated" yields
            // "Students/DeleteStudentWithReason/Graduated/".
            EndPointDelete = "Students/DeleteStudentWithReason/" + reason.ToString() + "/";
            return true;
        }

        public override async Task<bool> DeleteRemoteModel()
        {
            ModelPK = StudentModel.Id.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
            await DeleteModelFromServer(DisplayHelper);
            // True is returned whatever the delete result; the page pops itself afterwards.
            return true;
        }

        public override string EndPointGet { get; set; } = "Students/GetStudent/";

        public override string EndPointPost { get; set; } = "Students/AddStudent/";

        public override string EndPointDelete { get; set; } = "Students/DeleteStudent/";

        public override string EndPointPut { get; set; } = "Students/UpdateStudent/";

    }
}
