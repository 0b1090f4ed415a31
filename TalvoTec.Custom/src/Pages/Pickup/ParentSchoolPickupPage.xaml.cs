/*
 * Loads the parent's pickup students after the base page has connected the hub and read the device
 * location, keeping only students whose branch is within its pickup radius. Each kept student
 * becomes an item view that shares the page's hub connection. The page disconnects the hub once
 * every item reports that its student was sent. After loading, it posts a pickup reminder for the
 * grades of the loaded students.
 */
using ClientLibrariesNET;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Pages.SubViews;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.SchoolPickup;
using System.Net.Http.Json;

using static TalvoTec.Custom.AccountTemplates.StaticReferences;


namespace TalvoTec.Custom.Pages.Pickup;


public class ParentSchoolPickupPage : SchoolPickupPage
{
    public ParentSchoolPickupPage()
    {
        mainTitleLabel.Text = "Call Students";
        mainCallAllLabel.Text = "Call all Students";
    }

    /// <summary>
    /// Returns null instead of an item when IsCloseToBranch fails, which also happens while
    /// CurrentLocation is still null.
    /// </summary>
    public override ListInfoAppViewModel ListModelDelegate<T>(T s)
    {
        var x = s as ParentSchoolPickupDTO;
        var isCloseToBranch = IsCloseToBranch(x.Latitude, x.Longitude, x.PickupRadius);
        if (!isCloseToBranch)
        {
            return null;
        }
        // The item view reuses mainHub, so the hub must already exist; base PreLoadData creates
        // it.
        var newDetailedView = new ParentSchoolPickupItemSubView(x, mainHub);
        newDetailedView.StudentOnTheirWay += ParentPickupView_StudentOnTheirWay;
        var model = new ListInfoAppViewModel()
        {
            Model = newDetailedView,
        };
        return model;
    }

    private void ParentPickupView_StudentOnTheirWay(object? sender, EventArgs e)
    {
        //Stop the hub connection once every student indicator was sent
        if (StudentsCollection.Select(s => (s.Model as ParentSchoolPickupItemSubView).StudentSentIndicator).All(x => x))
        {
            StopHubConnection();
        }
    }

    public async override Task<bool> PreLoadData()
    {
        if (await base.PreLoadData())
        {
            await StudentHelper.GetStudentsForThisRole<ParentSchoolPickupDTO>("GetAllStudentsForParentSchoolPickup", StudentsCollection, ListModelDelegate, DataBase.MainUserInfoAccount.JWTToken);
            // An empty collection also satisfies All, so having no students returns false and no
            // reminder is sent.
            if (StudentsCollection.All(s => s == null)) 
            { return false; }
            var GradeIds = StudentsCollection.Select(s => (s.Model as ParentSchoolPickupItemSubView).GradeId).ToList();
            await HttpCommsObject.PostEntity(new PickupReminderDTO() { GradeIds = GradeIds }, $"Notifications/SendPickupReminder", DataBase.MainUserInfoAccount.JWTToken);

            return true;
        }
        return false;
    }
}
