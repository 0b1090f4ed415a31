/*
 * Describes one group of class tests within a result and turns the tests' per-student marks into
 * one score per student. CalculateResultsForStudents picks the relevant tests. It returns null
 * when any of them is alphabetically graded, and otherwise groups the remaining marked entries by
 * student. GetGroupResultForStudent then reduces each student's group using the group's Weight and
 * the selection scheme. Both static methods read the group's ClassTestIds, category and Weight as
 * shared input, and the observable properties call OnPropertyChanged when set.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Result
{
    public class ClassTestResultGroupDTO : ResultModelDTO
    {
        private double? _TestCount;

        private string _Header;

        private string _categoryKey;

        private string _classTestCategory;

        private List<int> _classTestIds;

        private double _weight;

        private ObservableCollection<ClassTestItemDTO> _SelectedClassTests;

        private string _GroupNumber;



        /// <summary>
        /// TestCount and Header notify on every assignment, even of an unchanged value, while
        /// CategoryKey, ClassTestCategory, ClassTestIds and Weight notify only when the value
        /// differs.
        /// </summary>
        public double? TestCount
        {
            get { return _TestCount; }
            set
            {
                _TestCount = value;
                OnPropertyChanged(nameof(TestCount));
            }
        }

        public string Header
        {
            get { return _Header; }
            set
            {
                _Header = value;
                OnPropertyChanged(nameof(Header));
            }
        }

        public string CategoryKey
        {
            get { return _categoryKey; }
            set
            {
                if (_categoryKey != value)
                {
                    _categoryKey = value;
                    OnPropertyChanged(nameof(CategoryKey));
                }
            }
        }

        public string ClassTestCategory
        {
            get { return _classTestCategory; }
            set
            {
                if (_classTestCategory != value)
                {
                    _classTestCategory = value;
                    OnPropertyChanged(nameof(ClassTestCategory));
                }
            }
        }

        public List<int> ClassTestIds
        {
            get { return _classTestIds; }
            set
            {
                // Compares list references, so assigning a different list with the same ids still
                // notifies, while editing the current list in place does not.
                if (_classTestIds != value)
                {
                    _classTestIds = value;
                    OnPropertyChanged(nameof(ClassTestIds));
                }
            }
        }

        public double Weight
        {
            get { return _weight; }
            set
            {
                // Weight chooses the scoring path in GetGroupResultForStudent: exactly 1 sums raw
                // marks, and any other value scales the averaged percentages to that figure.
                if (_weight != value)
                {
                    _weight = value;
                    OnPropertyChanged(nameof(Weight));
                }
            }
        }

        /// <summary>
        /// Newtonsoft.Json skips this property and GroupNumber, so both exist only on the live
        /// object and are lost in a serialization round trip.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<ClassTestItemDTO> SelectedClassTests
        {
            get { return _SelectedClassTests; }
            set
            {
                _SelectedClassTests = value;
                OnPropertyChanged(nameof(SelectedClassTests));
            }
        }

        [JsonIgnore]
        public string GroupNumber
        {
            get { return _GroupNumber; }
            set
            {
                _GroupNumber = value;
                OnPropertyChanged(nameof(GroupNumber));
            }
        }

        /// <summary>
        /// Parsed again from the ClassTestCategory display text on every read, so it always follows
        /// that string and is never stored.
        /// </summary>
        public ClassTestGeneralCategories? ClassTestCategoryEnum => AppEnums.GetTestCategoryFromDisplayName(ClassTestCategory);

        /// <summary>
        /// False whenever the category is anything other than TermExam, including when
        /// ClassTestCategoryEnum is null.
        /// </summary>
        public bool IsTermExamCategory => ClassTestCategoryEnum == ClassTestGeneralCategories.TermExam ? true : false;

        /// <summary>
        /// Returns one view model per student who has at least one non-null mark in the chosen
        /// tests, or null when any chosen test uses alphabetic grading.
        /// </summary>
        public static List<StudentClassTestGroupResultViewModel> CalculateResultsForStudents(ClassTestResultGroupDTO classTestResultGroup, List<ClassTestDetailDTO> classTestDTOs, ClassTestSelectionSchemeForResults classTestSelectionSchemeForResults)
        {
            var list = new List<StudentClassTestGroupResultViewModel>();

            List<ClassTestDetailDTO> relevantClassTestDTOs = null;
            // if the selection scheme is best of N, grab weekly and monthly tests from classTestDTOs
            // the choice of N is 3 for now. To make it configurable, the calling method would have to pass that information since Results have no connection with the School Branch settings.
            if (classTestSelectionSchemeForResults == ClassTestSelectionSchemeForResults.BestOfN)
            {
                // Under BestOfN, a weekly or monthly group draws on every weekly and monthly test
                // passed in, matched by enum name text, and ignores ClassTestIds; so a weekly
                // group also ranks monthly tests.
                if (classTestResultGroup.ClassTestCategoryEnum == ClassTestGeneralCategories.WeeklyTest ||
                classTestResultGroup.ClassTestCategoryEnum == ClassTestGeneralCategories.MonthlyTest)
                {
                    relevantClassTestDTOs = classTestDTOs.Where(c => c.ClassTestCategory.EnumValueString == ClassTestGeneralCategories.WeeklyTest.ToString() || c.ClassTestCategory.EnumValueString == ClassTestGeneralCategories.MonthlyTest.ToString()).ToList();
                }
                else
                {
                    relevantClassTestDTOs = classTestDTOs?.Where(c => classTestResultGroup.ClassTestIds.Contains(c.ModelId))?.ToList();
                }
            }
            else
            {
                //otherwise grab classes based on id in ClassTestIds
                relevantClassTestDTOs = classTestDTOs?.Where(c => classTestResultGroup.ClassTestIds.Contains(c.ModelId))?.ToList();
            }

            // The result is null, not an empty list, so callers can tell "cannot be computed"
            // apart from "no students".
            var containsAlphabeticGradingSchemes = relevantClassTestDTOs.Any(c => c.GradingScheme == ClassTestGradeScheme.Alphabetic);
            if (containsAlphabeticGradingSchemes)
            {
                // will return blank
                return null;
            }
            // using classTestDTOs, go through the StudentClassTestInfoDTOs -- this should be done using linq to group by student.
            // for each student, grab the following information: name, their marks in classTestDTOs, their total marks & class test dtos. marks arranged in descending fashion

            foreach (var group in relevantClassTestDTOs.SelectMany(c => c.StudentClassTestInfoDTOs).Where(s => s.MarksAttained != null).GroupBy(s => s.StudentId).ToList())
            {
                // Each group holds one student's entries across all chosen tests, already stripped
                // of null marks; a student whose marks are all null gets no entry at all.
                var groupResult = GetGroupResultForStudent(group, classTestResultGroup, classTestSelectionSchemeForResults);
                list.Add(groupResult);
            }
            return list;
        }

        /// <summary>
        /// Reduces one student's test entries to a single score; the grouping key is the student
        /// id, and the name comes from the group's first entry.
        /// </summary>
        public static StudentClassTestGroupResultViewModel GetGroupResultForStudent(IGrouping<int, StudentClassTestInfoDTO> studentTestResultGroup, ClassTestResultGroupDTO classTestResultGroup, ClassTestSelectionSchemeForResults classTestSelectionSchemeForResults)
        {
            var studentId = studentTestResultGroup.Key;
            var name = studentTestResultGroup?.FirstOrDefault()?.Name;
            var allResults = studentTestResultGroup.ToList();
            // This -1 survives only when Weight is 1 and no result passes the filters; it then
            // appears as the total alongside "N/A" marks.
            double totalMarks = -1;

            // don't use results that have Attendance Status not applicable
            var relevantResults = allResults.Where(s => s.AttendanceStatus != StudentAttendanceStatus.NotApplicable).ToList();

            // These defaults are returned unchanged when no result remains, so such a student
            // shows N/A and NotApplicable rather than a zero score.
            string marksAttained = "N/A";
            StudentAttendanceStatus attendanceStatus = StudentAttendanceStatus.NotApplicable;

            // if the selection scheme is best of N, select the tests with the highest percentage marks.
            if (classTestSelectionSchemeForResults == ClassTestSelectionSchemeForResults.BestOfN)
            {
                // Ranks by percentage rather than raw marks and keeps at most three; for example
                // 9/10, 16/20, 7/10 and 5/10 keep the first three and drop the 50%.
                relevantResults = relevantResults.OrderByDescending(v => Convert.ToDouble(v.MarksAttained) / Convert.ToDouble(v.TotalMarks)).Take(3).ToList();
            }

            // if the weight is equal to 1, then the marks attained will be the total of all the marks attained
            if (classTestResultGroup.Weight == 1)
            {
                // if there are no relevant results (will happen in the case of Best of or single specific tests, for example), just use 0.
                if (relevantResults.Count > 0)
                {
                    // Raw marks and totals are summed separately; for example 8/10 and 15/20 give
                    // marks "23" out of a total of 30.
                    marksAttained = relevantResults.Select(s => Convert.ToDouble(s.MarksAttained)).Sum().ToString();

                    totalMarks = relevantResults.Select(s => Convert.ToDouble(s.TotalMarks)).Sum();

                    attendanceStatus = StudentAttendanceStatus.Present;
                }
            }
            else
            {
                // Any other weight becomes the out-of figure; it is returned even when there are
                // no results, while the marks stay "N/A".
                totalMarks = classTestResultGroup.Weight;

                if (relevantResults.Count > 0)
                {
                    // Each result's fraction is averaged and then scaled; for example 8/10 and
                    // 15/20 with Weight 20 give (0.8 + 0.75) / 2 × 20 = 15.5.
                    marksAttained = (relevantResults.Select(s => Convert.ToDouble(s.MarksAttained) / Convert.ToDouble(s.TotalMarks)).Average() * totalMarks).ToString();

                    attendanceStatus = StudentAttendanceStatus.Present;
                }
            }

            // ClassTestId carries the group's own ModelId rather than a test id, ClassTestDTOs
            // holds only the results kept after the best-of cut, and both numbers are turned into
            // text with ToString under the current culture.
            return new StudentClassTestGroupResultViewModel
            {
                Name = name,
                ClassTestId = classTestResultGroup.ModelId,
                ClassTestCategory = classTestResultGroup.ClassTestCategoryEnum,
                StudentId = studentId,
                MarksAttained = marksAttained,
                AttendanceStatus = attendanceStatus,
                TotalMarks = totalMarks.ToString(),
                ClassTestDTOs = relevantResults,
            };
        }
    }
}
