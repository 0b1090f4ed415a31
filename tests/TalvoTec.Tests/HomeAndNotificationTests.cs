/*
 * Runs role and notification journeys on the shared HostSession, with each test posting its own
 * school. One device claims parent, accountant and auditor codes and switches between those roles.
 * The output between echoed commands shows each home page and the auditor's drill-downs. The
 * notification tests pair two devices: a teacher's device sends, and a parent's device, reused
 * across runs, reads. The last test feeds the parent's run a lazy step sequence, so the teacher
 * sends while the parent's app is still open.
 */
namespace TalvoTec.Tests;

/// <summary>
/// Each role's home page in the shell's Home tab, the auditor's branch dashboard, and notifications
/// sent by a teacher and read by a parent, run through the host against the stand-in.
/// </summary>
public class HomeAndNotificationTests : IClassFixture<HostSession>
{
    private readonly HostSession session;
    public HomeAndNotificationTests(HostSession session) => this.session = session;

    [Fact]
    public async Task EachRoleHasItsHomePageAndTheAuditorInspectsTheBranchDashboard()
    {
        var school = await SchoolData.Post(session.Address);
        var codes = await SchoolData.PostHomeRoles(session.Address, school);
        // Tiles [0], [1] and [2] are the auditor dashboard's entries, each answered with an
        // action-sheet option. The second tap on [2] picks Teachers, and the first Score on that
        // list opens a person's details.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("roles@example.com"),
            .. HostSession.ClaimCodes(codes.ParentCode, codes.AccountantCode, codes.AuditorCode),
            "tap Switch Roles", "Accountant", "wait 500", "tap Switch Roles", "Auditor", "wait 1000",
            "tap [0]", "See Detailed metrics", "wait 300", "back",
            "tap [1]", "Compare with other Campuses", "Fee Collection", "wait 300", "back",
            "tap [2]", "Inspect teachers, students etc", "Cancel", "wait 300",
            "tap [2]", "Inspect teachers, students etc", "Teachers", "wait 300", "tap [0] > Score", "wait 300", "back", "back",
            "tap settings_icon.png", "pick Threshold1Slider 40", "tap Reset"]);

        // The parent page is the output after the last NextButton tap of the first-use and code
        // steps ([^1]), up to the first role switch.
        var parent = output.Split("> tap NextButton")[^1].Split("> tap Switch Roles")[0];
        Assert.Contains("== ParentHomePage", parent);
        Assert.Contains("\"Student\\nInfo\"", parent);
        Assert.DoesNotContain("\"Fee\\nPayment\"", parent); // hidden in the page's own layout
        var accountant = output.Split("> Accountant")[1];
        Assert.Contains("== AccountantHomePage", accountant);
        Assert.Contains("\"Generate\\nNew Vouchers\"", accountant);
        var auditor = output.Split("> Auditor")[1];
        Assert.Contains("== BranchSummaryHomePage \"Branch Dashboard\"", auditor);
        Assert.Contains("\"Overall Health of\\nCampuses\"", auditor);
        Assert.Contains("[action sheet] Choose Options for ISB-Campus", auditor);
        // Both the detailed metrics and the fee comparison push a second dashboard page, which
        // each following back removes.
        Assert.Contains("== BranchSummaryHomePage \"ISB-Campus Dashboard\" (stack 2)", auditor);
        Assert.Contains("== BranchSummaryHomePage \"Fee Collection Dashboard\" (stack 2)", auditor);
        Assert.Contains("answer with: Heads | Teachers | Students | Domestic Staff | Campus Details | Admins | Coordinators | Principals | Cancel", auditor);
        // Cancelling the type choice leaves the dashboard as it was.
        var cancelled = auditor.Split("> Cancel")[1].Split("> tap [2]")[0];
        Assert.DoesNotContain("error:", cancelled);
        Assert.Contains("== PersonnelPage \"Stakeholder Details RWP-Campus\"", auditor);
        Assert.Contains("\"Teachers at RWP-Campus\"", auditor);
        var person = auditor.Split("> tap [0] > Score")[1];
        Assert.Contains("== PersonnelDetailsPage \"Person Details\"", person);
        Assert.Contains("Label \"Average Class Rating\"", person);
        // Moving Threshold1Slider to 40 shows in its label, and Reset brings the label back to 25.
        Assert.Contains("\"Critical Limit: 40\"", output.Split("> pick Threshold1Slider 40")[1].Split("> tap Reset")[0]);
        Assert.Contains("\"Critical Limit: 25\"", output.Split("> tap Reset")[1]);
    }

    [Fact]
    public async Task ATeachersNotificationToParentsIsListedForTheParentAndMarkedSeenWhenRead()
    {
        var school = await SchoolData.Post(session.Address);
        var codes = await SchoolData.PostHomeRoles(session.Address, school);
        string parentDevice = HostSession.NewDevice();
        // The later run on this same device skips FirstUse and ClaimCodes, so it relies on what
        // this run set up.
        await session.Run(parentDevice, [.. HostSession.FirstUse("pam@example.com"), .. HostSession.ClaimCodes(codes.ParentCode)]);

        // The first send, with only Selected Grades picked, fails for both audience and grades.
        // After Parents is chosen it fails for grades alone. After Grade 1, a title and details
        // are added, it succeeds.
        var sent = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("tara@example.com"), .. HostSession.ClaimCodes(school.TeacherCode),
            "tap speaker_icon.png", "wait 500", "pick AppNotificationTypePicker Selected Grades",
            "tap NotificationSendButton", "Ok",
            "tap choose_target_audience_icon.png", "tap Parents > CheckBox", "tap Confirm",
            "tap NotificationSendButton", "Ok",
            "tap choose_grade_icon.png", "wait 500", "tap Grade 1 > Switch", "tap ConfirmButton",
            "type titleEntry Sports Day", "type detailsEditor Sports day is on Friday at 9am.",
            "tap NotificationSendButton", "Ok", "wait 300"]);
        Assert.Contains("== NotificationSendPage \"Send Notification\"", sent);
        Assert.Contains("[alert] Incomplete Form: Please choose target audience and grades before sending notification.", sent);
        Assert.Contains("== AudienceSelectionPage", sent);
        Assert.Contains("[alert] Incomplete Form: Please choose target grades before sending notification to Teachers or Parents.", sent);
        Assert.Contains("[alert] Success: Notification sent successfully.", sent);

        var read = await session.Run(parentDevice, ["wait 2000", "tap Notifications", "wait 300", "tap Sports Day", "wait 500", "back"]);
        var list = read.Split("> tap Notifications")[1].Split("> tap Sports Day")[0];
        Assert.Contains("#TitleLabel \"Sports Day\"", list);
        Assert.Contains("new_mail.png", list);
        Assert.Contains("== NotificationDetailPage", read);
        Assert.Contains("Editor \"Sports day is on Friday at 9am.\" (read-only)", read);
        // After going back, the list part after #mainListView shows read_mail.png where the
        // unopened notification showed new_mail.png.
        Assert.Contains("read_mail.png", read.Split("> back")[1].Split("#mainListView")[1]);
        lock (session.State.Gate)
        {
            // The scheduled notification is found by its title. Its key in the recorded collection
            // is the id that SetSeenStatus must name, and TargetRoles holds Parent alone.
            var notification = Assert.Single(session.State.Collection("Notifications/ScheduleNotification"),
                n => SchoolPortalServer.Json.String((System.Text.Json.Nodes.JsonObject)n.Value["Notification"]!, "Title") == "Sports Day");
            Assert.Equal("Parent", SchoolPortalServer.Json.String((System.Text.Json.Nodes.JsonObject)notification.Value["Notification"]!, "TargetRoles"));
            Assert.Contains(session.State.Collection("Notifications/SetSeenStatus").Values,
                m => SchoolPortalServer.Json.Int(m["NotificationId"]) == notification.Key);
        }
    }

    [Fact]
    public async Task ANotificationThatArrivesWhileTheAppIsOpenIsListedAtTheNextTimedSync()
    {
        var school = await SchoolData.Post(session.Address);
        var codes = await SchoolData.PostHomeRoles(session.Address, school);
        string parentDevice = HostSession.NewDevice();
        await session.Run(parentDevice, [.. HostSession.FirstUse("pam.open@example.com"), .. HostSession.ClaimCodes(codes.ParentCode)]);

        // Append adds the list tap after the last step of SentWhileOpen, so it comes only after
        // the long wait.
        var output = await session.Run(parentDevice, SentWhileOpen(school.TeacherCode).Append("tap Notifications"));

        var list = output.Split("> tap Notifications")[1];
        Assert.Contains("#TitleLabel \"Field Trip\"", list);
        Assert.Contains("new_mail.png", list);
    }

    /// <summary>Once the parent's app has started (and synced silently), a teacher sends the parents a
    /// notification from another device; then the parent's app stays open past its one-minute sync.</summary>
    private IEnumerable<string> SentWhileOpen(string teacherCode)
    {
        // Steps are produced on demand: Run takes this first wait before the code below runs, so
        // the parent's app is already open when the teacher sends.
        yield return "wait 1000";
        // Thread.Sleep blocks the thread that asks for steps for 10 s, which holds the next step
        // back. GetResult then waits until the teacher's whole run has finished.
        Thread.Sleep(10000);
        Task.Run(() => session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("tara.open@example.com"), .. HostSession.ClaimCodes(teacherCode),
            "tap speaker_icon.png", "wait 500", "pick AppNotificationTypePicker Selected Grades",
            "tap choose_target_audience_icon.png", "tap Parents > CheckBox", "tap Confirm",
            "tap choose_grade_icon.png", "wait 500", "tap Grade 1 > Switch", "tap ConfirmButton",
            "type titleEntry Field Trip", "type detailsEditor The zoo trip is on Monday.",
            "tap NotificationSendButton", "Ok", "wait 300"])).GetAwaiter().GetResult();
        // 65000 ms is 5 s longer than one minute, so the list opened next reflects the timed sync.
        yield return "wait 65000";
    }
}
