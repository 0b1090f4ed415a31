/*
 * Tests that script an administrator's device through the host and check the screen transcript it
 * returns, along with the records the server stores. Each test posts fresh people data, starts a
 * new device, runs first use, claims the school's admin code and then runs its own commands. The
 * transcript echoes each command as "> command", so assertions Split on those markers to look only
 * at the screens before or after a given step. Stored records and the outbox are read only inside
 * a lock on session.State.Gate.
 */
using System.Text.Json.Nodes;
using Json = SchoolPortalServer.Json;

namespace TalvoTec.Tests;

/// <summary>
/// The people jobs (students, teachers and staff) run through the host against the stand-in, and
/// the common record screens (list, open, edit, save, discard, delete, back) as the students list
/// of an administrator shows them.
/// </summary>
public class PeopleTests : IClassFixture<HostSession>
{
    /// <summary>
    /// The fixture and its server state are shared by every test in this class. Each test therefore
    /// filters by a last name no other test uses (Noor, Baig) instead of counting all records.
    /// </summary>
    private readonly HostSession session;
    public PeopleTests(HostSession session) => this.session = session;

    /// <summary>Student Info on the administrator's home page, normal mode, Grade 1 A.</summary>
    private static readonly string[] StudentsOfGrade1 = ["tap student_hat.png", "Normal Mode", "Grade 1 A", "wait 500"];

    /// <summary>
    /// These are the four fields the students form needs before a save is accepted. OK and then Ok
    /// answer, in that order, the two alerts that follow a successful save.
    /// </summary>
    private static string[] AddStudent(string first, string last, string father, string phone) =>
        ["tap add_icon.png", "wait 800", $"type \"First Name\" {first}", $"type \"Last Name\" {last}", $"type \"Father Name\" {father}",
         $"type \"Mobile Number\" {phone}", "tap SaveUpdateButton", "OK", "Ok", "wait 800"];

