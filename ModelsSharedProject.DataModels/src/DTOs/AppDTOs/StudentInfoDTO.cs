/*
 * A student list item holding parent, grade, logical grade and branch ids, plus display names for
 * the branch's school, the branch, the grade, the grade initials and the section. It also holds a
 * family id and a monthly fee. Each setter calls OnPropertyChanged with its own property name, and
 * all but MonthlyFee do so only when the new value differs from the stored one. The constructor
 * adds the grade name, grade initials and section name to the inherited TagProperties list.
 */
using System;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
   public class StudentInfoDTO : ListItemDTO
    {
        private int _parentId;
        public int ParentId
        {
            get
            {
                return _parentId;
            }
            set
            {
                // An equal value is neither stored nor announced, so writing back the same id
                // stays silent.
                if (_parentId != value)
                {
                    _parentId = value;
                    OnPropertyChanged("ParentId");
                }
            }
        }

        private int? _gradeId;
        public int? GradeId
        {
            get
            {
                return _gradeId;
            }
            set
            {
                // Nullable comparison treats null and 0 as different, so clearing a grade id does
                // notify.
                if (_gradeId != value)
                {
                    _gradeId = value;
                    OnPropertyChanged("GradeId");
                }
            }
        }

        private int? _logicalGradeId;
        public int? LogicalGradeId
        {
            get
            {
                return _logicalGradeId;
            }
            set
            {
                if (_logicalGradeId != value)
                {
                    _logicalGradeId = value;
                    OnPropertyChanged("LogicalGradeId");
                }
            }
        }

        private int? _branchId;
        public int? BranchId
        {
            get
            {
                return _branchId;
            }
            set
            {
                if (_branchId != value)
                {
                    _branchId = value;
                    OnPropertyChanged("BranchId");
                }
            }
        }

        private String _branchSchoolName;
        public String BranchSchoolName
        {
            get
            {
                return _branchSchoolName;
            }
            set
            {
                // String != compares text rather than references, so an equal string from another
                // source stays silent; null and empty count as different.
                if (_branchSchoolName != value)
                {
                    _branchSchoolName = value;
                    OnPropertyChanged("BranchSchoolName");
                }
            }
        }

        private String _branchName;
        public String BranchName
        {
            get
            {
                return _branchName;
            }
            set
            {
                if (_branchName != value)
                {
                    _branchName = value;
                    OnPropertyChanged("BranchName");
                }
            }
        }


        private String _gradeName;
        public String GradeName
        {
            get
            {
                return _gradeName;
            }
            set
            {
                if(_gradeName != value)
                {
                    _gradeName = value;
                    OnPropertyChanged("GradeName");
                }
            }
        }

        private String _gradeInitials;
        public String GradeInitials
        {
            get
            {
                return _gradeInitials;
            }
            set
            {
                if (_gradeInitials != value)
                {
                    _gradeInitials = value;
                    OnPropertyChanged("GradeInitials");
                }
            }
        }

        private String _sectionName;
        public String SectionName
        {
            get
            {
                return _sectionName;
            }
            set
            {
                if (_sectionName != value)
                {
                    _sectionName = value;
                    OnPropertyChanged("SectionName");
                }
            }
        }

        private String _familyId;
        public String FamilyId
        {
            get
            {
                return _familyId;
            }
            set
            {
                // The family id is held as text, so it uses the same text comparison as the name
                // properties.
                if(_familyId != value)
                {
                    _familyId = value;
                    OnPropertyChanged("FamilyId");
                }
            }
        }

        private double? _MonthlyFee;
        public double? MonthlyFee
        {
            get
            {
                return _MonthlyFee;
            }
            set
            {
                // Unlike the other setters here, this one notifies on every assignment, even when
                // the value is unchanged.
                _MonthlyFee = value;
                OnPropertyChanged("MonthlyFee");
            }
        }

        /// <summary>
        /// This constructor only adds names, so it relies on the base type having already created
        /// TagProperties. Every new instance adds the same three names.
        /// </summary>
        public StudentInfoDTO()
        {
            TagProperties.Add("GradeName");
            TagProperties.Add("GradeInitials");
            TagProperties.Add("SectionName");
        }
    }
}
