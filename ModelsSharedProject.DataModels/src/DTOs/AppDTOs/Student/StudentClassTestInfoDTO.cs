using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Interfaces;
using ModelsSharedProject.DataModels.ViewModels;
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Student
{
    /// <summary>
    /// One student's result in one class test.
    /// </summary>
    public class StudentClassTestInfoDTO : BaseSortableInfoViewModel, IGradableResult
    {
        /// <summary>
        /// Raised on every set of MarksAttained, with this DTO as the sender.
        /// </summary>
        public event EventHandler MarksAttainedChanged;

        public int StudentId { get; set; }
        public int ClassTestId { get; set; }
        public int SubjectId { get; set; }

        private string _Name;
        public string Name
        {
            get => _Name;
            set
            {
                _Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        private string _SubjectName;
        public string SubjectName
        {
            get => _SubjectName;
            set
            {
                _SubjectName = value;
                OnPropertyChanged(nameof(SubjectName));
            }
        }

        private string _GradeName;
        public string GradeName
        {
            get => _GradeName;
            set
            {
                _GradeName = value;
                OnPropertyChanged(nameof(GradeName));
            }
        }

        private DateTime _DateTime;
        [Display(Name = "Date")]
        public DateTime DateTime
        {
            get => _DateTime;
            set
            {
                _DateTime = value;
                OnPropertyChanged(nameof(DateTime));
            }
        }

        private string _MarksAttained;
        /// <summary>
        /// Text, so it can also hold a grade or "N/A".
        /// </summary>
        [Display(Name = "Marks")]
        public string MarksAttained
        {
            get => _MarksAttained;
            set
            {
                _MarksAttained = value;
                OnPropertyChanged(nameof(MarksAttained));
                OnPropertyChanged(nameof(MarksAndGrade));
                MarksAttainedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private string _TotalMarks;
        public string TotalMarks
        {
            get => _TotalMarks;
            set
            {
                _TotalMarks = value;
                OnPropertyChanged(nameof(TotalMarks));
            }
        }

        private string _ResultGrade;
        /// <summary>
        /// Set from a grade mapping, e.g. "( B )".
        /// </summary>
        public string ResultGrade
        {
            get => _ResultGrade;
            set
            {
                _ResultGrade = value;
                OnPropertyChanged(nameof(ResultGrade));
                OnPropertyChanged(nameof(MarksAndGrade));
            }
        }

        /// <summary>
        /// One column for both, e.g. "8 ( B )".
        /// </summary>
        public string MarksAndGrade => $"{MarksAttained} {ResultGrade}".Trim();

        private StudentAttendanceStatus _AttendanceStatus;
        public StudentAttendanceStatus AttendanceStatus
        {
            get => _AttendanceStatus;
            set
            {
                _AttendanceStatus = value;
                OnPropertyChanged(nameof(AttendanceStatus));
                OnPropertyChanged(nameof(AttendanceStatusDisplay));
            }
        }

        public string AttendanceStatusDisplay => AppEnums.GetDisplayNameFromEnumValue(AttendanceStatus);

        private StudentClassTestGradingStatus _TestGradingStatus;
        public StudentClassTestGradingStatus TestGradingStatus
        {
            get => _TestGradingStatus;
            set
            {
                _TestGradingStatus = value;
                OnPropertyChanged(nameof(TestGradingStatus));
                OnPropertyChanged(nameof(TestGradingStatusDisplay));
            }
        }

        public string TestGradingStatusDisplay => AppEnums.GetDisplayNameFromEnumValue(TestGradingStatus);

        private ClassTestGeneralCategories? _ClassTestCategory;
        public ClassTestGeneralCategories? ClassTestCategory
        {
            get => _ClassTestCategory;
            set
            {
                _ClassTestCategory = value;
                OnPropertyChanged(nameof(ClassTestCategory));
            }
        }

        /// <summary>
        /// MarksAttained as a percentage of TotalMarks, e.g. "8" of "10" gives 80. Null when either
        /// is not a number or TotalMarks is 0.
        /// </summary>
        public virtual double? PercentageAttained
        {
            get
            {
                if (double.TryParse(MarksAttained, out double marks) && double.TryParse(TotalMarks, out double total) && total != 0)
                {
                    return 100.0D * marks / total;
                }
                return null;
            }
        }

        private string _DisplayName;
        /// <summary>
        /// Free label set by the view showing the row, e.g. a date or "subject - category".
        /// </summary>
        public string DisplayName
        {
            get => _DisplayName;
            set
            {
                _DisplayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        private string _DisplayMarks;
        public string DisplayMarks
        {
            get => _DisplayMarks;
            set
            {
                _DisplayMarks = value;
                OnPropertyChanged(nameof(DisplayMarks));
            }
        }

        private string _KeyboardType;
        /// <summary>
        /// "Numeric" or "Text" for the marks entry.
        /// </summary>
        public string KeyboardType
        {
            get => _KeyboardType;
            set
            {
                _KeyboardType = value;
                OnPropertyChanged(nameof(KeyboardType));
                OnPropertyChanged(nameof(IsNumericKeyboard));
                OnPropertyChanged(nameof(IsTextKeyboard));
            }
        }

        public bool IsNumericKeyboard => KeyboardType == "Numeric";

        /// <summary>
        /// True for any KeyboardType but "Numeric", so one of the two entries is always shown.
        /// </summary>
        public bool IsTextKeyboard => !IsNumericKeyboard;

        private bool _AreMarksReadOnly;
        public bool AreMarksReadOnly
        {
            get => _AreMarksReadOnly;
            set
            {
                _AreMarksReadOnly = value;
                OnPropertyChanged(nameof(AreMarksReadOnly));
            }
        }

        private string _ProxyForGrade;
        /// <summary>
        /// A stand-in for the grade; cleared under the ClassLevels scheme.
        /// </summary>
        public string ProxyForGrade
        {
            get => _ProxyForGrade;
            set
            {
                _ProxyForGrade = value;
                OnPropertyChanged(nameof(ProxyForGrade));
            }
        }

        /// <summary>
        /// True when MarksAttained parses as a number; null, "N/A" or a grade letter give false.
        /// </summary>
        public bool IsNumeric()
        {
            return double.TryParse(MarksAttained, out _);
        }
    
        /// <summary>
        /// The grade the student sat the test in; the all-grades analytics open a grade by it.
        /// </summary>
        public int? GradeId { get; set; }
    }
}
