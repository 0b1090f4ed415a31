/*
 * Shows one pickup row whose view model lets a parent call a student out of class over a hub. A
 * tap puts the row into a waiting state, joins the hub group for the student's shortened grade
 * name, and sends the row's name label to that group. Teacher replies update the status text, and
 * the configured confirmation reply raises StudentOnTheirWay. Cancelling sends the same message
 * with a cancel suffix, and a repeating timer returns the row to its idle state after each
 * interval.
 */
using ClientLibrariesNET;
using TalvoTec.Custom.Pages.SubViews.Common;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.SchoolPickup;
using TalvoTec.ViewModels.SubItems;

namespace TalvoTec.Custom.Pages.SubViews;

public partial class SchoolPickupItemSubView : ContentView
{
    public SchoolPickupItemSubView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Empty by default so a subclass can supply the tap behaviour.
    /// </summary>
    public virtual void mainImageIcon_Tapped(object sender, EventArgs e) { }

    protected virtual void mainCancelImageIcon_Tapped(object sender, EventArgs e) { }
}

public class ParentSchoolPickupItemSubView : SchoolPickupSubItemViewModel
{
    string? studentClassName;
    public bool StudentSentIndicator { get; set; } = false;

    public event EventHandler StudentOnTheirWay;

    public int? GradeId { get; set; }

    private Timer ReSendCallTimer;

    /// <summary>
    /// Milliseconds, so the waiting state is reset every 30 seconds once the timer is started.
    /// </summary>
    private int RecalCallInterval = 30000;

    public ParentSchoolPickupItemSubView(ParentSchoolPickupDTO parentPickupDTO, HubComms extHubComms) : base(extHubComms)
    {
        // Captured before any colour change so PrepareStopCallUI can restore it.
        defaultNameTextColor = NameTextColor;

        studentClassName = Custom.Helpers.StudentHelper.MinifyGradeName(parentPickupDTO.StudentGradeFullname);
        // A student id of 42 named "Ana Lee" gives "42_Ana Lee"; this text is also the payload
        // sent to the teacher.
        NameLabelText = parentPickupDTO.StudentId.ToString() + "_" + parentPickupDTO.StudentFullname;
        GradeId = parentPickupDTO.GradeId;
        MainImageIcon = ImageSource.FromFile("phone_call.png");
        MainImageMaxHeight = 50;
        MainImageMaxWidth = 50;

        MainCancelImageIcon = ImageSource.FromFile("cancel_icon.png");
        MainCancelImageMaxHeight = 20;
        MainCancelImageMaxWidth = 20;

        IsStatusLabelVisible = false;

        // Constructed without a due time, so it stays idle until PrepareStartCallUI calls Change.
        ReSendCallTimer = new Timer(EnablePhoneCall);
    }

    public override void mainImageIcon_Tapped(object sender, EventArgs e)
    {
        // The running indicator doubles as a busy flag, so repeated taps during a pending call are
        // ignored.
        if (IsActivityIndicatorRunning) return;

        PrepareStartCallUI();
        PrepareHubComms();
    }

    private async void PrepareHubComms()
    {
        // Connects only from the Disconnected state; any other state goes straight on to
        // registration.
        if (mainHub.ConnectionState == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Disconnected)
        {
            await mainHub.Connect();
        }

        mainHub.RegisterGenericListener(ParentListener, ProcessReplyFromTeacher);
        // Joins the class group before sending, so replies sent to that group can reach this
        // client.
        await mainHub.AddUserToGroup(studentClassName);
        await mainHub.SendMessageToGenericListener(studentClassName, studentClassName, NameLabelText, Custom.AccountTemplates.StaticReferences.CurrentRole, "SendSecureMessageToAllClientsInTargetGroupForGenericListener");
    }

    private void ProcessReplyFromTeacher(string data)
    {
        StatusLabelText = data;
        if (!IsStatusLabelVisible)
        {
            // A reply that arrives after the row was reset puts it back into the waiting state and
            // restarts the timer.
            PrepareStartCallUI();
            IsStatusLabelVisible = true;
        }
        IsCancelIconVisible = false;

        // Only an exact match with the configured confirmation marks the student as sent; the
        // event is raised with null sender and args.
        if (data == ModelsSharedProject.AppConfig.TeacherConfirmationForStudentPickup)
        {
            StudentSentIndicator = true;
            StudentOnTheirWay?.Invoke(null, null);
        }
    }

    protected async override void mainCancelImageIcon_Tapped(object sender, EventArgs e)
    {
        // Same call as the request, but with "_Cancel" appended to the second argument.
        await mainHub.SendMessageToGenericListener(studentClassName, studentClassName + "_Cancel", NameLabelText, Custom.AccountTemplates.StaticReferences.CurrentRole, "SendSecureMessageToAllClientsInTargetGroupForGenericListener");
        PrepareStopCallUI();
    }

    private void PrepareStartCallUI()
    {

        IsCancelIconVisible = true;
        // First fires after one interval, then repeats; a new call restarts the countdown.
        ReSendCallTimer.Change(RecalCallInterval, RecalCallInterval);
        NameTextColor = Colors.LightGray;
        IsStatusLabelVisible = true;
        StatusLabelText = "waiting for Teacher to acknowledge...";
        IsActivityIndicatorRunning = true;
        IsMainImageIconVisible = false;
    }

    private void PrepareStopCallUI()
    {
        IsCancelIconVisible = false;
        IsActivityIndicatorRunning = false;
        IsMainImageIconVisible = true;
        ReSendCallTimer.Change(Timeout.Infinite, Timeout.Infinite);
        StatusLabelText = "";
        IsStatusLabelVisible = false;
        NameTextColor = defaultNameTextColor;
    }

    private void EnablePhoneCall(object timer)
    {
        // Timer callbacks run off the UI thread, so the reset is marshalled to the main thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            PrepareStopCallUI();
        });
    }
}
