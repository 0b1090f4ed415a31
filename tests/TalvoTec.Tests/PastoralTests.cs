/*
 * Runs teacher, parent and administrator scripts through the shared HostSession for behaviour
 * incidents, safeguarding notes, school pickup and timetable creation. Each test posts a fresh
 * school and its pupils through School(), claims a role on a new device, then reads both the
 * printed transcript and the collections the server stored. The pickup test runs two devices at
 * once, with fixed waits ordering the parent's call after the teacher's queue has joined.
 * PastoralRuleTests checks the filtering and grade-name rules those pages use, without the host.
 */
using ModelsSharedProject;
using ModelsSharedProject.DataModels;

namespace TalvoTec.Tests;

/// <summary>
/// Behaviour incidents, safeguarding notes, school pickup and timetables, run through the host
/// against the stand-in with a school's data posted first (SchoolData, SchoolData.PostPupils).
/// </summary>
public class PastoralTests : IClassFixture<HostSession>
{
    /// <summary>
    /// One fixture per test class; its stored collections outlive each test.
    /// </summary>
    private readonly HostSession session;
    public PastoralTests(HostSession session) => this.session = session;

    /// <summary>
    /// Posts a school, then pupils for that school's branch, and returns both.
    /// </summary>
    private async Task<(SchoolData.Posted School, SchoolData.Pupils Pupils)> School()
    {
        var school = await SchoolData.Post(session.Address);
        return (school, await SchoolData.PostPupils(session.Address, school.BranchId));
    }

