/*
 * Sets up the staff registration flow for a SchoolAdmin. The user must enter a PIN that has not
 * yet been verified, and registration runs once the PIN succeeds.
 */
using TalvoTec.Custom.ViewModels.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;

namespace TalvoTec.Custom.ViewModels
{
    public class AdministratorRegistrationViewModel : StaffMemberRegistrationViewModel<SchoolAdmin>
    {
        /// <summary>
        /// This is null whenever StaffMember is not a SchoolAdmin, because the as cast returns null
        /// instead of throwing.
        /// </summary>
        public SchoolAdmin Administrator => StaffMember as SchoolAdmin;
        public AdministratorRegistrationViewModel() : base()
        {
            IsPINVerificationRequired = true;
            HasPINBeenVerified = false;
            PinQuestion = "Enter your School Administrator's Pin Code";
            PersonRole = "SchoolAdmin";
            RegisterOnSuccessfullPin = true;
        }
    }
}
