/*
 * Editable user contact details whose setters call OnPropertyChanged, together with validation and
 * a plain-text summary.
 */
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.Interfaces;
using ModelsSharedProject.DataModels.ViewModels;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class UserDetailsDto : BaseInfoViewModel
    {
        private string _Name;
        private string _MobileNumber;
        private string _Address;
        private bool _IsReadOnly;

        public string Name
        {
            get => _Name;
            set
            {
                _Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string MobileNumber
        {
            get => _MobileNumber;
            set
            {
                _MobileNumber = value;
                OnPropertyChanged(nameof(MobileNumber));
            }
        }

        public string Address
        {
            get => _Address;
            set
            {
                _Address = value;
                OnPropertyChanged(nameof(Address));
            }
        }

        public bool IsReadOnly
        {
            get => _IsReadOnly;
            set
            {
                _IsReadOnly = value;
                OnPropertyChanged(nameof(IsReadOnly));
            }
        }

        /// <summary>
        /// Fails when AppHelper.IsValidPhoneNumber rejects MobileNumber, which is checked first, or
        /// when Name or Address is null. Empty strings pass the null checks, and IsReadOnly plays
        /// no part in the result.
        /// </summary>
        public override bool IsModelValid()
        {
            if (!AppHelper.IsValidPhoneNumber(MobileNumber)) return false;
            if (Name == null
                || Address == null) return false;

            return true;
        }

        /// <summary>
        /// Joins the three fields with newlines and adds a trailing newline, and a null field
        /// becomes an empty line. For example, Name "A", MobileNumber "1" and Address null give A,
        /// a newline, 1, a newline, then a final newline.
        /// </summary>
        public string GetSummary()
        {
            return Name + "\n" + MobileNumber + "\n" + Address + "\n";
        }
    }
}
