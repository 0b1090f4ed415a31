/*
 * Console tools that pull one branch's student or staff rows from a REST endpoint and produce text
 * reports for checking data consistency. Each report line is printed and also collected into a
 * list that the method returns, so callers can use the result even without a console. The student
 * check counts rows that share a subject, gender and class. The staff check compares each
 * section's subjects against the subjects offered anywhere in the same grade, and lists subjects
 * that do not have exactly one teacher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ModelsSharedProject.Utilities.DataImport.Models;
using Newtonsoft.Json;
using SimpleREST;

namespace ModelsSharedProject.Utilities.DataValidation
{
    public static class BranchSanityChecker
    {
        /// <summary>
        /// Console output is wrapped in try/catch so that a missing or redirected console cannot
        /// stop a report; the line is still buffered.
        /// </summary>
        private static void Report(String print, List<String> printBuffer = null)
        {
            try
            {
                Console.WriteLine(print);
            }
            catch (Exception)
            {
            }

            if (printBuffer != null)
                printBuffer.Add(print);
        }
        public static async Task<List<String>> RunStudentDataSanity(String baseUrl, Int32 branchId)
        {
            // Each newline-separated record must have at least nine tab-separated fields in this
            // order, or the indexer throws; records from other branches are dropped by comparing
            // the text field with branchId.
            var data = (await REST.Get<String>($"{baseUrl}api/Users/GetStaffInfo/YOUR_STAFF_INFO_KEY/Students/{branchId}")).Split('\n')
                .Select(r =>
                {
                    var d = r.Split('\t');
                    return (GradeName: d[0], SectionName: d[1], SubjectName: d[2], TeacherName: d[3], Gender: d[4], ClassName: d[5], CampusName: d[6], BranchId: d[7], TeacherEmail: d[8]);
                })
                .Where(r => r.BranchId == branchId.ToString())
                .OrderBy(r => r.ClassName)
                .ToList();
            try
            {
                // Console.Clear throws when output is redirected, so failures are ignored.
                Console.Clear();
            }
            catch (Exception)
            {
            }
            var printBuffer = new List<String>();
            // Groups are keyed by subject, gender and class joined with "_"; the count appended to
            // each line is the size of the row's group, e.g. three rows for Math_F_5A each report
            // 3.
            var groupedData = data.GroupBy(o => o.SubjectName + "_" + o.Gender + "_" + o.ClassName).ToList();
            foreach (var o in data)
            {
                var gd = groupedData.FirstOrDefault(g => g.Key == o.SubjectName + "_" + o.Gender + "_" + o.ClassName);
                if (gd != null)
                    Report(o.GradeName + "*" + o.SectionName + "*" + o.SubjectName + "*" + o.TeacherName + "*" + o.Gender + "*" + o.ClassName + "*" + o.CampusName + "*" + o.BranchId + "*" + o.TeacherEmail + "*" + gd.Count().ToString(), printBuffer);
                else
                    Report(o.GradeName + "*" + o.SectionName + "*" + o.SubjectName + "*" + o.TeacherName + "*" + o.Gender + "*" + o.ClassName + "*" + o.CampusName + "*" + o.BranchId + "*" + o.TeacherEmail + "*" + (-1).ToString(), printBuffer);
            }

            return printBuffer;
        }

        public static async Task<List<String>> RunStaffDataSanity(String baseUrl, Int32 branchId)
        {
            var data = await StaffWithSubjectsImportHelper.FetchAndFormatData($"{baseUrl}api/Users/GetStaffInfo/YOUR_STAFF_INFO_KEY/Teachers/{branchId}");
            const Int32 REFLECTION = 7;
            const Int32 ISL = 20;
            var missingSubjectMap = new Dictionary<string, List<string>>();
            var subjectTeacherMap = new Dictionary<string, Dictionary<string, List<string>>>();
            // The grade key strips spaces and removes the last occurrence of the section name,
            // e.g. GradeName "Grade 5 A" with section "A" becomes "Grade5", so all sections of a
            // grade fall into one group.
            foreach (var grade in data.GroupBy(d =>
            {
                var sectionName = d.SectionName.Replace(" ", "");
                var gradeNameParts = d.GradeName.Replace(" ", "").Split(sectionName);
                return string.Join(sectionName, gradeNameParts.Take(gradeNameParts.Length - 1));
            }))
            {
                // Subjects offered by any section of the grade, de-duplicated by id, form the
                // expected set for every section in it.
                var subjectIds = grade.Select(g => Tuple.Create(g.SubjectId, g.SubjectName)).DistinctBy(s => s.Item1).ToList();
                foreach (var section in grade.GroupBy(g => g.GradeId))
                {
                    // Results are keyed by the section's own grade name, so GradeId groups that
                    // share a name merge into one entry.
                    var userGradeName = section.FirstOrDefault()?.GradeName;
                    if (!missingSubjectMap.ContainsKey(userGradeName))
                        missingSubjectMap.Add(userGradeName, new List<string>());
                    if (!subjectTeacherMap.ContainsKey(userGradeName))
                        subjectTeacherMap.Add(userGradeName, new Dictionary<string, List<string>>());

                    var gradeSubjectIds = section.Select(g => g.SubjectId).ToList();
                    foreach (var subjectInfo in subjectIds)
                    {
                        if (!subjectTeacherMap[userGradeName].ContainsKey(subjectInfo.Item2))
                            subjectTeacherMap[userGradeName].Add(subjectInfo.Item2, new List<string>());
                        // A subject missing from this section is recorded. REFLECTION and ISL are
                        // treated as alternatives: when one is missing but the other is present,
                        // the entry is annotated instead of being a plain gap.
                        if (!gradeSubjectIds.Contains(subjectInfo.Item1))
                        {
                            if (subjectInfo.Item1 == REFLECTION)
                            {
                                if (gradeSubjectIds.Contains(ISL))
                                    missingSubjectMap[userGradeName].Add(subjectInfo.Item2 + "-R.E is present");
                                else
                                    missingSubjectMap[userGradeName].Add(subjectInfo.Item2);
                            }
                            else if (subjectInfo.Item1 == ISL)
                            {
                                if (gradeSubjectIds.Contains(REFLECTION))
                                    missingSubjectMap[userGradeName].Add(subjectInfo.Item2 + "-ISL is present");
                                else
                                    missingSubjectMap[userGradeName].Add(subjectInfo.Item2);
                            }
                            else
                                missingSubjectMap[userGradeName].Add(subjectInfo.Item2);
                        }
                        // Collects the names of every teacher in this section assigned to the
                        // subject; an empty list means no teacher.
                        subjectTeacherMap[userGradeName][subjectInfo.Item2].AddRange(section.Where(g => g.SubjectId == subjectInfo.Item1).Select(g => g.FirstName + "\t" + g.LastName));
                    }
                }
            }
            var buffer = new List<String>();
            try
            {
                Console.Clear();
            }
            catch (Exception)
            {
            }

            Report("******************MissingSubjects For Grades*******************", buffer);
            Report("GradeName\tMissingSubject", buffer);
            foreach (var key in missingSubjectMap.Keys)
                foreach (var sub in missingSubjectMap[key])
                    Report(key + "\t" + sub, buffer);
            Report("******************Subject Teachers For Grades*******************", buffer);
            foreach (var key in subjectTeacherMap.Keys)
            {
                Report("******* " + key + " *******", buffer);
                foreach (var sub in subjectTeacherMap[key].Keys)
                    if (subjectTeacherMap[key][sub].Count != 1)
                    {
                        Report(sub + "\t" + subjectTeacherMap[key][sub].Count, buffer);
                        Report(String.Join("\t", subjectTeacherMap[key][sub]), buffer);
                    }
                Report("\n", buffer);
            }
            return buffer;
        }
    }
}
