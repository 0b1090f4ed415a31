/*
 * Extends a class-test result with term, year, category and display fields, and supplies static
 * helpers that total a student's results for a subject. The percentage helper averages
 * PercentageAttained separately over term-exam and other rows. The marks helper sums marks and
 * totals for each group through GetCountedResults, rounds and caps the marks, then adds both
 * groups into one aggregate fraction. Both helpers drop rows marked NotApplicable and split rows
 * on ClassTestCategory equal to TermExam, treating every other category as assessment.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Student
{
    public abstract class StudentResultDTO : StudentClassTestInfoDTO
    {
        public SchoolTermNumber? SchoolTerm { get; set; }
        public double? ResultYear { get; set; }
        private string _ResultCategoryName;
        public string ResultCategoryName
        {
            get => _ResultCategoryName;
            set
            {
                _ResultCategoryName = value;
                OnPropertyChanged(nameof(ResultCategoryName));
            }
        }
        private string _TargetMonthName;
        public string TargetMonthName
        {
            get => _TargetMonthName; set
            {
                _TargetMonthName = value;
                OnPropertyChanged(nameof(TargetMonthName));
            }
        }
        public override double? PercentageAttained
        {
            get
            {
                // A parsable mark is scaled by 100 and divided back by 100 when that exceeds 100,
                // so a stored 0.85 gives 85 and a stored 85 gives 8500 and then 85; a null or
                // non-numeric mark gives null.
                if (double.TryParse(MarksAttained, out double MarksAttainedDouble))
                {
                    var result = 100.0D * Convert.ToDouble(MarksAttained);
                    if (result > 100)
                    {
                        result /= 100.0D;
                    }
                    return result;
                }
                else
                {
                    return null;
                }
            }
        }
        private string _AssessmentMarksAttained;
        [Display(Name = "Assessment Marks")]
        public string AssessmentMarksAttained
        {
            get => _AssessmentMarksAttained;
            set
            {
                // Mark text of exactly "0 / 0" is stored and shown as " - "; any other text, null
                // included, is stored as given.
                if (value == "0 / 0")
                {
                    _AssessmentMarksAttained = " - ";
                }
                else
                {
                    _AssessmentMarksAttained = value;
                }
                OnPropertyChanged(nameof(AssessmentMarksAttained));
            }
        }
        private string _ExamMarksAttained;
        [Display(Name = "Exam Marks")]
        public string ExamMarksAttained
        {
            get => _ExamMarksAttained;
            set
            {
                // Same replacement as AssessmentMarksAttained.
                if (value == "0 / 0")
                {
                    _ExamMarksAttained = " - ";
                }
                else
                {
                    _ExamMarksAttained = value;
                }
                OnPropertyChanged(nameof(ExamMarksAttained));
            }
        }
        public string ShortSubjectName { get; set; }
        private string _PercentageFraction;
        /// <summary>
        /// Text for the percentage column of class results.
        /// </summary>
        public string PercentageFraction
        {
            get => _PercentageFraction;
            set
            {
                _PercentageFraction = value;
                OnPropertyChanged(nameof(PercentageFraction));
            }
        }
        private double? _PositionAttained;
        [Display(Name = "Position")]
        public double? PositionAttained
        {
            get => _PositionAttained;
            set
            {
                _PositionAttained = value;
                OnPropertyChanged(nameof(PositionAttained));
            }
        }
        public StudentResultDTO() : base()
        {
          
        }
        public override List<string> GetSortColumnNames()
        {
            // Returns the keys of the inherited PropToNameMapping whose values are these three
            // property names, in the mapping's order rather than this list's.
            var columnNames = new List<string>() { nameof(PositionAttained), nameof(Name), nameof(MarksAttained) };
            return PropToNameMapping.Where(k => columnNames.Contains(k.Value)).Select(k => k.Key).ToList();
        }
        public static Tuple<double?, double?> GetExamAndAssessmentDataUsingPercentage(List<StudentClassTestInfoDTO> studentGroupResults)
        {
            double? examTotalPercentage = null, assessmentTotalPercentage = null;


            // examResults holds the non-TermExam rows and feeds assessmentTotalPercentage, while
            // assessmentResults holds the TermExam rows and feeds examTotalPercentage; rows need
            // non-null marks and attendance other than NotApplicable.
            var examResults = studentGroupResults
                .Where(s => s.MarksAttained != null && s.AttendanceStatus != StudentAttendanceStatus.NotApplicable && s.ClassTestCategory != ClassTestGeneralCategories.TermExam)
                .ToList();
            if (examResults.Count > 0)
            {
                // Average over double? skips nulls and gives null when no row has a percentage, so
                // a group whose marks all fail to parse yields null. Example: assessments at 80
                // and 60 with one term exam at 90 return (70, 90).
                assessmentTotalPercentage = examResults.Select(s => s.PercentageAttained).Where(s => s.HasValue).Average();
            }

            var assessmentResults = studentGroupResults
                .Where(s => s.MarksAttained != null && s.AttendanceStatus != StudentAttendanceStatus.NotApplicable && s.ClassTestCategory == ClassTestGeneralCategories.TermExam)
                .ToList();
            if (assessmentResults.Count > 0)
            {
                examTotalPercentage = assessmentResults.Select(s => s.PercentageAttained).Where(s => s.HasValue).Average();
            }

            // The first item is the assessment average and the second the exam average; each stays
            // null when its group has no rows.
            return Tuple.Create(assessmentTotalPercentage, examTotalPercentage);
        }
        /// <summary>
        /// Returns a tuple containing assessment achieved marks, assessment denominator, exam achieved marks, exam denominator,
        /// achieved percentage value, aggregated achieved marks and aggregated achieved mark denominator.
        /// </summary>
        public static Tuple<double?, double?, double?, double?, double?, double?, double?> GetExamAndAssessmentData(List<StudentClassTestInfoDTO> studentGroupResults)
        {
            // marksAttained is scratch space reused for the assessment numerator and then the exam
            // numerator.
            double? examTotalDenominator = null, examTotalMarksAttained = null, assessmentTotalDenominator = null, assessmentTotalMarksAttained = null, achievedPercentage = null, aggregatedMarks = null, aggregatedDenominator = null, marksAttained = null;

            // Each of the four getters filters the list again, so these calls make four passes
            // over studentGroupResults.
            assessmentTotalDenominator = GetDenominatorForAssessment(studentGroupResults);
            marksAttained = GetNumeratorForAssessment(studentGroupResults);
            if (marksAttained != null && assessmentTotalDenominator != null)
            {
                // Numerator and denominator come from the same counted rows, so they are null
                // together. Marks are rounded half away from zero and capped at the denominator:
                // results of 7.5/10 and 8/10 sum to 15.5, which rounds to 16 against 20, while 22
                // against 20 would be capped at 20.
                assessmentTotalMarksAttained = Math.Min(assessmentTotalDenominator.Value, Math.Round(marksAttained.Value, MidpointRounding.AwayFromZero));
            }

            examTotalDenominator = GetDenominatorForExamination(studentGroupResults);
            marksAttained = GetNumeratorForExamination(studentGroupResults);
            if (marksAttained != null && examTotalDenominator != null)
            {
                examTotalMarksAttained = Math.Min(examTotalDenominator.Value, Math.Round(marksAttained.Value, MidpointRounding.AwayFromZero));
            }

            if (assessmentTotalMarksAttained != null && assessmentTotalDenominator != null)
            {
                // The aggregates start as null and become 0 only when a group contributes, so they
                // stay null when neither group has counted rows.
                if (aggregatedMarks == null)
                {
                    aggregatedMarks = 0;
                }
                if (aggregatedDenominator == null)
                {
                    aggregatedDenominator = 0;
                }
                aggregatedMarks += assessmentTotalMarksAttained;
                aggregatedDenominator += assessmentTotalDenominator;
            }
            if (examTotalMarksAttained != null && examTotalDenominator != null)
            {
                if (aggregatedMarks == null)
                {
                    aggregatedMarks = 0;
                }
                if (aggregatedDenominator == null)
                {
                    aggregatedDenominator = 0;
                }
                aggregatedMarks += examTotalMarksAttained;
                aggregatedDenominator += examTotalDenominator;
            }
            if (aggregatedMarks != null && aggregatedDenominator != null)
            {
                // The result is a fraction, not a percentage, rounded to 4 places: 16/20
                // assessment plus 45/50 exam gives 61/70, stored as 0.8714.
                achievedPercentage = Math.Round(aggregatedMarks.Value / aggregatedDenominator.Value, 4, MidpointRounding.AwayFromZero);
            }

            return Tuple.Create(assessmentTotalMarksAttained, assessmentTotalDenominator,
                examTotalMarksAttained, examTotalDenominator, achievedPercentage, aggregatedMarks, aggregatedDenominator);
        }

        /// <summary>
        /// Sum of TotalMarks over the counted non-TermExam results; null when none is counted.
        /// </summary>
        public static double? GetDenominatorForAssessment(List<StudentClassTestInfoDTO> studentGroupResults)
        {
            return SumTotalMarks(GetCountedResults(studentGroupResults, false));
        }

        /// <summary>
        /// Sum of MarksAttained over the counted non-TermExam results; null when none is counted.
        /// </summary>
        public static double? GetNumeratorForAssessment(List<StudentClassTestInfoDTO> studentGroupResults)
        {
            return SumMarksAttained(GetCountedResults(studentGroupResults, false));
        }

        /// <summary>
        /// Sum of TotalMarks over the counted TermExam results; null when none is counted.
        /// </summary>
        public static double? GetDenominatorForExamination(List<StudentClassTestInfoDTO> studentGroupResults)
        {
            return SumTotalMarks(GetCountedResults(studentGroupResults, true));
        }

        /// <summary>
        /// Sum of MarksAttained over the counted TermExam results; null when none is counted.
        /// </summary>
        public static double? GetNumeratorForExamination(List<StudentClassTestInfoDTO> studentGroupResults)
        {
            return SumMarksAttained(GetCountedResults(studentGroupResults, true));
        }

        /// <summary>
        /// A result counts when its marks are numeric and its attendance is not NotApplicable,
        /// the same rows the percentage version uses, minus marks that cannot be added.
        /// </summary>
        private static List<StudentClassTestInfoDTO> GetCountedResults(List<StudentClassTestInfoDTO> studentGroupResults, bool termExams)
        {
            // The bool picks one side of the split: true keeps TermExam rows, false keeps every
            // other category.
            return studentGroupResults
                .Where(s => s.IsNumeric() && s.AttendanceStatus != StudentAttendanceStatus.NotApplicable && (s.ClassTestCategory == ClassTestGeneralCategories.TermExam) == termExams)
                .ToList();
        }

        private static double? SumMarksAttained(List<StudentClassTestInfoDTO> results)
        {
            // An empty list returns null rather than 0, so callers can tell a group with no rows
            // from one that scored nothing.
            if (results.Count == 0)
            {
                return null;
            }
            // Only rows that passed IsNumeric reach this sum.
            return results.Sum(s => Convert.ToDouble(s.MarksAttained));
        }

        /// <summary>
        /// A TotalMarks that is not a number adds 0.
        /// </summary>
        private static double? SumTotalMarks(List<StudentClassTestInfoDTO> results)
        {
            if (results.Count == 0)
            {
                return null;
            }
            return results.Sum(s => double.TryParse(s.TotalMarks, out double total) ? total : 0);
        }
    }
}
