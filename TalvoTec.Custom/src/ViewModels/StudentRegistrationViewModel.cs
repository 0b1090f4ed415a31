/*
 * Drives the student registration screen: PinPrompt decides how the user gains access, and
 * GetCollectionDataFromServer loads and numbers the student rows. Staff users skip the prompt, and
 * the branch named by BranchId is loaded directly. Other users pick a family ID or a school code.
 * Each choice sets PinQuestion and PinVerificationEndPoint before the base prompt runs. The
 * overridden VerifyPin branches on that endpoint and stores either FamilyLinkID or CurrentBranch,
 * and PinPrompt then reads FamilyLinkID to register through the family link.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.Helpers;
using Microsoft.Maui.Graphics;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using System.ComponentModel.Design;

namespace TalvoTec.Custom.ViewModels
{
    public class StudentRegistrationViewModel : ModelViewHostViewModel
    {
        /// <summary>
        /// Set only by VerifyPin after the family-link endpoint answers with success; PinPrompt
        /// reads it afterwards to fill the FamilyLinkRegistrationDTO.
        /// </summary>
        private string FamilyLinkID;
        /// <summary>
        /// Reads through CurrentBranch without a null check, so a branch must have been loaded by
        /// PinPrompt or VerifyPin first.
        /// </summary>
        public string CurrentParentBranchCode { get => CurrentBranch.ParentPinCode; }

        public Branch CurrentBranch { get; set; }
        public Branch CurrentGrade { get; set; }
        public string GradeName { get; set; }

        /// <summary>
        /// -1 means no branch was given; PinPrompt's staff path returns false in that case.
        /// </summary>
        public int BranchId { get; set; } = -1;
        public int GradeId { get; set; } = -1;
        string schoolPinEndPoint = "Schools/GetSchoolUsingPinCode";
        string studentFamilyLinkEndPoint = "Students/VerifyFamilyLink";
        string schoolPinQuestion = "Enter your Child's School Pass Code";
        string studentFamilyLinkQuestion = "Enter Family ID to synchronize children";
        /// <summary>
        /// Starts at -1 because ListModelDelegate increments before use, so the first row gets
        /// index 0.
        /// </summary>
        int colorCounter = -1;
        Color[] ColorsArray = PersonHelper.ColorsArray;

        public StudentRegistrationViewModel(int branchId, int gradeId, string gradeName)
        {
            // The view model starts in school-code mode, with verification required and not yet
            // done.
            IsPINVerificationRequired = true;
            HasPINBeenVerified = false;
            PinQuestion = schoolPinQuestion;
            PinVerificationEndPoint = schoolPinEndPoint;
            BranchId = branchId;
            GradeId = gradeId;
            GradeName = gradeName;
        }

        public override async Task<bool> PinPrompt()
        {
            if (StaticReferences.IsCurrentRoleAStaffRole)
            {
                // Staff are never prompted, so without a branch there is nothing to load and
                // access is refused.
                if (BranchId == -1)
                {
                    return false;
                }

                //we are in the register children section so we should just get the given branch and return true
                var branchDTO = await StaticReferences.HttpCommsObject.GetEntity<Branch>($"Students/GetBranchDetail/{BranchId}/{GradeId}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
                if (branchDTO.Object == null)
                {
                    return false;
                }
                CurrentBranch = branchDTO.Object;
                
                // Narrows the loaded branch to the single grade whose Id equals GradeId; if no
                // grade matches, every grade is kept.
                var CurrentGrade = CurrentBranch.Grades.Where(g => g.Id == GradeId).FirstOrDefault();
                if (CurrentGrade != null)
                {
                    CurrentBranch.Grades.Clear();
                    CurrentBranch.Grades.Add(CurrentGrade);
                }
                return true;
            }
            else
            {
                string familyIDStr = "Use Family ID";
                string schoolCodeStr = "Use School Code";
                string res = await Shell.Current.DisplayActionSheet("Choose Code Type", "Cancel", null,familyIDStr,schoolCodeStr);
                // DisplayActionSheet returns the caption of the tapped button, so comparing to the
                // literal texts identifies the choice.
                if(res == "Cancel") { return false; }
                if (res == familyIDStr)
                {
                    // Both fields must be switched before base.PinPrompt, because VerifyPin picks
                    // its request by comparing PinVerificationEndPoint with the family-link
                    // endpoint.
                    PinQuestion = studentFamilyLinkQuestion;
                    PinVerificationEndPoint = studentFamilyLinkEndPoint;
                    bool pinIsValid = await base.PinPrompt();
                    if (!pinIsValid)
                    {
                        return false;
                    }
                    // UserTablePK is converted with Convert.ToInt32, which throws if it is not
                    // numeric text.
                    var dto = new FamilyLinkRegistrationDTO()
                    {
                        FamilyLink = FamilyLinkID,
                        UserId = Convert.ToInt32(StaticReferences.DataBase.MainUserInfoAccount.UserTablePK)
                    };
                    var resMessage = await StaticReferences.HttpCommsObject.PostEntity(dto, "Students/RegisterUsingFamilyLink", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
                    if(resMessage.IsSuccessStatusCode)
                    {
                        // On success the exit flag is set and the user's roles are refreshed
                        // before the alert is shown.
                        ForceExitOnSuccessfullPin = true;
                        await AuthenticationHelper.UpdateActiveUserRoles();
                        await DisplayHelper.DisplayAlert("Success", "Successfully synced students using Family ID.", "Ok");
                        return true;
                    }
                    else
                    {
                        await DisplayHelper.DisplayAlert("Error", "Family ID is incorrect.", "Ok");
                        return false;
                    }
                    
                }
                
                // Any answer other than Cancel or the family ID choice ends here; both fields are
                // reset because an earlier attempt may have left them on the family-link values.
                PinQuestion = schoolPinQuestion;
                PinVerificationEndPoint = schoolPinEndPoint;
                bool result = await base.PinPrompt();
                return result;
            }
        }

        protected override async Task<bool> VerifyPin(string pinCode)
        {
            bool res = false;
            // Family links are only checked for a success status. The school flow appends
            // "/Parent" to the code and needs a Branch object back.
            if (PinVerificationEndPoint == studentFamilyLinkEndPoint)
            {
                //we want to verify a family link
                var httpRes = await StaticReferences.HttpCommsObject.GetEntity(PinVerificationEndPoint+"/"+pinCode,StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
                if(httpRes.IsSuccessStatusCode)
                {
                    res = true;
                    FamilyLinkID = pinCode;
                }
                
            }
            else
            {
                //this is the flow where we want to get the branch object and use the pin code
                var branchDTO = await StaticReferences.HttpCommsObject.GetEntity<Branch>(PinVerificationEndPoint + "/" + pinCode + "/Parent", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
                if (branchDTO.Object != null)
                {
                    CurrentBranch = branchDTO.Object;
                    res = true;
                }
            }
            

            if (res)
            {
                // The flag is only ever raised here, never cleared on failure. The value returned
                // comes from base.VerifyPin, not from res.
                HasPINBeenVerified = true;
            }
            return await base.VerifyPin(pinCode);
        }

        public ListInfoAppViewModel ListModelDelegate(Student s)
        {
            // Cycles the counter through the array length; with 5 colors the calls give
            // 0,1,2,3,4,0 and so on.
            colorCounter = (colorCounter+1) % ColorsArray.Length;

            // A student missing either the father's phone number or name is listed in red text to
            // prompt completing the details.
            bool doesNeedFillDetails = string.IsNullOrEmpty(s.FatherPhoneNumber) || string.IsNullOrEmpty(s.FatherName);

            var res = new ListInfoAppViewModel()
            {
                Description = s.PersonalDetail.FullName,
                DescriptionTextColor = doesNeedFillDetails? Colors.Red : StaticReferences.GetTargetColor("Black"),
                Model = s,
                IsImageVisible = false,
                ButtonBackgroundColor = StaticReferences.GetTargetColor("Primary"),
                ButtonCornerRadius = 50,
                ItemViewCustomization = ModelsSharedProject.DataModels.Custom.Enums.ItemViewCustomizations.Grid
            };

            return res;
            
        }

        protected override async Task<bool> GetCollectionDataFromServer()
        {
            // Parents use a fixed endpoint. Staff requests carry the grade and the current role,
            // for example "GetAllStudentsForStaff/3/Teacher".
            colorCounter = -1;
            string endPoint = "GetAllStudentsForParent";
            if (StaticReferences.IsCurrentRoleAStaffRole)
            {
                endPoint = $"GetAllStudentsForStaff/{GradeId}/{StaticReferences.CurrentRole}";
            }
            await StudentHelper.GetStudentsForThisRole<Student>(endPoint, ModelsCollection,ListModelDelegate,StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            colorCounter = -1;
            // Rows are numbered from 1, and the font shrinks as the number gains digits: 1–9
            // Medium, 10–99 Small, 100–999 Micro, 1000 and up Caption. Row 42, for example, gets
            // "Small".
            int counter = 1;
            foreach (var s in ModelsCollection)
            {
                s.ButtonText = counter.ToString();
                s.ButtonFontSizeStr = "Medium";
                if (counter > 999) { s.ButtonFontSizeStr = "Caption"; }
                else if (counter > 99) { s.ButtonFontSizeStr = "Micro"; }
                else if (counter > 9) { s.ButtonFontSizeStr = "Small"; }
                counter++;
            }
            return await base.GetCollectionDataFromServer();
        }
    }
}
