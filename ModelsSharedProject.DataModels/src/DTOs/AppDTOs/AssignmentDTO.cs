/*
 * Holds one assignment as a list item whose display values are derived in two setters: setting
 * DateTime refills Day, Month and Year, and setting AssignmentType refills AssignmentTypeString,
 * which Title also returns. Every settable property except BranchId and IsPassiveAssignment raises
 * OnPropertyChanged with its own name. The constructor registers four group names in the inherited
 * TagProperties. The overrides answer per group name with a calendar flag, an icon file, a title
 * and date parts. Names they do not handle fall back to false, "", null and "" respectively.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;
using System;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
    /// <summary>
    /// Assignment list item; setting DateTime or AssignmentType refreshes the derived display
    /// properties.
    /// </summary>
    public class AssignmentDTO : ListItemDTO
    {
        private int id;
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// The icon name is fixed and ignores the assignment type; per-group icons come from
        /// GetImageIcon instead.
        /// </summary>
        public String ImageIcon { get
            {
                return "page_icon.png";
            }
        }
        /// <summary>
        /// No change notification is raised under the name "Title"; only the "AssignmentTypeString"
        /// notification signals that its value moved.
        /// </summary>
        public String Title
        {
            get
            {
                return AssignmentTypeString;
            }
        }

        private String subjectName;
        public String SubjectName
        {
            get
            {
                return subjectName;
            }
            set
            {
                subjectName = value;
                OnPropertyChanged("SubjectName");
            }
        }

        private String gradeName;
        public String GradeName
        {
            get { return gradeName; }
            set { gradeName = value;  OnPropertyChanged("GradeName"); }
        }

        private String branchName;
        public String BranchName
        {
            get { return branchName; }
            set { branchName = value; OnPropertyChanged("BranchName"); }
        }

        /// <summary>
        /// BranchId and IsPassiveAssignment are plain auto-properties, so changing them raises no
        /// OnPropertyChanged.
        /// </summary>
        public int BranchId { get; set; }

        private String _Day;
        public String Day
        {
            get { return _Day; }
            set { _Day = value; OnPropertyChanged("Day"); }
        }

        private String _Month;
        public String Month
        {
            get { return _Month; }
            set { _Month = value; OnPropertyChanged("Month"); }
        }

        private String _Year;
        public String Year
        {
            get { return _Year; }
            set { _Year = value; OnPropertyChanged("Year"); }
        }

        private DateTime dateTime;
        public DateTime DateTime
        {
            get
            {
                return dateTime;
            }
            set
            {
                // The field must be set before the three formats below, since they read the
                // DateTime property, which returns this field. "dd" pads to two digits, so day 5
                // gives "05".
                dateTime = value;
                // Day, Month and Year are refreshed from the new value; "MMM" and "dddd" use the
                // current culture.
                Day = DateTime.ToString("dd");
                Month = DateTime.ToString("MMM");
                Year = DateTime.ToString("yyyy");
                OnPropertyChanged("DateTime");
            }
        }

        /// <summary>
        /// Only GetImageIcon reads this flag, to choose between the passive and the normal icon
        /// names.
        /// </summary>
        public bool IsPassiveAssignment { get; set; }

        private String assignmentTypeString;
        public String AssignmentTypeString
        {
            get
            {
                return assignmentTypeString;
            }
            set
            {
                assignmentTypeString = value;
                OnPropertyChanged("AssignmentTypeString");
            }
        }

        private AssignmentTypes? assignmentType;
        public AssignmentTypes? AssignmentType
        {
            get
            {
                return assignmentType;
            }
            set
            {
                assignmentType = value;
                // A null type gives an empty string, because Nullable.ToString returns "" when it
                // has no value.
                AssignmentTypeString = value.ToString();
                OnPropertyChanged("AssignmentType");
            }
        }

        /// <summary>
        /// GradeName is registered here but has no branch in any override, so that group gets the
        /// fallback answers: false, "", null and "".
        /// </summary>
        public AssignmentDTO()
        {
            TagProperties.Add("DateTime");
            TagProperties.Add("SubjectName");
            TagProperties.Add("GradeName");
            TagProperties.Add("AssignmentTypeString");
        }
        public override bool IsCalendarItem(string groupName)
        {
            if (groupName == "DateTime")
            {
                return true;
            }
            return false;
        }
        public override String GetImageIcon(string groupName)
        {
            // For "DateTime" the icon is null, while an unmatched group name gets "" at the end.
            if(groupName == "DateTime")
            {
                return null;
            }
            if (groupName == "SubjectName")
            {
                // "Maths Extra" gives "maths_extra_icon.png"; a null SubjectName throws here.
                return SubjectName.ToLower().Replace(" ", "_") + "_icon.png";
            }
            // Matches the group name "AssignmentType", while TagProperties registers
            // "AssignmentTypeString", so the two names differ.
            if (groupName == "AssignmentType")
            {
                if(IsPassiveAssignment)
                {
                    if (AssignmentType == AssignmentTypes.Homework)
                    {
                        return "homework_passive_icon.png";
                    }
                    else if (AssignmentType == AssignmentTypes.Test)
                    {
                        return "grade_test_passive_icon.png";
                    }
                    // Any type other than Homework or Test, including null, falls back to
                    // classwork.
                    return "classwork_passive_icon.png";
                }

                if (AssignmentType == AssignmentTypes.Homework)
                {
                    return "homework_icon.png";
                }
                else if (AssignmentType == AssignmentTypes.Test)
                {
                    return "grade_test_icon.png";
                }
                return "classwork_icon.png";
            }
            return "";
        }

        public override object GetDateSubPart(string groupName, string subPartName)
        {
            // Each part is formatted again from DateTime instead of read from Day, Month or Year;
            // the setter uses the same formats, so both give the same text. "DateTime" returns the
            // boxed DateTime value itself, and any other sub-part or group gives null.
            if (groupName == "DateTime")
            {
                if (subPartName == "Day")
                {
                    return DateTime.ToString("dd");
                }
                if (subPartName == "Month")
                {
                    return DateTime.ToString("MMM");
                }
                if (subPartName == "Year")
                {
                    return DateTime.ToString("yyyy");
                }
                if (subPartName == "DateTime")
                {
                    return DateTime;
                }
                return null;
            }
            return null;
        }

        public override string GetTitle(string groupName)
        {
            if (groupName == "DateTime")
            {
                // This long title spells out the full weekday and month names, which come from the
                // current culture, while the day stays two digits and the year four.
                return DateTime.ToString("dddd, dd MMMM yyyy");
            }
            if (groupName == "SubjectName")
            {
                // A null SubjectName throws here, as in GetImageIcon.
                return SubjectName.ToUpper();
            }
            // As with the icons, a null AssignmentType or any type other than Homework or Test
            // reads as "CLASS WORK".
            if (groupName == "AssignmentType")
            {
                if (AssignmentType == AssignmentTypes.Homework)
                {
                    return "HOME WORK";
                }
                else if (AssignmentType == AssignmentTypes.Test)
                {
                    return "TEST";
                }
                return "CLASS WORK";
            }
            return "";
        }
    }
}
