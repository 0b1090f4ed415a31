/*
 * Runs an administrator's staff tasks through the host after SchoolData.PostForStaff seeds a
 * school, then checks the screens, alerts, clipboard text and stored collections. Administrator
 * runs register on a new device and claim the school's admin code before their own commands.
 * StoredStaff reads role records from every top-level collection under the Gate lock, so a test
 * can confirm that deletions reached storage. The rule tests build StaffDTO, StaffGradeDTO and
 * GradeMap values by hand. They check how ticked and stored items split into added, removed and
 * updated lists, and how grade mappings validate and round-trip.
 */
using System.Collections.ObjectModel;
using System.Text.Json.Nodes;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using TalvoTec.Custom.ViewModels.StaffViewModels;
using Json = SchoolPortalServer.Json;

namespace TalvoTec.Tests;

/// <summary>
/// The staff jobs of an administrator through the host against the stand-in: a staff member's
/// record (edit, add a role, delete), a teacher's grades by the role column and the subjects and
/// roles taught in a grade (which the data sanity checks report), the percentage-to-grade mapping;
/// and the roles page where a user enters the codes the school gave. Then the rules these pages rest on.
/// </summary>
public class StaffTests : IClassFixture<HostSession>
{
    private readonly HostSession session;
    public StaffTests(HostSession session) => this.session = session;

    /// <summary>
    /// Adds a staff member from the staff list: it fills in the names and phone, ticks the box at
    /// [3], saves, and answers two alerts.
    /// </summary>
    private static readonly string[] AddYara =
        ["tap teacher_board_icon.png", "wait 800", "tap add_person.png", "wait 800", "type \"First Name\" Yara", "type \"Last Name\" Butt",
         "type \"Contact Number\" 03005556666", "tap [3] > [ ]", "tap SaveUpdateButton", "OK", "Ok", "wait 800"];

