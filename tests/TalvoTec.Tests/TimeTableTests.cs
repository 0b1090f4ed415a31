/*
 * Drives the app through HostSession command scripts, as an administrator or a teacher would, and
 * checks both the printed screens and the records the server keeps. Each host test posts a fresh
 * school, claims a role code on a new device with its own email, and runs one script. The whole
 * run comes back as one text stream, which the tests slice at the echoed "> command" markers.
 * Server records are read from session.State inside a lock on its Gate. The last test calls the
 * period layout helper directly, without the host.
 */
using System.Text.RegularExpressions;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable;

namespace TalvoTec.Tests;

/// <summary>
/// Viewing a grade's and a teacher's timetable and editing a period, setting a new timetable's weekly
/// periods and deleting a timetable group, through the host against the stand-in, with the school's data
/// and a timetable (SchoolData.PostTimeTable) or a timetable group (SchoolData.PostTimeTableGroup) posted first.
/// </summary>
public class TimeTableTests : IClassFixture<HostSession>
{
    /// <summary>
    /// xUnit hands every test in this class the same HostSession, so each test posts its own school
    /// and signs up with its own email to keep its data apart from the other tests.
    /// </summary>
    private readonly HostSession session;
    public TimeTableTests(HostSession session) => this.session = session;

    /// <summary>The timetable grid's cells as shown, row by row (a row: one period number, Monday to Sunday).</summary>
    private static string[] Cells(string screen) =>
        Regex.Matches(screen.Split("Grid #mainGrid")[1].Split("CollectionView #mainTimesCollectionView")[0], "Grid \\[tap\\]\\s+Label \"([^\"]*)\"")
            .Select(m => m.Groups[1].Value).ToArray();

