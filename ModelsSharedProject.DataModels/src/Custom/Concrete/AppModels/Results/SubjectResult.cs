/*
 * A per-subject result that either comes from class tests, reached through ClassTestResultGroups,
 * or is entered by hand with its own subject name, subject id and grade id. When
 * IsManualAssessmentSubjectResult is set, the Get methods take subject and grade from the manual
 * fields; otherwise they use the first class test of the first group. CheckResultCategory filters
 * by category and, for a category named "Monthly", by the month of TargetMonth.
 * IsInRecentAcademicYear judges recency either from the result's own term and date or by
 * delegating to that first class test.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ClassResults;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ClassTests;
using ModelsSharedProject.DataModels.Custom.Enums;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Results
{
    public class SubjectResult : ResultModel
    {
        /// <summary>
        /// Switches the Get methods, and IsInRecentAcademicYear when groups exist, over to the
        /// ManualAssessment fields below.
        /// </summary>
        public bool IsManualAssessmentSubjectResult { get; set; }
        public string? ManualAssessmentSubjectName { get; set; }
        public int? ManualAssessmentSubjectId { get; set; }
        public int? ManualAssessmentGradeId { get; set; }
        /// <summary>
        /// Read only by CheckResultCategory for a Monthly category, where only its month is
        /// compared.
        /// </summary>
        public DateTime? TargetMonth { get; set; }
        
        public int? ResultCategoryId { get; set; }
        public virtual ResultCategory ResultCategory { get; set; }

        /// <summary>
        /// 1:many
        /// </summary>
        public int? ClassResultId { get; set; }

        /// <summary>
        /// 1:many
        /// </summary>
        public virtual ClassResult ClassResult { get; set; }

        public int? FinalClassResultId { get; set; }
        public virtual FinalClassResult FinalClassResult { get; set; }
        public ICollection<ClassTestResultGroup> ClassTestResultGroups { get; set; }

        public int? GetSubjectId()
        {
            if(IsManualAssessmentSubjectResult)
            {
               return ManualAssessmentSubjectId;
            }
            // Null when there are no groups, when the first group has no tests, or when the first
            // test is missing; later groups and tests are never consulted.
            return ClassTestResultGroups?.FirstOrDefault()?.ClassTests?.FirstOrDefault()?.SubjectId;
        }

        public string? GetSubjectName()
        {
            var Name = ClassTestResultGroups?.FirstOrDefault()?.ClassTests?.FirstOrDefault()?.Subject?.Name;
            if (IsManualAssessmentSubjectResult)
            {
                // A manual result with no name still falls back to the first class test's subject
                // name, whereas GetSubjectId returns the manual id even when it is null.
                return ManualAssessmentSubjectName ?? Name;
            }
            return Name;
        }

        public string? GetShortSubjectName()
        {
            var Name = ClassTestResultGroups?.FirstOrDefault()?.ClassTests?.FirstOrDefault()?.Subject?.ShortName;
            if (IsManualAssessmentSubjectResult)
            {
                // The manual full name stands in for the short name, because there is no manual
                // short-name field.
                return ManualAssessmentSubjectName ?? Name;
            }
            return Name;
        }

        public bool CheckResultCategory(ResultCategory? resultCategory, int targetMonth)
        {
            // A null category, or one with a null Id, matches every result, so no category filter
            // is applied.
            if(resultCategory == null || resultCategory.Id == null)
            {
                return true;
            }
            if(ResultCategoryId == resultCategory.Id)
            {
                // The name comparison is exact and case-sensitive; any other name skips the month
                // check.
                if(resultCategory.Name == "Monthly")
                {
                    // TargetMonth must be set for a Monthly result, because .Value is read without
                    // a check. Only the month is compared, so targetMonth 3 matches March of any
                    // year.
                    if(TargetMonth.Value.Month != targetMonth)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public int? GetGradeId()
        {
            if(IsManualAssessmentSubjectResult)
            {
                return ManualAssessmentGradeId;
            }
            return ClassTestResultGroups?.FirstOrDefault()?.ClassTests?.FirstOrDefault()?.GradeId;
        }

        /// <summary>
        /// Example: with a September reference, minDate falls on the same day in March. A result
        /// from the matching term dated in April counts as recent, while one from February does
        /// not.
        /// </summary>
        public bool IsInRecentAcademicYear(SchoolTermNumber term, DateTime? referenceDateTime)
        {
            // With no groups, the result is judged by its own SchoolTerm and DateTime, whether or
            // not it is manual.
            if (ClassTestResultGroups == null || ClassTestResultGroups.Count == 0)
            {
                if (SchoolTerm == term)
                {
                    var minDate = referenceDateTime?.AddMonths(-6);
                    // A null referenceDateTime makes minDate null, so no result counts as recent.
                    if (minDate == null)
                    {
                        return false;
                    }
                    // The bound is inclusive: a DateTime exactly six months before the reference
                    // still counts.
                    if (DateTime >= minDate.Value)
                    {
                        return true;
                    }
                }
                return false;
            }
            // Manual results that do have groups use the same own-term-and-date test and ignore
            // their class tests.
            if(IsManualAssessmentSubjectResult)
            {
                if (SchoolTerm == term)
                {
                    var minDate = referenceDateTime?.AddMonths(-6);
                    if (minDate == null)
                    {
                        return false;
                    }
                    if (DateTime >= minDate.Value)
                    {
                        return true;
                    }
                }
                return false;
            }
            // Otherwise the first class test decides. If the first group has no
            // ClassTests or that collection is empty, the answer is false.
            return ClassTestResultGroups.FirstOrDefault()?.ClassTests?.FirstOrDefault()?.IsInRecentAcademicYear(term, referenceDateTime) ?? false;
        }

        public override object GetStudentResult(int studentId)
        {
            throw new NotImplementedException();
        }
    }
}