    private async Task<string> RunAsAdministrator(string email, params string[] commands)
    {
        // Each call posts fresh staff data, so every test works on its own school even though the
        // session is shared.
        var staff = await SchoolData.PostForStaff(session.Address);
        // Order matters: FirstUse registers the account, ClaimCodes links the admin code, and only
        // then do the given commands run.
        return await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse(email), .. HostSession.ClaimCodes(staff.School.AdminCode), .. commands]);
    }

    /// <summary>The stored role records whose last name is given: role collection and first name.</summary>
    private (string Collection, string? First)[] StoredStaff(string lastName)
    {
        lock (session.State.Gate)
        {
            // Keys containing '/' are skipped. Only records with an AuthCode count as role
            // records, so other records sharing the last name are ignored.
            return session.State.Collections.Where(c => !c.Key.Contains('/'))
                .SelectMany(c => c.Value.Values.Where(r => Json.String(r, "LastName") == lastName && Json.String(r, "AuthCode") != null)
                    .Select(r => (c.Key, Json.String(r, "FirstName")))).ToArray();
        }
    }

    [Fact]
    public async Task AnAdministratorRenamesAStaffMemberAfterAnEmptyNameIsRefusedGivesASecondRoleAndDeletesThem()
    {
        // After the member is added, the record is opened and saved with an empty first name to
        // get the refusal. The name is then changed and a second role ticked at [2] before saving.
        // Finally the renamed member is deleted.
        var output = await RunAsAdministrator("staffedit@example.com", [.. AddYara,
            "tap Yara Butt", "wait 800", "tap EditDiscardButton", "type \"First Name\" ", "tap SaveUpdateButton", "OK",
            "type \"First Name\" Yasmin", "tap [2] > [ ]", "tap SaveUpdateButton", "OK", "wait 1000", "show",
            "tap Yasmin Butt", "wait 800", "tap DeleteButton", "Yes", "OK", "wait 1000"]);

        Assert.Contains("== StaffMemberModelViewPage \"Staff Details\" (modal)", output.Split("> tap Yara Butt")[1]);
        // There are three save taps (add, empty name, rename), so [^2] is the output after the
        // second one, the empty-name save.
        Assert.Contains("[alert] Input Required: Please fill in the required fields before saving.", output.Split("> tap SaveUpdateButton")[^2]);
        var list = output.Split("> show")[1].Split("> tap Yasmin Butt")[0];
        Assert.Contains("== StaffRegistrationAndInfoPage \"Staff Information\"", list);
        // After the rename the list has five items, and the member appears once per role, twice
        // under the new name and never under the old one.
        Assert.Contains("items(5)", list);
        Assert.DoesNotContain("Pam Shah", list);
        // Splitting on a label and subtracting one counts its occurrences: two roles give two
        // labels.
        Assert.Equal(2, list.Split("CustomLabel \"Yasmin Butt\"").Length - 1);
        Assert.DoesNotContain("Yara Butt", list);

        var deleted = output.Split("> tap DeleteButton")[1];
        Assert.Contains("[alert] Delete Confirmation: Please confirm that you want to delete the record?", deleted);
        Assert.Contains("[alert] Success: Data updated successfully.", deleted);
        var after = deleted.Split("> OK")[1];
        // Deleting removes both of the member's rows, so five items drop to three, and StoredStaff
        // then finds no role record left.
        Assert.Contains("items(3)", after);
        Assert.DoesNotContain("Yasmin Butt", after);
        Assert.Empty(StoredStaff("Butt"));
    }

    [Fact]
    public async Task AnAdministratorChecksTheBranchsSanityThenGivesATeacherAGradeThenTheSubjectAndRoleTheyHaveInItWhichTheTeacherSees()
    {
        var staff = await SchoolData.PostForStaff(session.Address);
        // The sanity check runs twice, from the student screen and the teacher screen, copying
        // each report. The teacher is then given Grade 2 and, within it, Mathematics and the class
        // teacher role.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("staffgrades@example.com"), .. HostSession.ClaimCodes(staff.School.AdminCode),
            "tap student_hat.png", "Data Sanity Check", "Copy", "Ok", "tap teacher_board_icon.png", "wait 800", "tap Check Sanity", "Copy", "Ok",
            "tap Tara Khan > Teacher", "wait 800", "tap EditDiscardButton", "tap Grade 2 > Switch", "tap SaveUpdateButton", "OK", "wait 1000",
            "tap Tara Khan > Teacher", "wait 800", "tap Grade 2", "wait 800",
            "tap Mathematics > CustomCheckBox", "tap Class Teacher > CustomCheckBox", "tap SaveButton", "OK", "wait 500",
            "tap Grade 2", "wait 800"]);
        // A second device claims the teacher code to see the same assignment from the teacher's
        // side.
        var teacher = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("tara.grades@example.com"), .. HostSession.ClaimCodes(staff.School.TeacherCode),
            "tap blackboard.png", "wait 1000", "tap Grade 2", "wait 800"]);

        // Part [1] follows the first Copy, the students' report; part [2] follows the second, the
        // teachers' report.
        var students = output.Split("> Copy")[1];
        // Report rows are '*'-separated fields that include the branch id returned by
        // PostForStaff.
        Assert.Contains($"[clipboard] Grade 1*A*Mathematics*Tara Khan*Female*Grade 1 A*Main Campus*{staff.School.BranchId}**2\n", students);
        Assert.Contains($"Grade 1*A*Mathematics*Omar Zaidi*Male*Grade 1 A*Main Campus*{staff.School.BranchId}**2\n", students);
        Assert.Contains($"Grade 1*A*English*Omar Zaidi*Female*Grade 1 A*Main Campus*{staff.School.BranchId}**1\n", students);
        var teachers = output.Split("> Copy")[2];
        // Grade 1 C has no Mathematics teacher, so it is listed as a missing subject and shows
        // zero in the per-grade section.
        Assert.Contains("[clipboard] ******************MissingSubjects For Grades*******************\nGradeName\tMissingSubject\nGrade 1 C\tMathematics\n", teachers);
        Assert.Contains("******* Grade 1 A *******\nMathematics\t2\nTara\tKhan\tOmar\tZaidi\n", teachers);
        Assert.Contains("******* Grade 1 C *******\nMathematics\t0\n", teachers);
        var first = output.Split("> tap Tara Khan > Teacher")[1];
        Assert.Contains("== StaffGradesModelViewPage \"Grades' Details\" (modal)", first);
        // Before the edit tap the teacher has no grades, so the empty message shows.
        Assert.Contains("items(0) empty: \"No grades found...\"", first.Split("> tap EditDiscardButton")[0]);
        Assert.Contains("[alert] Success: Data updated successfully.", first);
        // The second opening of the teacher row, up to the Grade 2 tap, lists only the saved
        // grade.
        var reopened = output.Split("> tap Tara Khan > Teacher")[2].Split("> tap Grade 2")[0];
        Assert.Contains("items(1)", reopened);
        Assert.Contains("Label \"Grade 2\"", reopened);
        Assert.DoesNotContain("Grade 1", reopened);
        Assert.Contains("== TeacherGradeInfoPage", output.Split("> tap Grade 2")[2]);
        Assert.Contains("[alert] Success: Grade information updated successfully.", output);
        // The last Grade 2 tap reopens the grade info page after saving. The two ticked boxes stay
        // ticked and the unticked role stays unticked.
        var info = output.Split("> tap Grade 2")[^1];
        Assert.Contains("Select subjects Taught\\nat this Class by Tara Khan", info);
        Assert.Matches(@"CustomCheckBox \[x\]\s+Label ""Mathematics""", info);
        Assert.Matches(@"CustomCheckBox \[x\]\s+Label ""Class Teacher""", info);
        Assert.Matches(@"CustomCheckBox \[ \]\s+Label ""Subject Teacher""", info);
        // The teacher's own "My Classes and Subjects" tile shows the same grade, subject and role.
        var mine = teacher.Split("> tap blackboard.png")[1];
        Assert.Contains("Label #StaffNameLabel \"Your Class/Subject Info\"", mine);
        Assert.Matches(@"items\(1\)\s+\[0\]\s+CustomItemBorder \[tap\]\s+Button\s+Label ""Grade 2""", mine);
        Assert.Contains("at this Class by you", mine);
        Assert.Matches(@"CustomCheckBox \[x\]\s+Label ""Class Teacher""", mine.Split("> tap Grade 2")[1]);
    }

    [Fact]
    public async Task AnAdministratorMapsPercentagesToGradesAfterAnOutOfRangeAndAMisorderedPercentage()
    {
        // The second row first gets 150, which is refused at once. The first confirm then fails on
        // ordering, and after the row is changed to 60 the second confirm succeeds.
        var output = await RunAsAdministrator("grademap@example.com", ["tap percentage_grade_mapping_icon.png", "Grade 1 A", "wait 800",
            "tap add_icon.png", "type \"[0] > Grade\" A", "type \"[0] > %\" 80", "tap add_icon.png", "type \"[1] > Grade\" B", "type \"[1] > %\" 150", "Ok",
            "tap ConfirmButton", "Ok", "type \"[1] > %\" 60", "tap ConfirmButton", "Ok", "wait 800",
            "tap percentage_grade_mapping_icon.png", "Grade 1 A", "wait 800"]);

        Assert.Contains("[action sheet] Choose Grade", output);
        Assert.Contains("== GradeMappingPage \"Grade Mappings\"", output);
        Assert.Contains("[alert] Percentage Error: Please ensure that percentages are between 0-100.", output);
        // After the range alert the field shows 100 instead of 150. With the second grade above
        // the first, the ordering check fails on the first confirm.
        Assert.Contains("Entry \"100\" placeholder=\"%\"", output.Split("> tap ConfirmButton")[0].Split("> Ok")[^1]);
        Assert.Contains("[alert] Percentage Ordering: Please ensure that percentages are ordered according to their grade levels.", output.Split("> tap ConfirmButton")[1]);
        Assert.Contains("[alert] Success: Grade Mappings have been updated successfully.", output.Split("> tap ConfirmButton")[2]);
        var reopened = output.Split("> tap percentage_grade_mapping_icon.png")[^1];
        Assert.Contains("items(2)", reopened);
        Assert.Matches(@"Entry ""A"" placeholder=""Grade""\s+Entry ""80"" placeholder=""%""", reopened);
        Assert.Matches(@"Entry ""B"" placeholder=""Grade""\s+Entry ""60"" placeholder=""%""", reopened);
    }

    [Fact]
    public async Task TheRolesPageWantsACodeBeforeGoingOnSaysWhenOneIsLinkedTwiceAndShowsAHiddenCode()
    {
        var school = await SchoolData.Post(session.Address);
        // The first Next tap comes before any code and is refused. The teacher code is then added
        // twice to get the already-linked alert, and the admin code once.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("codes@example.com"), "tap Accounts", "tap Roles", "wait 500",
            "tap NextButton", "OK", "tap add_icon.png", school.TeacherCode, "Ok", "wait 300", "tap add_icon.png", school.TeacherCode, "Ok",
            "tap add_icon.png", school.AdminCode, "Ok", "wait 300", "tap Teacher > eye_icon.png"]);

        Assert.Contains("[alert] Enter a Code: At least one code has to be entered before proceeding.", output);
        Assert.Contains("[alert] No Change: Code is already linked.", output);
        var roles = output.Split("> tap Teacher > eye_icon.png");
        // The output after the last Ok before the eye tap shows two roles with the teacher code
        // hidden; the eye tap then reveals it.
        Assert.Contains("items(2)", roles[0].Split("> Ok")[^1]);
        Assert.Contains("Label \"SchoolAdmin\"", roles[0].Split("> Ok")[^1]);
        Assert.DoesNotContain(school.TeacherCode, roles[0].Split("> Ok")[^1]);
        Assert.Contains($"Entry \"{school.TeacherCode}\"", roles[1]);
    }

    // ---------------------------------------------------------------- rules

    private static StaffDTO Role(string role, int? modelId, bool selected, string? tempUserId = null) =>
        new() { Role = role, ModelId = modelId, TempUserId = tempUserId, FirstName = "Yara", LastName = "Butt", ContactNumber = "03005556666", IsSelected = selected };

    [Fact]
    public void AnExistingStaffMembersTickedStoredRolesAreUpdatedUntickedOnesRemovedAndNewlyTickedOnesAdded()
    {
        // A role with a ModelId is stored. "kept" is stored and ticked, "dropped" stored and
        // unticked, "added" new and ticked, and "untouched" new and unticked, so it lands in no
        // list.
        var kept = Role("Teacher", 7, true, "T1");
        var dropped = Role("Accountant", 8, false, "T1");
        var added = Role("SchoolAdmin", null, true);
        var untouched = Role("Auditor", null, false);
        var vm = new StaffItemDetailViewModel { TappedStaffMember = kept, StaffList = [untouched, dropped, added, kept] };

        Assert.Equal([added], vm.GetAddedRolesList());
        Assert.Equal([dropped], vm.GetRemovedRolesList());
        Assert.Equal([kept], vm.GetUpdatedRolesList());

        // Unticking everything makes both stored roles removed, in StaffList order, and leaves
        // nothing to add.
        vm.RemoveAllStaffRoles();
        Assert.Equal([dropped, kept], vm.GetRemovedRolesList());
        Assert.Empty(vm.GetAddedRolesList());
    }

    [Fact]
    public void ANewStaffMembersTickedRolesAreAllAddedAndTakeTheirNameAndTemporaryId()
    {
        // For a new member every ticked role is added, and nothing counts as removed or updated
        // because nothing is stored.
        var teacher = Role("Teacher", null, true);
        var admin = Role("SchoolAdmin", null, false);
        var vm = new StaffItemDetailViewModel
        {
            IsNewStaffMember = true, TappedStaffMember = new StaffDTO { FirstName = "Sami", LastName = "Raza", ContactNumber = "03001112222", TempUserId = "NEW1" },
            StaffList = [teacher, admin],
        };

        Assert.Equal([teacher], vm.GetAddedRolesList());
        Assert.Empty(vm.GetRemovedRolesList());
        Assert.Empty(vm.GetUpdatedRolesList());
        // AlignStaffList copies the tapped member's names and temporary id onto every role, and
        // the two roles end up with different AuthCodes.
        vm.AlignStaffList();
        Assert.All(vm.StaffList, s => Assert.Equal(("Sami", "Raza", "NEW1"), (s.FirstName, s.LastName, s.TempUserId)));
        Assert.NotEqual(teacher.AuthCode, admin.AuthCode);
    }

    /// <summary>
    /// A missing first name, a missing phone and a non-numeric phone each make the model invalid.
    /// </summary>
    [Theory]
    [InlineData("", "Butt", "03005556666", false)]
    [InlineData("Yara", "Butt", "", false)]
    [InlineData("Yara", "Butt", "abc", false)]
    [InlineData("Yara", "Butt", "03005556666", true)]
    public void AStaffRoleNeedsANameAndAPhoneNumber(string first, string last, string phone, bool valid) =>
        Assert.Equal(valid, new StaffDTO { FirstName = first, LastName = last, ContactNumber = phone }.IsModelValid());

    [Fact]
    public void ATeachersGradesAreAddedRemovedOrKeptByWhatTheServerHadAndWhatIsTickedNow()
    {
        // IsActive marks a grade the server had for the teacher; IsSelected is what is ticked now.
        StaffGradeDTO Grade(int id, bool active, bool selected) => new() { ModelId = id, Name = $"Grade {id}", IsActive = active, IsSelected = selected };
        var kept = Grade(1, true, true);
        var dropped = Grade(2, true, false);
        var added = Grade(3, false, true);
        // Grade 4 is neither stored nor ticked, so it appears in no list.
        var vm = new StaffGradesDetailsViewModel(5, "Teacher", "Tara Khan", [kept, dropped, added, Grade(4, false, false)]);

        Assert.Equal([added], vm.GetAddedRolesList());
        Assert.Equal([dropped], vm.GetRemovedRolesList());
        Assert.Equal([kept], vm.GetUpdatedRolesList());
        // Showing selected grades narrows AllBranchGrades to the ticked grades 1 and 3, and
        // ShowAllGrades restores all four.
        vm.ShowSelectedGradesOnly();
        Assert.Equal([1, 3], vm.AllBranchGrades.Select(g => g.ModelId));
        vm.ShowAllGrades();
        Assert.Equal(4, vm.AllBranchGrades.Count);
    }

    [Fact]
    public void GradeMappingsMustFallInPercentageFromTheBestGradeDownAndUseEachLabelOnce()
    {
        ObservableCollection<GradeMap> Maps(params (string Grade, double? Percentage)[] maps) =>
            new(maps.Select(m => new GradeMap { Grade = m.Grade, Percentage = m.Percentage }));

        // Percentages must strictly fall down the list, and a trailing null is allowed. A rise (80
        // then 100) or a tie (70 and 70) fails.
        Assert.True(GradeMap.CheckPercentageLevel(Maps(("A", 80), ("B", 60), ("C", null))));
        Assert.False(GradeMap.CheckPercentageLevel(Maps(("A", 80), ("B", 100))));
        Assert.False(GradeMap.CheckPercentageLevel(Maps(("A", 70), ("B", 70))));
        Assert.True(GradeMap.CheckGradeUniqueness(Maps(("A", 80), ("B", 60))));
        Assert.False(GradeMap.CheckGradeUniqueness(Maps(("A", 80), ("A", 60))));
        // A grade saved without a percentage is read back without one.
        var stored = GradeMap.GetGradeMaps(GradeMap.SetGradeMapping([.. Maps(("A", 80), ("C", null))]));
        Assert.Equal([("A", (double?)80), ("C", null)], stored.Select(m => (m.Grade, m.Percentage)));
    }
}
