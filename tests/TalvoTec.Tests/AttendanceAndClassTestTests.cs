/*
 * Drives the app host through scripted taps and checks the screen trace it prints, along with the
 * JSON the server stored, for student attendance, class tests and staff attendance. Each host test
 * first posts its own school data through SchoolData. It then runs one device script with
 * session.Run and cuts the returned text at the echoed "> step" lines, so each assertion looks at
 * the screens that step produced. Stored records are read only while holding session.State.Gate.
 * The last test calls the attendance DTO's present percentage directly, with no host.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance;

namespace TalvoTec.Tests;

/// <summary>
/// A teacher's attendance and class test jobs, run through the host against the stand-in, with
/// the school's data and a classroom (SchoolData.PostClassroom) posted first.
/// </summary>
public class AttendanceAndClassTestTests : IClassFixture<HostSession>
{
    /// <summary>
    /// IClassFixture gives every test in the class the same HostSession and server state, so each
    /// test posts its own school and signs in with its own email.
    /// </summary>
    private readonly HostSession session;
    public AttendanceAndClassTestTests(HostSession session) => this.session = session;

    [Fact]
    public async Task ATeacherTakesAGradesAttendanceMarkingOneAbsentAndOpensItAgain()
    {
        // PostClassroom adds Grade 1 A with its students. It returns the grade id and the student
        // ids that the lock block uses to find the saved attendance.
        var school = await SchoolData.Post(session.Address);
        var (gradeId, studentIds) = await SchoolData.PostClassroom(session.Address, school);
        // Three days ahead, in the format the pick step takes, so the page's refusal of future
        // dates can be seen resetting the picker.
        string future = DateTime.Today.AddDays(3).ToString("yyyy-MM-dd");
        // The script ticks the empty box in the second student's row, marking that student absent.
        // It saves and confirms, shows the list, then reopens the attendance through its Presence
        // cell and shows it again.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("att@example.com"), .. HostSession.ClaimCodes(school.TeacherCode),
            "tap attendance_icon.png", "Normal", "Student Attendance", "Grade 1 A", "wait 1000",
            "tap mainAddModelImage", "wait 1000", $"pick mainDatePicker {future}", "tap Sara Noor > [ ]", "tap SaveUpdateButton", "wait 1500", "OK", "wait 1000",
            "show", "tap Presence", "wait 1000", "show"]);

        // Only the text between opening the new form and saving belongs to the form, so the later
        // list and reopened page can't satisfy these checks.
        var form = output.Split("> tap mainAddModelImage")[1].Split("> tap SaveUpdateButton")[0];
        Assert.Contains("== AttendanceModelViewPage \"Attendance Details\"", form);
        Assert.Contains("Label \"Ali Raza\"", form);
        // A future date is refused: the picker goes back to today.
        Assert.Contains($"DatePicker #mainDatePicker {DateTime.Today:yyyy-MM-dd}", form.Split($"> pick mainDatePicker {future}")[1]);
        // The save goes through even though the picked date was refused, because the form kept
        // today's date.
        Assert.Contains("[alert] Success: Data updated successfully.", output);

        // The output holds two show steps, so the split has three parts. [^2] is the list after
        // saving, and [^1] is the reopened attendance.
        var list = output.Split("> show")[^2];
        Assert.Contains("== AttendanceRegistrationAndInfoPage \"Grade 1 A\"", list);
        // Two students with one marked absent: 1 present out of 2 gives 50.00%.
        Assert.Contains("\"50.00%\"", list);
        var reopened = output.Split("> show")[^1];
        Assert.Contains("== AttendanceModelViewPage", reopened);
        // In the reopened row the present box is cleared and the absent box is ticked, so the
        // saved absence is read back.
        Assert.Matches("Label \"Sara Noor\"\\s+CheckBox \\[ \\]\\s+CheckBox \\[x\\]", reopened);
        lock (session.State.Gate)
        {
            // Single picks the one stored attendance whose nested GradeDTO.ModelId is this test's
            // grade, and it throws if the run saved none or more than one.
            var saved = session.State.Collection("Attendances").Values.Single(a => SchoolPortalServer.Json.Int(SchoolPortalServer.Json.Property((System.Text.Json.Nodes.JsonObject)SchoolPortalServer.Json.Property(a, "GradeDTO")!, "ModelId")) == gradeId);
            // studentIds[1] is the second posted student, the one marked absent, and that
            // student's id must appear in the saved JSON.
            Assert.Contains("\"StudentId\":" + studentIds[1], saved.ToJsonString());
        }
    }

    [Fact]
    public async Task ATeacherCreatesAClassTestAndOpensItsMarksListOfTheGradesStudents()
    {
        var school = await SchoolData.Post(session.Address);
        // Only the classroom is needed here. The grade id and student ids are not read back.
        await SchoolData.PostClassroom(session.Address, school);
        // The script opens the form and then the marks list through the student hat icon, and
        // saves nothing.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("test@example.com"), .. HostSession.ClaimCodes(school.TeacherCode),
            "tap test_marking.png", "First Term", "Grade 1 A", "Mathematics", "wait 1000",
            "tap mainAddModelImage", "wait 1000", "tap student_hat.png", "wait 1000"]);

        Assert.Contains("== ClassTestRegistrationAndInfoPage \"Mathematics Assessments - First Term\"", output);
        var form = output.Split("> tap mainAddModelImage")[1];
        Assert.Contains("== ClassTestModelViewPage", form);
        // A new test starts with the Numeric grading scheme selected, and all three schemes are
        // offered in enum order.
        Assert.Contains("CustomEnumPicker #GradingSchemePicker title=\"\" selected=\"Numeric\" items: Numeric | Alphabetic | MarksRecording", form);
        // The marks list opened from an unsaved test still lists every student of the grade.
        var marks = output.Split("> tap student_hat.png")[1];
        Assert.Contains("== StudentClassTestGradingPage", marks);
        Assert.Contains("Label \"Ali Raza\"", marks);
        Assert.Contains("Label \"Sara Noor\"", marks);
    }

    [Fact]
    public async Task AChildOnLeaveIsMarkedSoInTheDaysAttendanceAndInTheGradesMonth()
    {
        var school = await SchoolData.Post(session.Address);
        // PostFamily adds the children and returns the code the parent claims on a separate
        // device.
        var family = await SchoolData.PostFamily(session.Address, school);
        string today = DateTime.Today.ToString("yyyy-MM-dd");
        // The parent's leave application for today is submitted first, so the teacher's run
        // afterwards finds it when opening today's attendance.
        var parent = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("pam.att@example.com"), .. HostSession.ClaimCodes(family.ParentCode),
            "tap letter_envelope.png", "Submit New Application", "wait 1000", "type titleEntry Fever", $"pick SingleDatePicker {today}", "tap Add", "tap UploadButton", "OK", "wait 800"]);
        // The first Analytics visit comes before any attendance exists and is dismissed with Ok.
        // The teacher then saves today's form unchanged and returns to Analytics for this month
        // and the child on leave.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("tara.att@example.com"), .. HostSession.ClaimCodes(school.TeacherCode),
            "tap attendance_icon.png", "Analytics", "Grade 1 A", "Ok",
            "tap attendance_icon.png", "Normal", "Student Attendance", "Grade 1 A", "wait 1000", "tap mainAddModelImage", "wait 1000", "show",
            "tap SaveUpdateButton", "OK", "wait 1000", "back",
            "tap attendance_icon.png", "Analytics", "Grade 1 A", DateTime.Today.ToString("MMMM yyyy"), "wait 1000", "show", "tap Sam Shah", "wait 1000"]);
        // The parent's run is checked on its own output, separately from the teacher's.
        Assert.Contains("[alert] Success: Data updated successfully.", parent);

        // Before any attendance is taken, the grade has no month to summarise.
        Assert.Contains("[alert] No Records: There are no attendance records for the selected Grade", output.Split("> Normal")[0]);
        // The new form is today's, with the leave the server reports: Sam on leave, Lia present.
        var day = output.Split("> tap mainAddModelImage")[1].Split("> tap SaveUpdateButton")[0];
        // Each row has three boxes, present, absent and on leave. The leave ticks only the third
        // box of the child it was filed for.
        Assert.Matches("Label \"Sam Shah\"\\s+CheckBox \\[ \\]\\s+CheckBox \\[ \\]\\s+CheckBox \\[x\\]", day);
        // The sibling with no leave starts present.
        Assert.Matches("Label \"Lia Shah\"\\s+CheckBox \\[x\\]\\s+CheckBox \\[ \\]\\s+CheckBox \\[ \\]", day);
        Assert.Contains("[alert] Success: Data updated successfully.", output);

        // The grade's month: one row a student; Sam's row opens his days.
        var month = output.Split($"> {DateTime.Today:MMMM yyyy}")[1].Split("> tap Sam Shah")[0];
        Assert.Contains($"Label #TitleLabel \"Attendance - {DateTime.Today:MMMM yyyy}\\nGrade 1 A\"", month);
        // One attendance day with the child on leave gives 0 present, 0 absent, 1 on leave and a
        // total of 1.
        Assert.Matches("Label #NameLabel \"Sam Shah\"\\s+Label #PresentsLabel \"0\"\\s+Label #AbsentsLabel \"0\"\\s+Label #OnLeaveLabels \"1\"\\s+Label #TotalAttendancesLabel \"1\"", month);
        // The sibling's single day counts as one present.
        Assert.Matches("Label #NameLabel \"Lia Shah\"\\s+Label #PresentsLabel \"1\"", month);
        var history = output.Split("> tap Sam Shah")[1];
        // The day history reuses the assessment history page, which is why its title reads
        // Assessment History.
        Assert.Contains("Label #TitleLabel \"Assessment History\\nSam Shah\"", history);
        // The day is shown as dd-MM-yyyy, unlike the yyyy-MM-dd the picker uses.
        Assert.Matches($"Label \"{DateTime.Today:dd-MM-yyyy}\"\\s+Label \"On Leave\"", history);
    }

    [Fact]
    public async Task AnAdministratorSeesTheStaffsMonthAndTimeLogsThenCorrectsADaysAttendance()
    {
        var school = await SchoolData.Post(session.Address);
        // PostStaffAttendances returns the ids of the posted attendances. ids[1] is the record
        // this run edits and the lock block reads back.
        var ids = await SchoolData.PostStaffAttendances(session.Address, school, editing: true);
        // The administrator reads the month summary and one member's time log, then backs out.
        // They open the Tuesday attendance, try a date two days ahead, mark the absent member
        // present with entry and exit times, and save.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("staffatt@example.com"), .. HostSession.ClaimCodes(school.AdminCode),
            "tap attendance_icon.png", "Analytics", "Staff Monthly Summary", "November 2025", "wait 1000", "show", "tap Tara Khan", "wait 1000", "show", "back", "back", "show",
            "tap attendance_icon.png", "Normal", "Staff Attendance", "wait 1000", "tap Tue - 08:00 AM", "wait 1000",
            $"pick mainDatePicker {DateTime.Today.AddDays(2):yyyy-MM-dd}", "tap Tara Khan > PresentCheckBox",
            "pick \"Tara Khan > EntryTimePicker\" 09:30", "pick \"Tara Khan > ExitTimePicker\" 13:00", "tap SaveUpdateButton", "OK", "wait 1000", "show"]);

        // The month's summary, one row a staff member, and Tara's time log of the month.
        var month = output.Split("> November 2025")[1].Split("> tap Tara Khan")[0];
        Assert.Contains("Label #TitleLabel \"Attendance - November 2025\"", month);
        // For the member with one present day and one absent day, the total is 1 + 1 = 2
        // attendances.
        Assert.Matches("Label #NameLabel \"Tara Khan\"\\s+Label #PresentsLabel \"1\"\\s+Label #AbsentsLabel \"1\"\\s+Label #OnLeaveLabels \"0\"\\s+Label #TotalAttendancesLabel \"2\"", month);
        Assert.Matches("Label #NameLabel \"Adam Ali\"\\s+Label #PresentsLabel \"2\"", month);
        var log = output.Split("> tap Tara Khan")[1].Split("> back")[0];
        Assert.Contains("Label #TitleLabel \"Time Logs - November 2025\\n( Tara Khan )\"", log);
        // A present day shows the entry and exit times logged for it. The pickers are disabled
        // because the log is read-only.
        Assert.Matches("Label \"03, Mon\"\\s+TimePicker 07:55 \\(disabled\\)\\s+TimePicker 14:05 \\(disabled\\)\\s+Label \"Present\"", log);
        // An absent day shows both times as 00:00.
        Assert.Matches("Label \"04, Tue\"\\s+TimePicker 00:00 \\(disabled\\)\\s+TimePicker 00:00 \\(disabled\\)\\s+Label \"Absent\"", log);

        var list = output.Split("> Staff Attendance")[1].Split("> tap Tue")[0];
        Assert.Contains("== StaffAttendanceRegistrationAndInfoPage \"Hill School - Main Campus\"", list);
        // Two staff members with one present give 50.00%.
        Assert.Matches("Label \"Tue - 08:00 AM\"\\s+Label \"Presence\"\\s+Label \"50.00%\"", list);
        var day = output.Split("> tap Tue - 08:00 AM")[1];
        Assert.Contains("== AttendanceModelViewPage \"Attendance Details\"", day);
        // Before the edit, the absent member has 00:00 times, an empty present box and a ticked
        // absent box.
        Assert.Matches("Label \"Tara Khan\"\\s+TimePicker #EntryTimePicker 00:00\\s+TimePicker #ExitTimePicker 00:00\\s+CustomCheckBox #PresentCheckBox \\[ \\]\\s+CheckBox #AbsentCheckBox \\[x\\]", day);
        Assert.Matches("Label \"Adam Ali\"\\s+TimePicker #EntryTimePicker 08:10\\s+TimePicker #ExitTimePicker 15:00", day);
        // A day in the future is refused: the picker keeps the attendance's day.
        Assert.Contains("DatePicker #mainDatePicker 2025-11-04", output.Split("> tap Tara Khan > PresentCheckBox")[1]);
        // The save succeeds with the attendance's own day kept, because the future date was
        // refused.
        Assert.Contains("[alert] Success: Data updated successfully.", output);
        // After the correction both members are present: 2 of 2 gives 100.00%.
        Assert.Matches("Label \"Tue - 08:00 AM\"\\s+Label \"Presence\"\\s+Label \"100.00%\"", output.Split("> show")[^1]);
        lock (session.State.Gate)
        {
            // Indexing by the returned id reads the very record the run edited.
            var saved = session.State.Collection("Attendances")[ids[1]].ToJsonString();
            // The staff member is stored under a StudentId field next to the name.
            Assert.Matches("\"StudentId\":\\d+,[^}]*\"Name\":\"Tara Khan\"", saved);
            // The picked 09:30 and 13:00 are stored as hh:mm:ss strings.
            Assert.Contains("\"EntryTime\":\"09:30:00\"", saved);
            Assert.Contains("\"ExitTime\":\"13:00:00\"", saved);
        }
    }

    [Fact]
    public void AnAttendancesPresenceIsTheShareOfStudentsMarkedPresent()
    {
        // The four entries are present, absent, on leave and present, so 2 of 4 count.
        var attendance = new AttendanceDetailDTO
        {
            StudentAttendanceInfoDTOs = [new() { IsPresent = true }, new() { IsAbsent = true }, new() { IsOnLeave = true }, new() { IsPresent = true }],
        };
        // PresentPercentage counts the IsPresent entries over all entries: 2 / 4 = 50.
        Assert.Equal(50, attendance.PresentPercentage);
        attendance.StudentAttendanceInfoDTOs[1].IsPresent = true;
        // Setting IsPresent on the absent entry leaves IsAbsent set, yet that entry now counts: 3
        // / 4 = 75.
        Assert.Equal(75, attendance.PresentPercentage);
        // A new attendance of a grade with no students yet is at 0.
        Assert.Equal(0, new AttendanceDetailDTO { StudentAttendanceInfoDTOs = [] }.PresentPercentage);
    }
}