    [Fact]
    public async Task ATeacherRecordsTwoBehaviourIncidentsAndFiltersOneStudentsIncidents()
    {
        var (school, _) = await School();
        // The first Add is cancelled; then two incidents are saved. Filtering to lia narrows the
        // list, and the second child's incident is edited to add a photo. The filter is cleared
        // and the Disruption incident is deleted, then a third incident is added and the final
        // screen shown.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("beh@example.com"), .. HostSession.ClaimCodes(school.TeacherCode),
            "tap behaviour_tracking_icon.png", "tap AddIncidentButton", "Cancel",
            "tap AddIncidentButton", "Grade 3 C", "1.) Sam Shah",
            "type \"e.g. Bullying, Disruption\" Disruption", "type \"Low / Medium / High\" Low", "type \"Staff Name or ID\" Tara Khan",
            "type \"e.g. Warning, Suspension\" Warning", "tap Save Incident", "Ok",
            "tap AddIncidentButton", "Grade 3 C", "2.) Lia Shah", "type \"e.g. Bullying, Disruption\" Late homework", "tap Save Incident", "Ok",
            "type \"Filter by student, type, date...\" lia",
            "tap Lia Shah > pen.png", "tap camera_icon.png", HostSession.TestFile("photo.png"), "tap Save Incident", "Ok",
            "type \"Filter by student, type, date...\" \"\"", "tap Disruption > trash_can_simple.png", "yes", "Ok",
            "tap AddIncidentButton", "Grade 3 C", "1.) Sam Shah", "type \"e.g. Bullying, Disruption\" Bullying", "tap Save Incident", "Ok", "show"]);
        // From the second incident's type onward, including its save alert.
        var afterSecond = output.Split("> type \"e.g. Bullying, Disruption\" Late homework")[1];
        Assert.Contains("[alert] Success: Incident added successfully.", afterSecond);
        // The list printed after that save's Ok: both students' incidents are present.
        var listed = afterSecond.Split("> Ok")[1].Split("> type")[0];
        Assert.Contains("Label \"Sam Shah\"", listed);
        Assert.Contains("Label \"Lia Shah\"", listed);
        Assert.Contains("Label \"Disruption\"", listed);
        var filtered = output.Split("> type \"Filter by student, type, date...\" lia")[1];
        Assert.Contains("Label \"Lia Shah\"", filtered);
        // Before the edit tap, the filter has hidden the first child.
        Assert.DoesNotContain("Label \"Sam Shah\"", filtered.Split("> tap Lia Shah")[0]);
        Assert.Contains("[alert] Success: Incident updated successfully.", filtered);
        lock (session.State.Gate)
        {
            // The photo taken while editing reaches the stored incident.
            var edited = session.State.Collection("BehaviourIncident").Values.Single(i => SchoolPortalServer.Json.String(i, "Type") == "Late homework");
            // The stored UploadIds must hold exactly one id, which is used as the key into the
            // uploads.
            var ids = SchoolPortalServer.Json.Property(edited, "UploadIds")!.AsArray();
            Assert.EndsWith("/photo_resized.png", session.State.Uploads[SchoolPortalServer.Json.Int(Assert.Single(ids))!.Value].Url);
            // An incident added after a deletion is added beside the others, replacing none.
            var types = session.State.Collection("BehaviourIncident").Values.Select(i => SchoolPortalServer.Json.String(i, "Type"));
            Assert.Equal(["Late homework", "Bullying"], types);
            // ... and in a group of its own, not the remaining incident's.
            var groups = session.State.Collection("BehaviourIncident").Values.Select(i => SchoolPortalServer.Json.String(i, "IncidentGroupId"));
            Assert.Equal(["GRP002", "GRP003"], groups);
        }
        // The final screen printed by show, after the deletion and the third incident.
        var afterDeletion = output.Split("> show")[1];
        Assert.Contains("Label \"Late homework\"", afterDeletion);
        Assert.Contains("Label \"Bullying\"", afterDeletion);
        Assert.DoesNotContain("Label \"Disruption\"", afterDeletion);
    }

    [Fact]
    public async Task ATeacherRecordsTwoSafeguardingNotesAndDeletesOneAfterConfirming()
    {
        var (school, _) = await School();
        // Two notes are saved; the first delete prompt is answered no and keeps the note, the
        // second answered yes.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("dsl@example.com"), .. HostSession.ClaimCodes(school.TeacherCode),
            "tap shield_icon.png", "tap AddIncidentButton", "Grade 3 C", "1.) Sam Shah",
            "type \"e.g. Neglect, Abuse\" Neglect", "type \"Details of the concern...\" Came without lunch", "tap Save Note", "OK",
            "tap AddIncidentButton", "Grade 3 C", "2.) Lia Shah", "type \"e.g. Neglect, Abuse\" Bruise", "tap Save Note", "OK",
            "tap Lia Shah > trash_can_simple.png", "no", "tap Lia Shah > trash_can_simple.png", "yes", "OK"]);
        Assert.Contains("[alert] Success: Note added successfully.", output);
        // Only what follows the confirmed delete.
        var deleted = output.Split("> yes")[1];
        Assert.Contains("[alert] Success: Note deleted.", deleted);
        var listed = deleted.Split("> OK")[1];
        Assert.Contains("Label \"Sam Shah\"", listed);
        Assert.DoesNotContain("Label \"Lia Shah\"", listed);
        lock (session.State.Gate)
        {
            var notes = session.State.Collection("SafeguardingNote").Values;
            Assert.Contains(notes, n => SchoolPortalServer.Json.String(n, "Notes") == "Came without lunch");
            // The deleted note is removed from storage, not only hidden from the list.
            Assert.DoesNotContain(notes, n => SchoolPortalServer.Json.String(n, "ConcernType") == "Bruise");
        }
    }

    [Fact]
    public async Task AParentAtTheBranchCallsAChildWhomTheTeacherSendsAndAParentFarAwaySeesNone()
    {
        var (school, pupils) = await School();
        string teacherDevice = HostSession.NewDevice(), parentDevice = HostSession.NewDevice();
        // Both devices are signed in with their roles in separate runs before the timed part
        // starts.
        await session.Run(teacherDevice, [.. HostSession.FirstUse("pick@example.com"), .. HostSession.ClaimCodes(school.TeacherCode)]);
        await session.Run(parentDevice, [.. HostSession.FirstUse("pam.pick@example.com"), .. HostSession.ClaimCodes(pupils.ParentCode)]);
        // Both devices at once: the teacher's queue listens for 20 s once the class is chosen; the parent
        // calls after 12 s (once the teacher's page has joined the class's group) and looks 18 s later.
        var teacher = session.Run(teacherDevice, "wait 1500", "tap school_bus.png", "pick mainGradePicker Grade 3", "tap Submit", "wait 20000",
            "show", "tap send_message.png", "wait 1000");
        // RunAt sets the device's latitude,longitude; this position passes the branch distance
        // check, while the one used later does not.
        var parent = await session.RunAt("33.6845,73.0480", parentDevice, ["wait 12000", "tap school_bus.png", "wait 2000", "tap phone_call.png", "wait 18000", "show"]);
        // The teacher's run was started before the parent's and awaited only now, so the two
        // scripts ran at the same time.
        var output = await teacher;
        var far = await session.RunAt("31.5204,74.3587", parentDevice, ["wait 1500", "tap school_bus.png", "wait 2000"]);

        Assert.Contains("== ParentSchoolPickupPage \"School Pickup\"", parent);
        // The pickup name label is prefixed with digits and an underscore.
        Assert.Matches("Label #NameLabel \"\\d+_Sam Shah\"", parent.Split("> tap school_bus.png")[1]);
        Assert.Contains("== TeacherSchoolPickupDialoguePage \"Choose Class\"", output);
        var queue = output.Split("> show")[1];
        Assert.Contains("Send Students\\n(Grade 3)", queue);
        Assert.Matches("Label #NameLabel \"\\d+_Sam Shah\"", queue);
        Assert.Contains("green_tick.png", output.Split("> tap send_message.png")[1]);
        // Once the teacher sends, the parent's status shows the configured confirmation text.
        Assert.Contains($"Label #StatusLabel \"{AppConfig.TeacherConfirmationForStudentPickup}\"", parent.Split("> show")[1]);
        Assert.Contains("[alert] Distance Alert: You are too far from the school branch", far);
    }

    [Fact]
    public async Task AnAdministratorCreatesATimetableForChosenGradesAfterChoosingNoneIsRefused()
    {
        var (school, _) = await School();
        // Next with no grade raises the alert; back on the second step returns to the grades, so
        // Grade 3 is switched on again. A count of 33 is entered, the first name prompt is
        // cancelled and the second is named Term One.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("tt@example.com"), .. HostSession.ClaimCodes(school.AdminCode),
            "tap timetable_icon.png", "Create New TimeTable", "tap next_arrow.png", "Ok",
            "tap \"Grade 3 > Switch\"", "tap next_arrow.png", "wait 1000", "back", "tap \"Grade 3 > Switch\"", "tap next_arrow.png", "wait 1000", "type \"Mathematics > Entry\" 33", "tap next_arrow.png", "Cancel", "tap next_arrow.png", "Term One", "Ok",
            "tap timetable_icon.png", "See Individual Class TimeTables", "Subjects Assigned", "OK"]);
        Assert.Contains("[alert] Grade Selection Needed: Please choose one or more grades before proceeding.", output);
        Assert.Contains("Label #TitleLabel \"Set the recess and period counts of each grade\"", output);
        // Back on the second step goes back to the grades, to be chosen again.
        Assert.Contains("Label #TitleLabel \"Choose Grades for TimeTable\"", output.Split("> back")[1].Split("> tap")[0]);
        // The cancelled name prompt creates nothing.
        Assert.DoesNotContain("[alert] Success", output.Split("> Cancel")[1].Split("> Term One")[0]);
        Assert.Contains("[alert] Success: TimeTables created successfully.", output.Split("> Term One")[1]);
        // Viewing asks the server which grades have a timetable; only the real server builds them.
        Assert.Contains("[alert] Missing TimeTable: No TimeTables available yet.", output.Split("> Subjects Assigned")[1]);
        lock (session.State.Gate)
        {
            // The create request records the timetable name and the school's branch.
            Assert.Contains(session.State.Collection("TimeTables/CreateAutomatedTimeTables").Values,
                t => SchoolPortalServer.Json.String(t, "TimeTableName") == "Term One" && SchoolPortalServer.Json.Int(SchoolPortalServer.Json.Property(t, "BranchId")) == school.BranchId);
        }
    }
}

