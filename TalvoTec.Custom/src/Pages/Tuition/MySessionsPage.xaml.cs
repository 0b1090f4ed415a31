/*
 * Shows a list of tuition sessions built in memory and lets the user open a meeting for one of
 * them in the external browser. The constructor fills the collection, refreshes each session's
 * display properties, then binds it to SessionList. The click handler reads the tapped session
 * from the button's binding context, fetches a meeting token from the server with the main
 * account's JWT, asks for a role, and launches a URL built from the server web URI, token and
 * role.
 */
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http.Json;

using TalvoTec.Custom.AccountTemplates;

using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Tuition;
using ModelsSharedProject.DataModels.DTOs;

using Microsoft.Maui.ApplicationModel;

namespace TalvoTec.Custom.Pages.Tuition;

public partial class MySessionsPage : ContentPage
{
    private ObservableCollection<TuitionSession> AllSessions;

    /// <summary>
    /// isTutorView is copied onto every session so each list item carries the same view mode.
    /// </summary>
    public MySessionsPage(bool isTutorView = false)
    {
        InitializeComponent();

        // Dummy session data
        AllSessions = new ObservableCollection<TuitionSession>
        {
            new TuitionSession
            {
                Topic = "Introduction to Limits",
                DateTime = DateTime.Now.AddDays(1).AddHours(2),
                HasRecording = false,
                NotesAvailable = false,
                IsTutorView = isTutorView
            },
            new TuitionSession
            {
                Topic = "Derivatives and Applications",
                DateTime = DateTime.Now.AddDays(-2),
                HasRecording = true,
                NotesAvailable = true,
                IsTutorView = isTutorView
            },
            new TuitionSession
            {
                Topic = "Integration Techniques",
                DateTime = DateTime.Now.AddDays(3),
                HasRecording = false,
                NotesAvailable = false,
                IsTutorView = isTutorView
            }
        };

        // UpdateDisplayProps runs before binding so the list shows the computed values on its
        // first render.
        foreach (TuitionSession item in AllSessions)
        {
            item.UpdateDisplayProps();
        }

        SessionList.ItemsSource = AllSessions;


    }

    private async void JoinMettingClicked(object sender, EventArgs e)
    {
        // The handler does nothing unless the sender is a Button whose binding context is a
        // TuitionSession.
        if (sender is Button button && button.BindingContext is TuitionSession session)
        {
            string localMeet = "demo123";
            int numStudents = 10;

            var tempResult = await StaticReferences.HttpCommsObject.GetEntity<TokenDto>($"Authorize/GetMeetingToken/{numStudents}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            // A null result or any status other than OK shows an alert and returns before Object
            // is read.
            if(tempResult == null || tempResult.StatusCode != HttpStatusCode.OK)
            {
                await DisplayAlert("Error", "Failed to retrieve meeting information. Please try again later.", "OK");
                return;
            }

            string jwt = tempResult.Object.Token;

            string meetingId = localMeet;
            int expectedStudents = 3;

            string role = await DisplayActionSheet("Select Role", "Cancel", null, "tutor", "student");
            // Dismissing the sheet gives null and choosing Cancel gives "Cancel"; both stop
            // without launching anything.
            if (role == null || role == "Cancel")
                return;

            // The path is appended to ServerWebUri with no separator, so the resource value must
            // supply any trailing slash.
            string file = Application.Current.Resources["ServerWebUri"].ToString();

            string url = $"{file}meeting_test.html?token={jwt}&meetingId={meetingId}&role={role}&expectedStudents={expectedStudents}";

            // Only this second URL is opened; it carries meetingId, role and the fetched token.
            url = $"{file}meeting/launch?meetingId={meetingId}&role={role}&token={jwt}";

            await Launcher.OpenAsync(url);

        }
    }
}
