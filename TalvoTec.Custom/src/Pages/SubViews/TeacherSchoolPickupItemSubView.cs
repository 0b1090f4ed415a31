/*
 * Drives one student row on a teacher's pickup list: tapping the main icon sends a
 * pickup-confirmation message to the grade's group through the hub, then greys and italicises the
 * name and shows a tick. Tapping the cancel icon hides the cancel icon and restores the send icon
 * and the name colour. AnimateReminder turns flicker on for five seconds.
 */
using System;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Pages.SubViews.Common;
using ModelsSharedProject;
using ClientLibrariesNET;
using TalvoTec.ViewModels.SubItems;

namespace TalvoTec.Custom.Pages.SubViews;

public class TeacherSchoolPickupItemSubView : SchoolPickupSubItemViewModel
{
    Color originalMainLabelTextColor;
    string groupName;

    public TeacherSchoolPickupItemSubView(string gradeName, string studentName, HubComms extHubComms) : base(extHubComms)
    {
        // Taken before any tap changes the colour, so PrepareStopCallUI can put it back.
        originalMainLabelTextColor = NameTextColor;
        groupName = gradeName;
        NameLabelText = studentName;
        MainImageIcon = ImageSource.FromFile("send_message.png");
        MainImageMaxHeight = 50;
        MainImageMaxWidth = 50;
        MainCancelImageIcon = ImageSource.FromFile("cancel_icon.png");
        MainCancelImageMaxHeight = 20;
        MainCancelImageMaxWidth = 20;
        IsStatusLabelVisible = false;
    }

    public async override void mainImageIcon_Tapped(object sender, EventArgs e)
    {
        // Taps are ignored while the activity indicator is running.
        if (IsActivityIndicatorRunning)
        {
            return;
        }
        //tell parent to tell students to tell us they are here
        await mainHub.SendMessageToGenericListener(groupName, ParentListener, AppConfig.TeacherConfirmationForStudentPickup, StaticReferences.CurrentRole, "SendSecureMessageToAllClientsInTargetGroupForGenericListener");
        // Runs only after the send completes, so the tick never shows before the message has gone
        // out.
        PrepareStartCallUI();
    }

    protected override void mainCancelImageIcon_Tapped(object sender, EventArgs e)
    {
        PrepareStopCallUI();
    }

    void PrepareStartCallUI()
    {
        NameTextColor = Colors.LightGray;
        MainNameLabelFontAttributes = FontAttributes.Italic;
        MainImageIcon = "green_tick.png";
    }

    void PrepareStopCallUI()
    {
        IsCancelIconVisible = false;
        MainImageIcon = "send_message.png";
        NameTextColor = originalMainLabelTextColor;
    }
    
    public async Task AnimateReminder()
    {
        StartFlicker = true;
        await Task.Delay(5000);
        StartFlicker = false;
    }
}
