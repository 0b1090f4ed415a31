/*
 * Holds one staff role's name, display name, selection state and auth code as bindable properties,
 * each setter storing its value and then calling OnPropertyChanged; setting the selection also
 * fills in an auth code if none exists.
 */
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.ViewModel.StaffAddEdit
{
    
    
    public class StaffRoleInfoViewModel:BaseInfoViewModel
    {
        private string roleName;
        private string displayRoleName;
        private bool? isSelected;
        private string authCode;
        
        public string RoleName
        {

            get => roleName;
            set
            {
                roleName = value;
                OnPropertyChanged(nameof(RoleName));
            }
        }
        public string DisplayRoleName
        {

            get => displayRoleName;
            set
            {
                displayRoleName = value;
                OnPropertyChanged(nameof(DisplayRoleName));
            }
        }
        public bool? IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                // Any assignment, even null or false, creates a code when AuthCode is still null.
                // An existing code is kept, so toggling selection reuses the first one. AuthCode's
                // change call runs before IsSelected's.
                if (AuthCode==null)
                {
                    AuthCode= ModelsSharedProject.DataModels.Custom.Abstract.StaffMember.NewStaffAuthCode();
                }
                OnPropertyChanged(nameof(IsSelected));
            }
        }
        
        public string AuthCode
        {
            get => authCode;
            set
            {
                authCode = value;
                OnPropertyChanged(nameof(AuthCode));
            }
        }

    }
}
