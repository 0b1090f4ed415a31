/*
 * Drives teacher and parent scripts through class tests, subject results, class term and final
 * results, printing and student performance, then calls a few result and DTO methods directly.
 * Host tests cut the echoed output at steps, and some also read printed HTML pages from
 * session.State.Files under the state's lock. Several tests splice in the GradedMathsTest step
 * list, which saves a Mathematics test, before building results from it. The last three tests
 * check ClassTestDetailDTO.SetSingleGradeAndSubject, the private static SetPositions of
 * SubjectResultViewReadOnly reached by reflection, and StudentFinalResultViewModel.FinalizeResult.
 */
using System.Reflection;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using TalvoTec.Custom.Pages.SubViews.SubjectResults;
using TalvoTec.Custom.ViewModels.SubjectResult;

namespace TalvoTec.Tests;

/// <summary>
/// A teacher's class test and result jobs, run through the host against the stand-in, with the
/// school's data and a classroom (SchoolData.PostClassroom) posted first.
/// </summary>
public class ClassTestAndResultTests : IClassFixture<HostSession>
{
    /// <summary>
    /// All tests share one HostSession through IClassFixture, so each posts its own school.
    /// </summary>
    private readonly HostSession session;
    public ClassTestAndResultTests(HostSession session) => this.session = session;

