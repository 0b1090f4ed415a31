/*
 * Holds one class test with its subject, grade, grading scheme and total marks, plus per-student
 * entries that hold marks as text. GetClassAverage averages those marks.
 * GetReferenceDateTimeForTargetTerm finds the newest test date in a term, and that date can be
 * passed to IsInRecentAcademicYear on each test to keep only tests from the eight months before
 * it.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Results;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ClassTests
{
    public class ClassTest : ResultModel
    {
        // For cases in which the test is an overall class test that covers more than 1 subjects
        // or when there is a question where the student needs to attempt and get it in multiple subjects

        public string? Description { get; set; }

        public int? SubjectId { get; set; }
        public virtual Subject? Subject { get; set; }
       
        public int? GradeId { get; set; }
        public virtual Grade? Grade { get; set; }

        public int? SubjectResultId { get; set; }
        public virtual SubjectResult? SubjectResult { get; set; }

        public ClassTestGradeScheme GradeScheme { get; set; }
        public RecurrencePattern RecurrencePattern { get; set; }
        public StudentClassTestGradingStatus Status { get; set; }
        public ClassTestGeneralCategories? ClassTestGeneralCategory { get; set; }

        public double TotalMarks { get; set; }

        public string? TestGroupID { get; set; }
     
        public virtual ICollection<StudentClassTestInfo>? StudentClassTestInfos { get; set; }
        public virtual ICollection<ClassTestResultGroup>? ClassTestResultGroups { get; set; }

        /// <summary>
        /// Only entries whose MarksAttained parses as a number are counted, so marks "40", "abc"
        /// and "60" average to 50. Returns -1 when the collection is null or when no entry parses.
        /// </summary>
        public double GetClassAverage()
        {
            if (StudentClassTestInfos == null)
                return -1;

            return StudentClassTestInfos.Where(s => s.MarksAttained != null && double.TryParse(s.MarksAttained, out var result))
                .Select(s => Convert.ToDouble(s.MarksAttained))
                .DefaultIfEmpty(-1)
                .Average();
        }

        /// <summary>
        /// Leaves out tests from other terms and ManualAssessment tests, then returns the latest
        /// DateTime among the rest, or null when none remain.
        /// </summary>
        public static DateTime? GetReferenceDateTimeForTargetTerm(List<ClassTest> classTests, SchoolTermNumber term)
        {
            return classTests.Where(c => c.SchoolTerm == term 
                && c.ClassTestGeneralCategory != ClassTestGeneralCategories.ManualAssessment)
                .OrderByDescending(c => c.DateTime)
                .FirstOrDefault()?.DateTime;
                
        }

        /// <summary>
        /// False when the term differs or the reference is null. Otherwise true when DateTime is no
        /// earlier than eight months before the reference, so a test eight months earlier counts
        /// and one nine months earlier does not.
        /// </summary>
        public bool IsInRecentAcademicYear(SchoolTermNumber term, DateTime? referenceDateTime)
        {
            if (SchoolTerm == term)
            {
                var LowerThresholdDateTime = referenceDateTime?.AddMonths(-8) ?? null;
                if (LowerThresholdDateTime == null)
                    return false;

                return DateTime >= LowerThresholdDateTime;
            }

            return false;
        }

        public override object GetStudentResult(int studentId)
        {
            throw new NotImplementedException();
        }
    }
}
