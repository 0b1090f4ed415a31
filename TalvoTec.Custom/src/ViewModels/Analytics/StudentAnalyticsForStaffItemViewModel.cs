/*
 * Builds one row of a staff analytics table from a student's or grade's class test and attendance
 * records. The constructor computes every displayed percentage once and stores it as a formatted
 * string. The records are kept as well, so PercentageAttained recomputes the overall average from
 * PerformanceDTOs on each read, while MarksAttained keeps the value formatted at construction.
 * Each string property raises OnPropertyChanged when set, and ColumnNames lists the four
 * properties used as columns.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.Interfaces;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.ViewModels.Analytics
{
    /// <summary>
    /// One row of the staff performance table: a student (or a grade, in the all-grades view) with
    /// the attendance, class test and term exam percentages worked out from the given records.
    /// </summary>
    public class StudentAnalyticsForStaffItemViewModel : BaseSortableInfoViewModel, IGradableResult
    {
        public StudentAnalyticsForStaffItemViewModel(string name, SchoolTermNumber? schoolTerm, List<StudentClassTestInfoDTO> performanceDTOs, List<StudentAttendanceInfoDTO> attendanceDTOs)
        {
            // The column order is name, attendance, class test average, exam average;
            // MarksAttained and ResultGrade are left out of this list.
            ColumnNames = new List<string>() { nameof(Name), nameof(AttendancePercentage), nameof(AssessmentMarksAttained), nameof(ExamMarksAttained) };
            SchoolTerm = schoolTerm;
            PerformanceDTOs = performanceDTOs;
            AttendanceDTOs = attendanceDTOs;
            // GradeId comes from the first attendance record that carries one, else from the first
            // test record that carries one, else it is 0. Both lists empty, or holding only null
            // grades, give 0.
            GradeId = attendanceDTOs.Select(a => a.GradeId).FirstOrDefault(g => g != null)
                ?? performanceDTOs.Select(p => p.GradeId).FirstOrDefault(g => g != null) ?? 0;

            Name = name;
            // With no attendance records the result is null rather than 0, so the cell stays
            // blank. For example, 18 Present out of 20 records gives 100.0 * 18 / 20 = 90, printed
            // as "90". Multiplying by 100.0 first keeps the division in double, so 2 of 3 gives
            // 66.666..., printed as "66.7".
            AttendancePercentage = attendanceDTOs.Count == 0 ? null
                : FormatPercentage(100.0D * attendanceDTOs.Count(a => a.AttendanceStatus == StudentAttendanceStatus.Present) / attendanceDTOs.Count);
            // Class tests are every record that is not a term or final exam, so records of any
            // other category count here.
            AssessmentMarksAttained = FormatPercentage(AveragePercentage(performanceDTOs.Where(p => !IsExam(p))));
            ExamMarksAttained = FormatPercentage(AveragePercentage(performanceDTOs.Where(IsExam)));
            // This average is taken over all records together. One class test at 60 and one exam
            // at 80 give (60 + 80) / 2 = 70. It equals the mean of the two averages only when each
            // side has the same number of graded records.
            MarksAttained = FormatPercentage(PercentageAttained);
        }

        public SchoolTermNumber? SchoolTerm { get; set; }
        public int GradeId { get; set; }
        public List<StudentClassTestInfoDTO> PerformanceDTOs { get; set; }
        public List<StudentAttendanceInfoDTO> AttendanceDTOs { get; set; }

        string _Name;
        [System.ComponentModel.DataAnnotations.Display(Name = "Name")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged(); }
        }

        string _AttendancePercentage;
        [System.ComponentModel.DataAnnotations.Display(Name = "Attendance %")]
        public string AttendancePercentage
        {
            get { return _AttendancePercentage; }
            set { _AttendancePercentage = value; OnPropertyChanged(); }
        }

        string _AssessmentMarksAttained;
        [System.ComponentModel.DataAnnotations.Display(Name = "Class Test %")]
        public string AssessmentMarksAttained
        {
            get { return _AssessmentMarksAttained; }
            set { _AssessmentMarksAttained = value; OnPropertyChanged(); }
        }

        string _ExamMarksAttained;
        [System.ComponentModel.DataAnnotations.Display(Name = "Term Exam %")]
        public string ExamMarksAttained
        {
            get { return _ExamMarksAttained; }
            set { _ExamMarksAttained = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The average over every graded test of the row, class tests and exams alike.
        /// </summary>
        public double? PercentageAttained => AveragePercentage(PerformanceDTOs);

        string _MarksAttained;
        public string MarksAttained
        {
            get { return _MarksAttained; }
            set { _MarksAttained = value; OnPropertyChanged(); }
        }

        string _ResultGrade;
        public string ResultGrade
        {
            get { return _ResultGrade; }
            set { _ResultGrade = value; OnPropertyChanged(); }
        }

        static bool IsExam(StudentClassTestInfoDTO dto)
        {
            // Only these two categories count as exams; every other category goes to the class
            // test average.
            return dto.ClassTestCategory == ClassTestGeneralCategories.TermExam || dto.ClassTestCategory == ClassTestGeneralCategories.FinalExam;
        }

        /// <summary>
        /// Records with a null percentage are dropped before averaging, so they neither count as
        /// zero nor enlarge the divisor. With none left the result is null rather than 0, since
        /// Average on an empty list would throw.
        /// </summary>
        static double? AveragePercentage(IEnumerable<StudentClassTestInfoDTO> dtos)
        {
            var percentages = dtos.Select(d => d.PercentageAttained).Where(p => p != null).ToList();
            return percentages.Count == 0 ? null : percentages.Average();
        }

        static string FormatPercentage(double? percentage)
        {
            // "0.#" rounds to at most one decimal and drops a trailing zero, using the current
            // culture's separator: 72.26 gives "72.3" and 80.0 gives "80". A null value stays
            // null.
            return percentage?.ToString("0.#");
        }
    }
}