    [Fact]
    public async Task ATeacherSavesAGradedClassTestAndOpensItsMarksReadOnly()
    {
        var school = await SchoolData.Post(session.Address);
        await SchoolData.PostClassroom(session.Address, school);
        // The test total 20 goes in titleEntry. Typing 25 raises the over-total alert, answered
        // twice with Ok, and 12 replaces it. The script then confirms the marks, saves the test,
        // shows the list, and reopens the Marked test and its marks.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("grade@example.com"), .. HostSession.ClaimCodes(school.TeacherCode),
            "tap test_marking.png", "First Term", "Grade 1 A", "Mathematics", "wait 1000",
            "tap mainAddModelImage", "wait 1000", "type titleEntry 20", "type detailsEditor Chapter 1 quiz", "tap student_hat.png", "wait 1000",
            "type \"Ali Raza > NumericKeyboardEntry\" 17", "type \"Sara Noor > NumericKeyboardEntry\" 25", "Ok", "Ok",
            "type \"Sara Noor > NumericKeyboardEntry\" 12", "tap ConfirmButton", "wait 500",
            "tap SaveUpdateButton", "wait 1500", "OK", "wait 1000", "show", "tap Marked", "wait 1500", "tap student_hat.png", "wait 1000"]);

        var form = output.Split("> tap mainAddModelImage")[1].Split("> tap student_hat.png")[0];
        // A new test starts on Weekly Test and on the term chosen from the tile, each the only
        // item offered.
        Assert.Contains("Picker #TestCategoryPicker title=\"\" selected=\"Weekly Test\" items: Weekly Test", form);
        Assert.Contains("Picker #SchoolTermNumberPicker title=\"\" selected=\"First Term\" items: First Term", form);
        // A mark above the test's total is refused.
        Assert.Contains("[alert] Invalid Input: Marks cannot be higher than 20.", output);
        Assert.Contains("[alert] Success: Data updated successfully.", output);
        var list = output.Split("> show")[1];
        Assert.Contains("== ClassTestRegistrationAndInfoPage", list);
        Assert.Contains("Label \"Marked\"", list);

        // The reopened test has an edit button, a read-only category and the typed details, so it
        // opens in view mode.
        var opened = output.Split("> tap Marked")[1].Split("> tap student_hat.png")[0];
        Assert.Contains("CustomCrudImage #EditDiscardButton", opened);
        Assert.Contains("Entry \"Weekly Test\" (read-only)", opened);
        Assert.Contains("Editor #detailsEditor \"Chapter 1 quiz\"", opened);
        // [^1] follows the last hat tap, which is on the saved test, so its marks page is the
        // read-only one.
        var marks = output.Split("> tap student_hat.png")[^1];
        Assert.Contains("== StudentClassTestGradingReadOnlyPage", marks);
        // The marks read back are the ones confirmed, 17 and 12, not the refused 25.
        Assert.Matches("Label \"Ali Raza\"\\s+Label \"17\"", marks);
        Assert.Matches("Label \"Sara Noor\"\\s+Label \"12\"", marks);
    }

    /// <summary>A graded Mathematics test of the term (by default Ali Raza 17, Sara Noor 12 of 20), from the Class Tests tile, then back home.</summary>
    private static string[] GradedMathsTest(string term = "First Term", int ali = 17, int sara = 12) =>
    [
        "tap test_marking.png", term, "Grade 1 A", "Mathematics", "wait 1000",
        "tap mainAddModelImage", "wait 1000", "type titleEntry 20", "type detailsEditor Chapter 1 quiz", "tap student_hat.png", "wait 1000",
        $"type \"Ali Raza > NumericKeyboardEntry\" {ali}", $"type \"Sara Noor > NumericKeyboardEntry\" {sara}", "tap ConfirmButton", "wait 500",
        "tap SaveUpdateButton", "OK", "wait 1000", "back", "wait 500",
    ];

    [Fact]
    public async Task ATeacherMakesASubjectResultFromAClassTestThenReadsAndPrintsTheClassTermAndFinalResultsAndAParentSeesTheirChilds()
    {
        // PostForResults returns the school and a parent code that is claimed together with the
        // teacher code on the same device.
        var (school, parentCode) = await SchoolData.PostForResults(session.Address);
        // The teacher grades the Mathematics test and views English's empty test list. They then
        // try subject results for English, which is refused, and for Mathematics. A first save
        // with no group is refused, so they tick WT, create the group and save. After reading the
        // result they print the interim term result, open the final result, and switch to the
        // parent role.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("results@example.com"), .. HostSession.ClaimCodes(school.TeacherCode, parentCode),
            .. GradedMathsTest(), "tap test_marking.png", "First Term", "Grade 1 A", "English", "wait 1000", "back", "wait 500",
            "tap ClassResultsCustomButton", "Subject Results", "First Term", "Grade 1 A", "Term Result", "wait 1500",
            "tap mainAddModelImage", "English", "1) Using Class Tests for this subject", "Ok", "wait 500",
            "tap mainAddModelImage", "Mathematics", "1) Using Class Tests for this subject", "wait 1500",
            "tap SaveUpdateButton", "Ok", "wait 500", "tap \"WT > CheckBox\"", "tap Create", "tap SaveUpdateButton", "OK", "wait 1500", "show",
            "tap Mathematics", "wait 1500", "tap Show Result", "wait 1000", "tap Ali Raza", "Weekly Test", "wait 800",
            "back", "wait 300", "back", "wait 300", "back", "wait 300", "back", "wait 500",
            "tap ClassResultsCustomButton", "Class Results", "Interim Result", "First Term", "Grade 1 A", "Term Result", "wait 1000",
            "tap PrinterImage", "Current View", "wait 2500", "back", "wait 500",
            "tap ClassResultsCustomButton", "Class Results", "Final Result", "Grade 1 A", "wait 1500", "back", "wait 500",
            "tap Switch Roles", "Parent", "wait 1000", "tap ClassResultsCustomButton", "Interim Result", "Ali Raza", "First Term", "Term Result", "wait 1500",
            "back", "wait 300", "tap ClassResultsCustomButton", "Final Result", "Ali Raza", "wait 1500"]);

        // English's class tests list none (the Mathematics test is not one); a subject with no class test, and a result
        // saved with no group, are refused.
        Assert.Contains("#mainListView items(0)", output.Split("\"English Assessments - First Term\"")[1].Split("> back")[0]);
        // This notice is English's refusal, since English has no class test for the term.
        Assert.Contains("[alert] Notice: Subject Result cannot be created because no tests/exams are available.", output);
        // This alert comes from the save pressed before any group was created.
        Assert.Contains("[alert] Test Groups Needed: Please create at least one group consisting of at least one test or exam before saving.", output);
        // SaveUpdateButton is tapped three times, once in GradedMathsTest and twice on the subject
        // result. [^2] is therefore the form after the refused save, where the group is built.
        var form = output.Split("> tap SaveUpdateButton")[^2];
        Assert.Contains("== SubjectResultModelViewPage", form);
        // 14.50 is the mean of the two marks, (17 + 12) / 2.
        Assert.Matches("Label \"WT\"\\s+CheckBox \\[ \\][\\s\\S]*Label \"14.50\"", form);
        var list = output.Split("> show")[1];
        Assert.Contains("== SubjectResultRegistrationAndInfoPage \"Term Result - Subject Results\"", list);
        Assert.Matches("Label \"Mathematics\"\\s+Label \"Status\"\\s+Label \"Published\"", list);

        var subject = output.Split("> tap Show Result")[1].Split("> tap Ali Raza")[0];
        Assert.Contains("Label #TitleLabel \"Mathematics - Result\"", subject);
        // 17 / 20 gives 85.00 and 12 / 20 gives 60.00.
        Assert.Matches("Label \"Ali Raza\"\\s+Label \"17 / 20\"\\s+Label \" - \"\\s+Label \"85.00\"", subject);
        Assert.Matches("Label \"Sara Noor\"\\s+Label \"12 / 20\"\\s+Label \" - \"\\s+Label \"60.00\"", subject);
        // A student's row opens the assessment history of the subject, by category.
        var history = output.Split("> Weekly Test")[1].Split("> back")[0];
        Assert.Contains("Label #TitleLabel \"Assessment History\\nAli Raza\"", history);
        Assert.Matches($"Label \"{DateTime.Today:dd-MM-yyyy}\"\\s+Label \"17\"", history);

        // The results menu offers these choices, and the script picks from them by label.
        Assert.Contains("answer with: Interim Result | Final Result | Cancel", output);
        // Term Result is chosen three times: the subject results, the teacher's class result and
        // the parent's. [^2] is the teacher's page up to the printer tap.
        var term = output.Split("> Term Result")[^2].Split("> tap PrinterImage")[0];
        Assert.Contains("Label #TitleLabel \"Grade 1 A\\nTerm Result - First Term\"", term);
        // [^>]* keeps each match inside one step's output. 85.00 ranks 1 and 60.00 ranks 2, and
        // each mark is out of 100.
        Assert.Matches("Label \"Ali Raza\"[^>]*Label #OverallColumnLabel \"85.00 / 100\"\\s+Label \"85.00\"\\s+Label \"1\"", term);
        Assert.Matches("Label \"Sara Noor\"[^>]*Label #OverallColumnLabel \"60.00 / 100\"\\s+Label \"60.00\"\\s+Label \"2\"", term);
        // Printing stores the result as an HTML page on the server, which the platform's browser opens.
        Assert.Matches(@"\[browser\] http://127\.0\.0\.1:\d+/+Temp/\S+\.html", output.Split("> tap PrinterImage")[1]);
        lock (session.State.Gate)
        {
            // Printed pages are stored under Temp/ with an .html name, and they are read as UTF-8
            // text.
            var pages = session.State.Files.Where(f => f.Key.StartsWith("Temp/") && f.Key.EndsWith(".html"))
                .Select(f => System.Text.Encoding.UTF8.GetString(f.Value.Bytes)).ToList();
            Assert.Contains(pages, page => page.Contains("Ali Raza") && page.Contains("Sara Noor") && page.Contains("85.00"));
        }
        var final = output.Split("> Final Result")[1].Split("> tap Switch Roles")[0];
        Assert.Contains("Label #TitleLabel \"Grade 1 A\\nFinal Result\"", final);
        // With only the first term there is one term column, and the overall mark equals it.
        Assert.Matches("Label \"Ali Raza\"\\s+Label #Term1Label \"85.00\"\\s+Label \"85.00\"\\s+Label \"1\"", final);
        Assert.Matches("Label \"Sara Noor\"\\s+Label #Term1Label \"60.00\"\\s+Label \"60.00\"\\s+Label \"2\"", final);

        // A parent picks their child, who is shown alone, ranked within the class.
        var parentTerm = output.Split("> Term Result")[^1].Split("> back")[0];
        Assert.Contains("Label #TitleLabel \"Ali Raza\\nTerm Result - First Term\"", parentTerm);
        // The parent's list holds one row, yet the rank 1 shown comes from ranking the whole
        // class.
        Assert.Contains("items(1)", parentTerm.Split("#StudentsListView")[1]);
        Assert.Matches("Label #OverallColumnLabel \"85.00 / 100\"\\s+Label \"85.00\"\\s+Label \"1\"", parentTerm);
        Assert.DoesNotContain("Sara Noor", parentTerm);
        var parentFinal = output.Split("> Final Result")[^1];
        Assert.Contains("Label #TitleLabel \"Ali Raza\\nFinal Result\"", parentFinal);
        Assert.DoesNotContain("Sara Noor", parentFinal);
    }

    [Fact]
    public async Task ATeacherAndAParentPrintTheClassFinalResultWithEachTermsMarks()
    {
        var (school, parentCode) = await SchoolData.PostForResults(session.Address);
        // Builds a Mathematics subject result from class tests for one term, with the WT group
        // ticked, then goes back home.
        string[] SubjectResult(string term) => ["tap ClassResultsCustomButton", "Subject Results", term, "Grade 1 A", "Term Result", "wait 1500",
            "tap mainAddModelImage", "Mathematics", "1) Using Class Tests for this subject", "wait 1500",
            "tap \"WT > CheckBox\"", "tap Create", "tap SaveUpdateButton", "OK", "wait 1500", "back", "wait 500"];
        // The tests are 17 and 12 in the first term and 15 and 18 in the second, all out of 20.
        // Each term gets its subject result. The final result is then printed by the teacher and
        // by the parent.
        await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("finalprint@example.com"), .. HostSession.ClaimCodes(school.TeacherCode, parentCode),
            .. GradedMathsTest(), .. GradedMathsTest("Second Term", 15, 18), .. SubjectResult("First Term"), .. SubjectResult("Second Term"),
            "tap ClassResultsCustomButton", "Class Results", "Final Result", "Grade 1 A", "wait 1500", "tap PrinterImage", "wait 2500", "back", "wait 500",
            "tap Switch Roles", "Parent", "wait 1000", "tap ClassResultsCustomButton", "Final Result", "Ali Raza", "wait 1500", "tap PrinterImage", "wait 2500"]);

        // Under the headers Name, Term 1, Term 2, Overall and Rank: the name, each term's mark, the average and the place.
        string Row(params string[] cells) => "<tr>\n" + string.Concat(cells.Select(c => $"\t<td>{c}</td>\n")) + "</tr>";
        // The second term gives 15 / 20 = 75.00 and 18 / 20 = 90.00. The overall marks are (85 +
        // 75) / 2 = 80.00 and (60 + 90) / 2 = 75.00, so the ranks are 1 and 2.
        string ali = Row("Ali Raza", "85.00", "75.00", "80.00", "1"), sara = Row("Sara Noor", "60.00", "90.00", "75.00", "2");
        const string headers = "<th>Name</th>\n<th>Term 1\n%</th>\n<th>Term 2\n%</th>\n<th>Overall\n%</th>\n<th>Rank</th>\n</tr>";
        lock (session.State.Gate)
        {
            var pages = session.State.Files.Where(f => f.Key.StartsWith("Temp/") && f.Key.EndsWith(".html"))
                .Select(f => System.Text.Encoding.UTF8.GetString(f.Value.Bytes)).ToList();
            // The class page has both rows right after the headers, in rank order. The parent's
            // page has only the child's row before the table ends.
            Assert.Contains(pages, page => page.Contains("<h2>Grade 1 A\nFinal Result</h2>") && page.Contains(headers + ali + "\n" + sara));
            Assert.Contains(pages, page => page.Contains("<h2>Ali Raza\nFinal Result</h2>") && page.Contains(headers + ali + "\n</table>"));
        }
    }

    [Fact]
    public async Task AStaffMembersStudentPerformanceOpensEachStudentsAssessmentAndAttendanceHistory()
    {
        // Only the teacher role is used, so the parent code is discarded.
        var (school, _) = await SchoolData.PostForResults(session.Address);
        // After the graded test, the teacher takes one attendance with the second student marked
        // absent. They then open Student Performance and each student's assessment and attendance
        // history.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("performance@example.com"), .. HostSession.ClaimCodes(school.TeacherCode),
            .. GradedMathsTest(),
            "tap attendance_icon.png", "Normal", "Student Attendance", "Grade 1 A", "wait 1000",
            "tap mainAddModelImage", "wait 1000", "tap Sara Noor > [ ]", "tap SaveUpdateButton", "OK", "wait 1000", "back", "wait 500",
            "tap AnalyticsCustomButton", "First Term", "Student Performance", "Grade 1 A", "wait 1500", "show",
            "tap Ali Raza", "Assessment", "wait 1000", "back", "wait 300", "tap Sara Noor", "Attendance", "wait 1000"]);

        var performance = output.Split("> show")[^1];
        Assert.Contains("Label #TitleLabel \"Grade 1 A\\nStudent Performance\"", performance);
        // The first student was present on the single day, giving 100, and scored 17 / 20 = 85.
        // The second was absent, giving 0, and scored 12 / 20 = 60.
        Assert.Matches("Label #NameLabel \"Ali Raza\"\\s+Label #AttendanceLabel \"100\"\\s+Label #AssessmentLabel \"85\"", performance);
        Assert.Matches("Label #NameLabel \"Sara Noor\"\\s+Label #AttendanceLabel \"0\"\\s+Label #AssessmentLabel \"60\"", performance);
        var assessments = output.Split("> Assessment")[1].Split("> back")[0];
        Assert.Contains("Label #TitleLabel \"Assessment History\\nAli Raza\"", assessments);
        // Each entry shows the subject and category, with the total written as a decimal.
        Assert.Matches("Label \"Mathematics - Weekly Test\"\\s+Label \"17/20.0\"", assessments);
        var attendance = output.Split("> Attendance")[^1];
        Assert.Contains("Label #TitleLabel \"Assessment History\\nSara Noor\"", attendance);
        // The attendance history reuses the assessment page, with a Status column in place of
        // marks.
        Assert.Matches("Label #MarksLabel \"Status\"[\\s\\S]*Label \"Absent\"", attendance);
    }

    [Fact]
    public async Task ATeacherGradesAMonthlySubjectResultDirectlyAndReopensItFromTheList()
    {
        var (school, _) = await SchoolData.PostForResults(session.Address);
        // The full month name picks the Monthly period and also appears in the list title.
        string month = DateTime.Today.ToString("MMMM");
        // The teacher chooses direct entry, answers yes to the note, types the letter grades A and
        // B+, confirms and saves. They then reopen the English result from the list.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("manual@example.com"), .. HostSession.ClaimCodes(school.TeacherCode),
            "tap ClassResultsCustomButton", "Subject Results", "First Term", "Grade 1 A", "Monthly", month, "wait 1500",
            "tap mainAddModelImage", "English", "2) By directly entering marks/grades for students", "yes", "wait 1500",
            "type \"Ali Raza > TextGradeEditor\" A", "type \"Sara Noor > TextGradeEditor\" B+", "tap ConfirmButton", "OK", "wait 1500", "show",
            "tap English", "wait 1500"]);

        Assert.Contains("[alert] NOTE: In this mode the subject result will be visible but will not be used in overall result calculations", output);
        Assert.Contains("== StudentClassTestManualGradingPage", output.Split("> yes")[1]);
        Assert.Contains("[alert] Success: Data updated successfully.", output);
        var list = output.Split("> show")[1];
        Assert.Contains($"== SubjectResultRegistrationAndInfoPage \"Monthly - Subject Results\"", list);
        Assert.Contains($"Label #mainTitleLabel \"First Term - {month}\"", list);
        // A result entered directly is listed as Hidden, and reopening shows HideResultSwitch on.
        Assert.Matches("Label \"English\"\\s+Label \"Status\"\\s+Label \"Hidden\"", list);
        var reopened = output.Split("> tap English")[1];
        Assert.Contains("== StudentClassTestManualGradingPage", reopened);
        Assert.Contains("Switch #HideResultSwitch on", reopened);
        Assert.Contains("Entry #TextGradeEditor \"B+\"", reopened);
    }

    [Fact]
    public void AClassTestsCategoryIsTheSubjectsCategoryOfTheSameKey()
    {
        var weekly = new EnumInfo { ActualEnum = ClassTestGeneralCategories.WeeklyTest };
        var monthly = new EnumInfo { ActualEnum = ClassTestGeneralCategories.MonthlyTest };
        // The test starts with its own MonthlyTest EnumInfo, which is a different object from the
        // subject's monthly.
        var test = new ClassTestDetailDTO
        {
            ClassTestCategory = new EnumInfo { ActualEnum = ClassTestGeneralCategories.MonthlyTest },
            GradeSelectionDTO = new GradeSelectionDTO { Grades = [new GradeDTO { ModelId = 3, SubjectIds = [4, 5] }] },
            SubjectSelectionDTO = new SubjectSelectionDTO { Subjects = [new SubjectDTO { ModelId = 4, ClassTestCategories = [weekly, monthly] }, new SubjectDTO { ModelId = 5 }] },
        };
        // Narrows grade 3 to subject 4 and takes the matching category from subject 4's
        // categories.
        test.SetSingleGradeAndSubject(3, 4);

        // The test category picker finds the category among the subject's: same key, same value.
        Assert.Same(monthly, test.ClassTestCategory);
        // IndexOf finds a fresh EnumInfo at index 1, so EnumInfo equality compares the enum value.
        // The next line shows that different values are not equal.
        Assert.Equal(1, test.SubjectSelectionDTO.CurrentSubjectTestCategories.IndexOf(new EnumInfo { ActualEnum = ClassTestGeneralCategories.MonthlyTest }));
        Assert.NotEqual(weekly, monthly);
        // Subject 5 is dropped from the grade's SubjectIds, leaving only subject 4.
        Assert.Equal([4], test.GradeSelectionDTO.Grades.Single().SubjectIds);
        // With no category the form takes the subject's first.
        test.ClassTestCategory = null;
        // With the category set to null, the getter returns the subject's first category, the
        // weekly instance.
        Assert.Same(weekly, test.ClassTestCategory);
    }

    [Fact]
    public void AClassIsRankedByPercentageWithEqualMarksSharingAPlace()
    {
        // SetPositions is private and static, so it is reached by reflection and invoked with a
        // null target.
        var setPositions = typeof(SubjectResultViewReadOnly).GetMethod("SetPositions", BindingFlags.NonPublic | BindingFlags.Static)!;
        StudentTermResultViewModel Term(string marks) => new() { MarksAttained = marks };
        var results = new List<StudentTermResultViewModel> { Term("75.00"), Term("90.00"), Term("N/A"), Term("90.00"), Term("60.50") };
        setPositions.Invoke(null, [results]);

        // Marks are ranked from highest down. The two 90.00 marks share 1, 75.00 takes 3 because
        // two students are above it, and 60.50 takes 4. N/A gets no position.
        Assert.Equal(new double?[] { 3, 1, null, 1, 4 }, results.Select(r => r.PositionAttained));
        // A mark read as a fraction is a percentage too: 0.95 ranks above 90.
        var fraction = new List<StudentTermResultViewModel> { Term("90"), Term("0.95") };
        setPositions.Invoke(null, [fraction]);
        // 0.95 is read as 95 percent, which beats 90, so the order is 2 then 1.
        Assert.Equal(new double?[] { 2, 1 }, fraction.Select(r => r.PositionAttained));
    }

    [Fact]
    public void AFinalResultAveragesTheNumericTermMarks()
    {
        // Every term result carries the same student, whose id and name the final result is
        // expected to take.
        StudentTermResultViewModel Term(SchoolTermNumber term, string marks) => new() { StudentId = 10, Name = "Ali Raza", SchoolTerm = term, MarksAttained = marks };
        var final = new StudentFinalResultViewModel { TermResults = [Term(SchoolTermNumber.Term1, "70"), Term(SchoolTermNumber.Term2, "85"), Term(SchoolTermNumber.Term3, "N/A")] };
        // FinalizeResult averages only the numeric term marks: (70 + 85) / 2 = 77.5. The N/A term
        // is left out of the average.
        final.FinalizeResult();

        Assert.Equal((10, "Ali Raza"), (final.StudentId, final.Name));
        Assert.Equal(77.5, double.Parse(final.MarksAttained));
        // Each term's mark is copied as given, including N/A.
        Assert.Equal(("70", "85", "N/A"), (final.Term1MarksAttained, final.Term2MarksAttained, final.Term3MarksAttained));
        // The Term3 flag is set even though its mark is N/A, because a result for that term
        // exists.
        Assert.True(final.IsTerm1Result && final.IsTerm3Result);
        Assert.True(final.ContainsTerm(SchoolTermNumber.Term2));

        // With only an N/A term there is nothing to average.
        var none = new StudentFinalResultViewModel { TermResults = [Term(SchoolTermNumber.Term1, "N/A")] };
        none.FinalizeResult();
        Assert.Equal("N/A", none.MarksAttained);
        // A term with no result leaves its flag false and its mark null.
        Assert.False(none.IsTerm2Result);
        Assert.Null(none.Term2MarksAttained);
    }
}
