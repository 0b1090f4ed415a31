/*
 * Configures staff registration for teachers. The constructor requires PIN verification, sets the
 * prompt text and "Teacher" role, and asks for registration once the PIN succeeds. TeacherId and
 * Teacher read the base StaffMember, giving 0 or null when none is set.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.ViewModels.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;

namespace TalvoTec.Custom.ViewModels
{
    public class TeacherRegistrationViewModel : StaffMemberRegistrationViewModel<Teacher>
    {
        public int TeacherId
        {
            get => StaffMember?.Id ?? 0;
        }
        public Teacher? Teacher
        {
            get => StaffMember as Teacher;
        }
        public TeacherRegistrationViewModel()
        {
            IsPINVerificationRequired = true;
            HasPINBeenVerified = false;
            PinQuestion = "Enter your Teacher's Pin Code";
            PersonRole = "Teacher";
            RegisterOnSuccessfullPin = true;
        }
    }
}
