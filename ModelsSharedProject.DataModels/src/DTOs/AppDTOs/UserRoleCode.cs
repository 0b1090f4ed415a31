/*
 * A role code with its type and details, shown masked by default. DisplayCode gives the code
 * itself, or the same number of asterisks while IsCodeHidden is true.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;
using System;
using System.Linq;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
    public class UserRoleCode : BaseInfoViewModel
    {
        private String _Code;
        public String Code { get 
            {
                return _Code;
            }
            set
            {
                _Code = value;
                OnPropertyChanged("Code");
            }
        }

        public String DisplayCode
        {
            get
            {
                if(IsCodeHidden)
                {
                    // One * per character, so "AB12" shows as "****". Code must not be null here,
                    // because LINQ Select throws on a null source.
                    return String.Join("", Code.Select(c => "*"));
                }
                else
                {
                    return Code;
                }
            }
        }

        private bool _IsCodeHidden = true;
        public bool IsCodeHidden 
        { 
            get
            {
                return _IsCodeHidden;
            }
            set
            {
                _IsCodeHidden = value;
                OnPropertyChanged("IsCodeHidden");
                // DisplayCode has no setter of its own, so its change notice is raised here, where
                // its output changes.
                OnPropertyChanged("DisplayCode");
            }
        }

        public UserRoleCodeType CodeType { get; set; }

        private String _Details;
        public String Details { get
            {
                return _Details;
            }
            set
            {
                _Details = value;
                OnPropertyChanged("Details");
            }
        }
    }
}