/// <summary>The rules the pastoral and pickup pages rest on.</summary>
public class PastoralRuleTests
{
    [Fact]
    public void IncidentsFilterIgnoresCaseAcrossFieldsAndAnEmptyFilterShowsAll()
    {
        var vm = new TalvoTec.Custom.ViewModels.BehaviourTracking.BehaviourIncidentRegistrationViewModel(2);
        vm.AllIncidents.AddRange([
            new() { ModelId = 1, StudentName = "Sam Shah", Type = "Disruption", Date = new DateTime(2025, 3, 4) },
            new() { ModelId = 2, StudentName = "Lia Shah", Type = "Late homework", Date = new DateTime(2025, 5, 6) }]);
        // Matching ignores case: DISRUPT finds Disruption.
        vm.FilterIncidents("DISRUPT");
        Assert.Equal([1], vm.Incidents.Select(i => i.ModelId));
        // mar matches neither name nor type, only the first incident's date, so the date is
        // searched in a form that carries the month's name.
        vm.FilterIncidents("mar");
        Assert.Equal([1], vm.Incidents.Select(i => i.ModelId));
        // A filter of only spaces counts as empty: all incidents return and FilterText is stored
        // as "".
        vm.FilterIncidents(" ");
        Assert.Equal(2, vm.Incidents.Count);
        Assert.Equal("", vm.FilterText);
    }

    [Fact]
    public void NotesFilterMatchesTheStudentAndAnEmptyFilterShowsAll()
    {
        var vm = new TalvoTec.Custom.ViewModels.Safeguarding.SafeguardingNoteRegistrationViewModel(2);
        vm.AllNotes.AddRange([new() { ModelId = 1, StudentName = "Sam Shah" }, new() { ModelId = 2, StudentName = "Lia Shah" }]);
        // Matching ignores case on the student's name.
        vm.FilterNotes("lia");
        Assert.Equal([2], vm.Notes.Select(n => n.ModelId));
        vm.FilterNotes("");
        Assert.Equal(2, vm.Notes.Count);
    }

    /// <summary>
    /// Spaces and dashes are removed, case kept, whatever their spacing.
    /// </summary>
    [Theory]
    [InlineData("Grade 3 - C", "Grade3C")]
    [InlineData("Grade 10-A", "Grade10A")]
    public void APickupClassGroupIsTheGradesFullNameWithoutSpacesAndDashes(string fullName, string group) =>
        Assert.Equal(group, TalvoTec.Custom.Helpers.StudentHelper.MinifyGradeName(fullName));
}