    /// <summary>
    /// Edits two periods of Grade 1 A and then checks the grid, the form, the stored period records
    /// and a teacher's schedule, all from one script.
    /// </summary>
    [Fact]
    public async Task AnAdministratorViewsAGradesTimeTableEditsAPeriodAndViewsATeachersSchedule()
    {
        var school = await SchoolData.Post(session.Address);
        var table = await SchoolData.PostTimeTable(session.Address, school);
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("ttv@example.com"), .. HostSession.ClaimCodes(school.AdminCode),
            "tap timetable_icon.png", "See Individual Class TimeTables", "Teachers and Subjects Assigned", "Grade 1 A", "wait 1000",
            "tap Eng", "wait 1000", "pick \"Select a Teacher\" \"Zoe Ray\"", "tap Save", "Ok", "wait 1000",
            "tap Math", "wait 1000", "pick \"Select a Teacher\" \"Omar Butt\"", "pick \"Select a Subject\" English", "type Entry 45", "tap Save", "Ok", "wait 1000", "show",
            "back", "tap timetable_icon.png", "See Individual Class TimeTables", "Teachers' Schedule", "1.) Tara Khan", "wait 1000", "show",
            "back", "tap timetable_icon.png", "See Individual Class TimeTables", "My Schedule", "Ok"]);

        // The grade's page as printed after its "wait 1000", before any period is tapped.
        var grade = output.Split("> Grade 1 A")[1].Split("> tap Math")[0];
        Assert.Contains("== TimeTableDetailPage", grade);
        Assert.Contains("Label #classNameLabel \"Grade 1 A\"", grade);
        // Three rows of seven days. Period 1 is Mathematics Monday to Friday, period 2 is a break
        // on weekdays, and period 3 is English; weekends are Free.
        Assert.Equal(["Math", "Math", "Math", "Math", "Math", "Free", "Free", "Break", "Break", "Break", "Break", "Break", "Free", "Free",
            "Eng", "Eng", "Eng", "Eng", "Eng", "Free", "Free"], Cells(grade));
        // The edit form as first printed for Monday's Mathematics period, before any picker is
        // changed.
        var form = output.Split("> tap Math")[1].Split("> pick")[0];
        Assert.Contains("== TimeTablePeriodEditPage \"Edit Period\"", form);
        // The teacher picker lists the school's teachers followed by "Free Period", with the
        // period's current teacher preselected.
        Assert.Contains("Picker title=\"Select a Teacher\" selected=\"Tara Khan\" items: Tara Khan | Omar Butt | Zoe Ray | Free Period", form);
        Assert.Contains("Picker title=\"Select a Subject\" selected=\"Mathematics\" items: Mathematics | English", form);
        // Success is checked anywhere in the output, because both saves raise the same alert.
        Assert.Contains("[alert] Success: Period has been updated.", output);

        // Back on the grade's timetable: Monday's first period is English, and the day ends 5 minutes later.
        var edited = output.Split("> show")[1];
        Assert.Contains("== TimeTableDetailPage", edited);
        Assert.Equal(["Eng", "Math", "Math", "Math", "Math"], Cells(edited)[..5]);
        // The day's span is read from the grade's page printed by the first "show" after the
        // edits.
        Assert.Matches("Label \"08:00\" \\(disabled\\)\\s+Label \"to\"\\s+Label \"09:45\"", edited);
        // The lock keeps the host from writing to the collections while they are read.
        lock (session.State.Gate)
        {
            var periods = session.State.Collection("TimeTablePeriods");
            // As used here, PeriodIds[0] is the edited Mathematics period, [1] the period after
            // it, and [2] the English period given to Zoe.
            Assert.Equal(table.OmarId, SchoolPortalServer.Json.Int(SchoolPortalServer.Json.Property(periods[table.PeriodIds[0]], "TeacherId")));
            Assert.Equal(45, SchoolPortalServer.Json.Int(SchoolPortalServer.Json.Property(periods[table.PeriodIds[0]], "Duration")));
            // The next period's start follows the new duration: 08:00 plus 45 minutes gives 08:45.
            Assert.Equal("08:45:00", SchoolPortalServer.Json.String(periods[table.PeriodIds[1]], "StartTime"));
            // Monday's English went to Zoe, who teaches none of the grade's subjects: the period keeps her with no subject.
            Assert.Equal(table.ZoeId, SchoolPortalServer.Json.Int(SchoolPortalServer.Json.Property(periods[table.PeriodIds[2]], "TeacherId")));
            Assert.Null(SchoolPortalServer.Json.Int(SchoolPortalServer.Json.Property(periods[table.PeriodIds[2]], "SubjectId")));
        }

        // Tara's schedule: her Monday period went to Omar, so only Tuesday to Friday keep her Mathematics.
        var tara = output.Split("> show")[2];
        Assert.Contains("Label #classNameLabel \"Tara Khan's Schedule\"", tara);
        // One row of seven days; Monday shows Free because that period now belongs to Omar.
        Assert.Equal(["Free", "Math", "Math", "Math", "Math", "Free", "Free"], Cells(tara)[..7]);
        // An administrator has no schedule of their own.
        Assert.Contains("[alert] Missing TimeTable: A TimeTable has not been created for you,yet.", output.Split("> My Schedule")[1]);
    }

    /// <summary>
    /// With a teacher's code, the timetable menu offers fewer choices and tapping a period opens
    /// nothing.
    /// </summary>
    [Fact]
    public async Task ATeacherSeesOnlyHerScheduleAndCannotEditIt()
    {
        var school = await SchoolData.Post(session.Address);
        await SchoolData.PostTimeTable(session.Address, school);
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("ttt@example.com"), .. HostSession.ClaimCodes(school.TeacherCode),
            "tap timetable_icon.png", "My Schedule", "wait 1000", "tap Math", "wait 1000", "show"]);

        // A teacher's action sheet offers only these two choices.
        Assert.Contains("answer with: Teachers and Subjects Assigned | My Schedule | cancel", output);
        var schedule = output.Split("> My Schedule")[1];
        Assert.Contains("Label #classNameLabel \"Your Schedule\"", schedule);
        // Two rows. The break row that the grade view shows as Break appears here as Free on all
        // seven days.
        Assert.Equal(["Math", "Math", "Math", "Math", "Math", "Free", "Free", "Free", "Free", "Free", "Free", "Free", "Free", "Free"], Cells(schedule)[..14]);
        // A teacher's tap on a period opens no editing.
        Assert.Contains("== TimeTableDetailPage", output.Split("> show")[^1]);
        Assert.DoesNotContain("TimeTablePeriodEditPage", output);
    }

    /// <summary>
    /// Selects every grade, enters weekly period targets for each subject and checks the request
    /// the server receives.
    /// </summary>
    [Fact]
    public async Task AnAdministratorSetsTheWeeklyPeriodsOfTheChosenGradesSubjectsForANewTimetable()
    {
        var school = await SchoolData.Post(session.Address);
        await SchoolData.PostTimeTable(session.Address, school);
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("ttnew@example.com"), .. HostSession.ClaimCodes(school.AdminCode),
            "tap timetable_icon.png", "Create New TimeTable", "wait 1000", "tap SelectAllModelsCheckBox", "tap next_arrow.png", "wait 1500", "show",
            "type \"Mathematics > Entry\" 18", "type \"English > Entry\" 15", "tap next_arrow.png", "Term Two", "Ok"]);

        // The grade (level 1) is listed with its own subjects, their weekly periods left to set.
        var options = output.Split("> show")[1].Split("> type")[0];
        Assert.Contains("Label #TitleLabel \"Set the recess and period counts of each grade\"", options);
        Assert.Contains("CollectionView #GradesCollectionView items(1)", options);
        // The counter starts at zero because no subject has a target entered yet.
        Assert.Contains("Total Periods Set = 0/33", options);
        Assert.Matches("#SubjectCollectionView items\\(2\\)\\s+\\[0\\]\\s+Label \"Mathematics\"\\s+Entry \"0\"[\\s\\S]*Label \"English\"\\s+Entry \"0\"", options);
        Assert.Contains("[alert] Success: TimeTables created successfully.", output);
        lock (session.State.Gate)
        {
            // Requests from other tests can sit in the same shared state, so the one for this
            // school's branch is picked out by BranchId.
            var request = session.State.Collection("TimeTables/CreateAutomatedTimeTables").Values
                .Single(t => SchoolPortalServer.Json.Int(SchoolPortalServer.Json.Property(t, "BranchId")) == school.BranchId);
            var grade = Assert.Single(request["GradeGroups"]!.AsArray())!;
            Assert.Equal("1", (string?)grade["GradeLevel"]);
            // The typed targets arrive with their subject names, in the order the subjects are
            // listed.
            Assert.Equal([("Mathematics", 18), ("English", 15)], grade["SubjectRequirements"]!.AsArray()
                .Select(s => ((string)s!["SubjectName"]!, (int)s["TargetWeeklyPeriods"]!)));
        }
    }

    /// <summary>
    /// Deletes the group named "Term One" and checks that the group and its timetable are gone from
    /// the server.
    /// </summary>
    [Fact]
    public async Task AnAdministratorDeletesATimetableGroupWithTheTimetablesItOwns()
    {
        var school = await SchoolData.Post(session.Address);
        var group = await SchoolData.PostTimeTableGroup(session.Address, school, "Term One");
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("ttdel@example.com"), .. HostSession.ClaimCodes(school.AdminCode),
            "tap timetable_icon.png", "Delete TimeTables", "Term One", "yes", "Ok"]);

        // The action sheet lists the branch's one group name followed by Cancel.
        Assert.Contains("answer with: Term One | Cancel", output.Split("> Delete TimeTables")[1]);
        Assert.Contains("[alert] Success: Successfully deleted TimeTable", output);
        lock (session.State.Gate)
        {
            // The group and the timetable it owns are both removed by the one deletion.
            Assert.False(session.State.Collection("TimeTables/CreateAutomatedTimeTables").ContainsKey(group.GroupId));
            Assert.False(session.State.Collection("TimeTables").ContainsKey(group.TimeTableId));
        }
    }

    [Fact]
    public void PeriodsListedDayByDayAreLaidOutAsRowsOfOnePeriodNumberAcrossTheWeek()
    {
        // Fourteen periods ordered by day and then by number: (day 1, no. 1), (day 1, no. 2), (day
        // 2, no. 1) and so on up to day 7.
        var days = Enumerable.Range(1, 7).SelectMany(d => Enumerable.Range(1, 2).Select(n => new TimeTablePeriodDto { PeriodDayNumber = d, Number = n })).ToList();
        var laidOut = TalvoTec.Custom.Pages.Registration.StaffRegistrationHelper.RearrangePeriodListForLayout(days, 2);
        // The helper transposes this order: period number 1 for days 1 to 7 first, then number 2
        // for days 1 to 7. This matches the grid's row-per-number layout that Cells reads.
        Assert.Equal(Enumerable.Range(1, 7).Select(d => (1, d)).Concat(Enumerable.Range(1, 7).Select(d => (2, d))),
            laidOut.Select(p => (p.Number!.Value, p.PeriodDayNumber!.Value)));
    }
}
