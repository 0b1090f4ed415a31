/*
 * Describes one subject result as a list row, with day and month text derived from its date and a
 * hidden/published flag that views can bind to. A post variant adds the date as a string to the
 * detail model.
 */
using System;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Result;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult
{  
    public class SubjectResultItemDTO : ListItemDTO
    {

        public DateTime DateTime { get; set; }

        public string Day
        {
            get
            {
                return DateTime.ToString("dd");
            }
        }

        public string Month
        {
            get
            {
                return DateTime.ToString("MMM");
            }
        }
        
        public bool IsManualAssessmentSubjectResult { get; set; }
        
        private bool _IsHidden;
        /// <summary>
        /// VisibilityStatus has no setter and no backing field of its own, so the IsHidden setter
        /// must also announce it. Without that, bound views would keep showing the old "Hidden" or
        /// "Published" text.
        /// </summary>
        public bool IsHidden 
        { 
            get
            {
                return _IsHidden;
            }

            set
            {
                _IsHidden = value;
                OnPropertyChanged(nameof(IsHidden));
                OnPropertyChanged(nameof(VisibilityStatus));
            }
        }

        public string VisibilityStatus 
        { 
            get
            {
                return IsHidden ? "Hidden" : "Published";
            }
        }
        
    }

    /// <summary>
    /// Inherits every subject result detail field and adds the date in text form for posting.
    /// </summary>
    public class SubjectResultPostDTO : SubjectResultDetailDTO
    {
        public string DateTimeString { get; set; }
    }
  
}