    /// <summary>
    /// Every call posts new people data, so each run gets its own school and admin code. The given
    /// commands run only after first use and the code claim have finished.
    /// </summary>
    private async Task<string> RunAsAdministrator(string email, params string[] commands)
    {
        var people = await SchoolData.PostForPeople(session.Address);
        return await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse(email), .. HostSession.ClaimCodes(people.School.AdminCode), .. commands]);
    }

    /// <summary>The stored students whose last name is given: first name and grade id.</summary>
    private (string First, int? GradeId)[] StoredStudents(string lastName)
    {
        // The lock keeps this read from overlapping the server's own updates to the collection.
        lock (session.State.Gate)
        {
            // Results come back in the collection's Values order. The assertion at 57 expects that
            // order to be Sara then Ali, the order in which they were saved.
            return session.State.Collection("Students").Values
                .Select(s => (Detail: (JsonObject)Json.Property(s, "PersonalDetail")!, Grade: Json.Int(Json.Property(s, "GradeId"))))
                .Where(s => Json.String(s.Detail, "LastName") == lastName)
                .Select(s => (Json.String(s.Detail, "FirstName")!, s.Grade)).ToArray();
        }
    }

    [Fact]
    public async Task AnAdministratorRegistersTwoStudentsInAGradeAfterAnEmptyFatherNameIsRefusedAndAFatherFindsHisChildByTheTextedCode()
    {
        // Sara's first save leaves out Father Name and is refused. Only after Father Name is typed
        // does the second save go through, so the input-required alert must come before the
        // message-sent alert.
        var output = await RunAsAdministrator("reg@example.com", [.. StudentsOfGrade1,
            "tap add_icon.png", "wait 800", "type \"First Name\" Sara", "type \"Last Name\" Noor", "type \"Mobile Number\" 03001112222",
            "tap SaveUpdateButton", "OK", "type \"Father Name\" Omar Noor", "tap SaveUpdateButton", "OK", "Ok", "wait 800",
            .. AddStudent("Ali", "Noor", "Imran Noor", "03003334444")]);

        Assert.Contains("== StudentRegistrationPage \"Grade 1 A\"", output);
        Assert.Contains("[alert] Input Required: Please fill in the required fields before saving.", output);
        Assert.Contains("[alert] Message Sent: SMS message sent to the Parent with their Registration Code.", output);
        // The text after the last "> Ok" is the list shown once Ali's save has finished, so it has
        // to show both students.
        var list = output.Split("> Ok")[^1];
        Assert.Contains("items(2)", list);
        Assert.Contains("\"Sara Noor\"", list);
        Assert.Contains("\"Ali Noor\"", list);
        Assert.Equal(["Sara", "Ali"], StoredStudents("Noor").Select(s => s.First));

        string code;
        // The registration code is taken as the last space-separated word of the newest outbox
        // message about Ali.
        lock (session.State.Gate) code = session.State.Outbox.Select(m => Json.String(m, "Message")!).Last(m => m.Contains("student Number for Ali")).Split(' ')[^1];
        // The father uses a second, new device, so nothing from the administrator's session
        // carries over. He sees only the child whose code he claimed.
        var father = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("imran@example.com"), .. HostSession.ClaimCodes(code), "tap student_hat.png", "wait 800"]);
        var children = father.Split("> tap student_hat.png")[1];
        Assert.Contains("== StudentRegistrationPage \"Children Information\"", children);
        Assert.Contains("\"Ali Noor\"", children);
        Assert.DoesNotContain("Sara Noor", children);
    }

    [Fact]
    public async Task AnAdministratorOpensAStudentDiscardsOneEditSavesAnotherAndDeletesIt()
    {
        // The first edit is discarded by tapping EditDiscardButton a second time. The list is then
        // reopened, the first name is changed to Sarah and saved, and the renamed student is
        // deleted with the reason "Student Left School".
        var output = await RunAsAdministrator("edit@example.com", [.. StudentsOfGrade1, .. AddStudent("Sara", "Baig", "Omar Baig", "03001112222"),
            "tap Sara Baig", "wait 800", "tap EditDiscardButton", "type \"First Name\" Zed", "tap EditDiscardButton", "tap BackImage", "wait 500",
            "tap Sara Baig", "wait 800", "tap EditDiscardButton", "type \"First Name\" Sarah", "tap SaveUpdateButton", "OK", "wait 1000",
            "tap Sarah Baig", "wait 800", "tap DeleteButton", "Student Left School", "Yes", "OK", "wait 1000"]);

        var opened = output.Split("> tap Sara Baig")[1];
        Assert.Contains("== StudentModelViewPage \"Student Details\" (modal)", opened);
        Assert.Contains("Entry \"Omar Baig\" (read-only)", opened);
        // The text between the last EditDiscardButton tap and BackImage is the screen after the
        // discard, where the first name is back to "Sara".
        var discarded = output.Split("> tap BackImage")[0].Split("> tap EditDiscardButton")[^1];
        Assert.Contains("Entry \"Sara\" (read-only)", discarded);
        Assert.Contains("== StudentRegistrationPage \"Grade 1 A\"", output.Split("> tap BackImage")[1]);
        // The text between the last save and the tap on the new name is the refreshed list, which
        // must already show "Sarah Baig".
        Assert.Contains("\"Sarah Baig\"", output.Split("> tap Sarah Baig")[0].Split("> tap SaveUpdateButton")[^1]);
        Assert.Contains("[alert] Success: Data updated successfully.", output);
        // The text after "> Yes", where the delete is confirmed, must show the delete alert. The
        // OK that answers it must return to the grade list.
        var deleted = output.Split("> Yes")[1];
        Assert.Contains("[alert] Success: Data deleted successfully.", deleted);
        Assert.Contains("== StudentRegistrationPage \"Grade 1 A\"", deleted.Split("> OK")[1]);
        Assert.Empty(StoredStudents("Baig"));
    }

    [Fact]
    public async Task AnAdministratorRegistersATeacherWhoClaimsTheTextedCodeAndTheStaffListFindsThem()
    {
        // The first save is refused because a required field is left empty. "tap [3] > [ ]" then
        // fills that gap, and the second save sends the code by SMS. The search at the end narrows
        // the staff list.
        var output = await RunAsAdministrator("staff@example.com", ["tap teacher_board_icon.png", "wait 800",
            "tap add_person.png", "wait 800", "type \"First Name\" Yara", "type \"Last Name\" Butt", "type \"Contact Number\" 03005556666",
            "tap SaveUpdateButton", "OK", "tap [3] > [ ]", "tap SaveUpdateButton", "OK", "Ok", "wait 800", "type mainSearchEntry yara"]);

        Assert.Contains("== StaffRegistrationAndInfoPage \"Staff Information\"", output);
        Assert.Contains("[alert] Input Required: Please fill in the required fields before saving.", output.Split("> tap [3] > [ ]")[0]);
        Assert.Contains("[alert] Message(s) Sent: SMS message(s) sent to the Staff Member with their Registration Code(s).", output);
        // list[0] is everything before the search and list[1] everything after it. The search for
        // "yara" has to cut the list from two names down to one.
        var list = output.Split("> type mainSearchEntry yara");
        Assert.Contains("CustomLabel \"Yara Butt\"", list[0].Split("> Ok")[^1]);
        Assert.Contains("CustomLabel \"Tara Khan\"", list[0].Split("> Ok")[^1]);
        Assert.Contains("items(1)", list[1]);
        Assert.DoesNotContain("Tara Khan", list[1]);

        string code;
        lock (session.State.Gate)
        {
            // The teacher's code is the last word of the newest outbox message that mentions
            // "Teacher Number".
            var text = session.State.Outbox.Select(m => Json.String(m, "Message")).Last(m => m!.Contains("Teacher Number"))!;
            code = text.Split(' ')[^1];
        }
        var teacher = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("yara@example.com"), .. HostSession.ClaimCodes(code)]);
        Assert.Contains("== TeacherHomePage", teacher.Split("> tap NextButton")[^1]);
    }
}
