/*
 * Runs a five-step professional profile setup. Step 0 loads the professions from the server and
 * builds a table of selectable qualifications for each one. Steps 1 and 2 collect more profile
 * fields and a split ID number, and steps 3 and 4 take a personal photo and an ID photo. Submit
 * opens ProfessionalAccountConfirmationPage on the same Model, which uploads both photos, posts
 * the profile and stores the returned key locally. viewIndex is the shared step counter: the Back
 * and Next handlers change it, and EnableViewBasedOnClick turns it into panel and button
 * visibility.
 */
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.Custom.Helpers;
using Microsoft.Maui.Graphics;
using System.Collections.Generic;
using System;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.AccountTemplates.Views.Common;

namespace TalvoTec.Pages.StoryBoards.FirstUse;

public partial class ProfessionalAccountPage : ContentPage
{
    /// <summary>
    /// The profile being built across all steps, bound to the XAML as "model".
    /// AcquiredQualifications starts as an empty list, so NextButton_Clicked can Clear it and the
    /// confirmation page can list it without a null check.
    /// </summary>
    public Professional Model { get; set; } = new Professional { AcquiredQualifications = new List<AcquiredQualification>() };
    // the current tracking
    private Dictionary<Profession, List<SelectableData<Qualification>>> TrackingList = new();

    /// <summary>
    /// Only when true does ContentPage_Appearing offer the "Skip For Now" choice.
    /// </summary>
    bool IsStartupSequence = false;

    // let the user skip this optional part
    bool SkipOptionShown = false;
    /// <summary>
    /// Static, so subscribers hear it from every instance of the page; the sender is the page and
    /// the args are null.
    /// </summary>
    public static event EventHandler ProfessionalAccountCreationSkipped;
    public ProfessionalAccountPage(bool isStartupSequence = false)
    {
        InitializeComponent();
        IsStartupSequence = isStartupSequence;
        // set the obnject
        BindingContext = new
        {
            model = Model
        };
        // Puts the buttons in their initial state before any profession is loaded.
        SetupCustomControls();
        // UserTablePK must be integer text when it is set, because int.Parse throws on anything
        // else; when it is null, UserId keeps its default.
        UserAccountInfo userAccountInfo = StaticReferences.DataBase.MainUserInfoAccount;
        if (userAccountInfo.UserTablePK != null)
        {
            Model.UserId = int.Parse(userAccountInfo.UserTablePK);
        }
    }

    /// <summary>
    /// Both arrays are filled by the camera handlers. UpdateSubmitButtonStatus enables Submit only
    /// when both are non-null.
    /// </summary>
    private byte[] PersonalPhotoBytes = null;
    private byte[] IDPhotoBytes = null;
    /// <summary>
    /// The professions from the latest fetch; their Objects are both the picker items and the
    /// TrackingList keys.
    /// </summary>
    GenericEntitiesDto<Profession> dto = null;
    ~ProfessionalAccountPage()
    {
        
    }

    /// <summary>
    /// Next is shown but disabled until a profession is picked in
    /// ProfessionPicker_SelectedIndexChanged.
    /// </summary>
    private void SetupCustomControls()
    {
        this.BackButton.IsVisible = false;
        this.SubmitButton.IsVisible = false;
        this.NextButton.IsVisible = true;
        this.NextButton.IsEnabled = false;
    }

    private void UnsubscribeEvents()
    {

    }

    /// <summary>
    /// Sums the Selected rows over every profession. For example, 1 selected in one and 2 in
    /// another gives 3, which is nonzero, so the user must confirm before those selections are
    /// discarded by the rebuild.
    /// </summary>
    private async void AddProfessionButton_Clicked(object sender, EventArgs e)
    {
        if (TrackingList.Values.Select((List<SelectableData<Qualification>> x) => {
            return x.Where(y => y.Selected).Count();
        }).Sum() != 0)
        {
            // continue editing
            if (!await DisplayAlert("Profession Incomplete", "Current changes will be lost. Do you want to proceed?", "Yes", "Cancel"))
            {
                return;
            }
        }
        viewIndex = 0;
        EnableViewBasedOnClick();
        // EnableViewBasedOnClick enables Next at step 0, so it is disabled again here until a
        // profession is chosen.
        this.NextButton.IsEnabled = false;
        this.ProfessionDetailsStackPanelPart1.IsVisible = true;
        // Clearing the sources before the await keeps stale professions and qualifications off
        // screen during the fetch. It also makes the picker's SelectedItem null, which
        // ProfessionPicker_SelectedIndexChanged ignores.
        this.ProfessionPicker.ItemsSource = null;
        this.QualificationsListView.ItemsSource = null;
        // get the data we need from sharedhttpclient
        UserAccountInfo accountInfo = StaticReferences.DataBase.MainUserInfoAccount;
        dto = await StaticReferences.HttpCommsObject.GetEntities<Profession>("Helper/Professions", accountInfo.JWTToken);
        // setup the tracking list
        TrackingList.Clear();
        foreach (var profession in dto.Objects)
        {
            // Dictionary.Add throws if two fetched professions are equal as keys.
            TrackingList.Add(profession, new());
            foreach (var qualification in profession.Qualifications)
            {
                // Each qualification gets one row whose Date, parsed from the fixed text
                // "01/01/2000", is what NextButton_Clicked later copies into Granted.
                TrackingList[profession].Add(new SelectableData<Qualification>()
                {
                    Data = qualification,
                    Date = DateTime.Parse("01/01/2000")
                });
            }
        }
        // Set last, after TrackingList is filled, so any selection raised by the picker finds its
        // key.
        this.ProfessionPicker.ItemsSource = dto.Objects;
    }

    /// <summary>
    /// Records the chosen profession as a one-element ProfessionIds list of its ProfessionType,
    /// which NextButton_Clicked matches on, and shows that profession's qualification rows.
    /// </summary>
    private void ProfessionPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        var item = (sender as Picker).SelectedItem as Profession;
        if (item == null)
        {
            return;
        }
        EnableViewBasedOnClick();
        Model.ProfessionIds = new List<string>() { item.ProfessionType };
        this.NextButton.IsEnabled = true;
        var itemHolder = TrackingList[item];
        if(itemHolder == null)
        {
            return;
        }
        this.QualificationsListView.ItemsSource = itemHolder;
    }

    /// <summary>
    /// Runs every time the page appears, but SkipOptionShown limits the prompt to once per
    /// instance. DisplayAlert returns false for "Skip For Now", which raises the skip event and
    /// stops. If a profession is already chosen, for example after Cancel on the confirmation page,
    /// the current step and Submit state are applied again.
    /// </summary>
    private async void ContentPage_Appearing(object sender, EventArgs e)
    {
        if (IsStartupSequence && !SkipOptionShown)
        {
            SkipOptionShown = true;
            if (!await DisplayAlert("Professional Profile Setup", "This section will setup your professional profile.", "OK", "Skip For Now"))
            {
                // go to the next page because the user doesnt need professional type
                ProfessionalAccountCreationSkipped?.Invoke(this, null);
                return;
            }
        }
        if (this.ProfessionPicker.SelectedItem == null)
        {
            return;
        }
        EnableViewBasedOnClick();
        UpdateSubmitButtonStatus();
    }


    /// <summary>
    /// No lower bound is checked here; EnableViewBasedOnClick hides and disables Back at step 0.
    /// </summary>
    private void BackButton_Clicked(object sender, EventArgs e)
    {
        viewIndex -= 1;
        EnableViewBasedOnClick();
    }

    /// <summary>
    /// Only leaving step 0 copies data. The selected rows of the profession whose ProfessionType
    /// equals the first ProfessionIds entry become AcquiredQualifications: with 3 rows and 2
    /// selected, the list ends with 2 entries.
    /// </summary>
    private void NextButton_Clicked(object sender, EventArgs e)
    {
        // when view index is 0, we save the qualification data
        if (viewIndex == 0)
        {
            if (Model.ProfessionIds != null && Model.ProfessionIds.Count > 0)
            {
                // get the total qualification data we need
                var holder = TrackingList.Where(x => x.Key.ProfessionType == Model.ProfessionIds.First()).FirstOrDefault();
                // FirstOrDefault on a dictionary returns a default pair when nothing matches, so a
                // null Key means no tracked profession matched.
                if(holder.Key != null) {
    
                    // Cleared first, so going back to step 0 and pressing Next again replaces the
                    // list instead of appending duplicates.
                    Model.AcquiredQualifications.Clear();
                    // save the dates of the qualification
                    foreach (var item in holder.Value.Where(x => x.Selected))
                    {
                        Model.AcquiredQualifications.Add(new AcquiredQualification()
                        {
                            Granted = item.Date,
                            QualificationId = item.Data.Id,
                            Qualification = item.Data
                        });
                    }
                }
            }
        }
        
        // Next is hidden and disabled at step 4, so the counter does not go past 4 through this
        // handler.
        viewIndex += 1;
        EnableViewBasedOnClick();
    }

    /// <summary>
    /// Current wizard step, 0 to 4; AddProfessionButton_Clicked resets it to 0.
    /// </summary>
    int viewIndex = 0;

    /// <summary>
    /// Steps 0 to 2 show the profession panels and steps 3 and 4 show the photo panels; any other
    /// value leaves the page unchanged. Step 4 swaps Next for Submit.
    /// </summary>
    private void EnableViewBasedOnClick()
    {
        switch (viewIndex)
        {
            case 0:
                this.ProfessionDetailsStackPanelPart1.IsVisible = true;
                this.ProfessionDetailsStackPanelPart2.IsVisible = false;
                this.ProfessionDetailsStackPanelPart3.IsVisible = false;
                this.ProfessionDetailsPhotoStackPanelPart4.IsVisible = false;
                this.ProfessionDetailsPhotoStackPanelPart5.IsVisible = false;
                this.BackButton.IsEnabled = false;
                this.BackButton.IsVisible = false;
                this.NextButton.IsEnabled = true;
                this.NextButton.IsVisible = true;
                this.SubmitButton.IsEnabled = false;
                this.SubmitButton.IsVisible = false;
                break;
            case 1:
                this.ProfessionDetailsStackPanelPart1.IsVisible = false;
                this.ProfessionDetailsStackPanelPart2.IsVisible = true;
                this.ProfessionDetailsStackPanelPart3.IsVisible = false;
                this.ProfessionDetailsPhotoStackPanelPart4.IsVisible = false;
                this.ProfessionDetailsPhotoStackPanelPart5.IsVisible = false;
                this.BackButton.IsEnabled = true;
                this.BackButton.IsVisible = true;
                this.NextButton.IsEnabled = true;
                this.NextButton.IsVisible = true;
                this.SubmitButton.IsEnabled = false;
                this.SubmitButton.IsVisible = false;
                break;
            case 2:
                this.ProfessionDetailsStackPanelPart1.IsVisible = false;
                this.ProfessionDetailsStackPanelPart2.IsVisible = false;
                this.ProfessionDetailsStackPanelPart3.IsVisible = true;
                this.ProfessionDetailsPhotoStackPanelPart4.IsVisible = false;
                this.ProfessionDetailsPhotoStackPanelPart5.IsVisible = false;
                this.BackButton.IsEnabled = true;
                this.BackButton.IsVisible = true;
                this.NextButton.IsEnabled = true;
                this.NextButton.IsVisible = true;
                this.SubmitButton.IsEnabled = false;
                this.SubmitButton.IsVisible = false;
                break;
            case 3:
                this.ProfessionDetailsStackPanelPart1.IsVisible = false;
                this.ProfessionDetailsStackPanelPart2.IsVisible = false;
                this.ProfessionDetailsStackPanelPart3.IsVisible = false;
                this.ProfessionDetailsPhotoStackPanelPart4.IsVisible = true;
                this.ProfessionDetailsPhotoStackPanelPart5.IsVisible = false;
                this.BackButton.IsEnabled = true;
                this.BackButton.IsVisible = true;
                this.NextButton.IsEnabled = true;
                this.NextButton.IsVisible = true;
                this.SubmitButton.IsEnabled = false;
                this.SubmitButton.IsVisible = false;
                break;
            case 4:
                this.ProfessionDetailsStackPanelPart1.IsVisible = false;
                this.ProfessionDetailsStackPanelPart2.IsVisible = false;
                this.ProfessionDetailsStackPanelPart3.IsVisible = false; 
                this.ProfessionDetailsPhotoStackPanelPart4.IsVisible = false;
                this.ProfessionDetailsPhotoStackPanelPart5.IsVisible = true;
                this.BackButton.IsEnabled = true;
                this.BackButton.IsVisible = true;
                this.NextButton.IsEnabled = false;
                this.NextButton.IsVisible = false;
                // Submit is left disabled when step 4 is shown; only UpdateSubmitButtonStatus
                // enables it.
                this.SubmitButton.IsEnabled = false;
                this.SubmitButton.IsVisible = true;
                break;
        }
    }

    /// <summary>
    /// Joins the three ID parts, with a null middle or last part treated as empty. For example,
    /// "12345" + "6789012" + "3" gives a 13-character number.
    /// </summary>
    private void UpdateSecurityNumber()
    {
        Model.SecurityNumber = this.First5IDEntry.Text +
    (this.Middle7IDEntry.Text == null ? "" : this.Middle7IDEntry.Text) +
    (this.Last1IDEntry.Text == null ? "" : this.Last1IDEntry.Text);
    }

    /// <summary>
    /// Once 5 characters are typed, the number is stored and focus moves on to the middle entry.
    /// </summary>
    private void First5IDEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (this.First5IDEntry.Text.Length > 4)
        {
            UpdateSecurityNumber();
            this.Middle7IDEntry.Focus();
        }
    }

    /// <summary>
    /// At 7 characters the number is stored and focus moves to the last entry; when emptied, focus
    /// returns to the first entry.
    /// </summary>
    private void Middle7IDEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // if user hits backspace, focus will go to the first first enttry
        if (this.Middle7IDEntry.Text.Length > 6)
        {
            UpdateSecurityNumber();
            this.Last1IDEntry.Focus();
        }
        if (this.Middle7IDEntry.Text.Length == 0)
        {
            this.First5IDEntry.Focus();
        }
    }

    private void Last1IDEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // if user hits backspace from last entry, focus goes back to middle7entry
        if (this.Last1IDEntry.Text.Length == 0)
        {
            this.Middle7IDEntry.Focus();
        }
        // The single last character completes the number, which is stored before the keyboard is
        // dismissed.
        if (this.Last1IDEntry.Text.Length == 1)
        {
            UpdateSecurityNumber();
            this.Last1IDEntry.Unfocus();
        }
    }

    private async void CameraButton_Clicked(object sender, EventArgs e)
    {
        // The target image control is passed along, and the first item of the returned tuple is
        // kept as the photo bytes.
        PersonalPhotoBytes = (await App.CurrentPlatform.TakePhoto(PhotoImage)).Item1;
        UpdateSubmitButtonStatus();
    }

    private async void IDCameraButton_Clicked(object sender, EventArgs e)
    {
        IDPhotoBytes = (await App.CurrentPlatform.TakePhoto(IDPhotoImage)).Item1;
        UpdateSubmitButtonStatus();
    }

    /// <summary>
    /// The checks run in order: personal photo, ID photo, then Model.IsModelValid. Only when all
    /// pass does the confirmation page open, receiving the same Model and the picked profession,
    /// with its Confirm button shown.
    /// </summary>
    private async void SubmitButton_Clicked(object sender, EventArgs e)
    {
        if (this.PhotoImage.Source == null)
        {
            await this.DisplayAlert("Photo not found", "Please re-capture your photo.", "OK");
            return;
        }
        else if (this.IDPhotoImage.Source == null)
        {
            await this.DisplayAlert("ID Card Photo not found", "Please re-capture your ID Card's photo.", "OK");
            return;
        }
        if (!Model.IsModelValid())
        {
            await this.DisplayAlert("Form Incomplete", "All Fields Must be filled.", "OK");
            return;
        }
        // Show confirmation and submit if confirmed
        await this.Navigation.PushModalAsync(new ProfessionalAccountConfirmationPage(
                Model,
                ProfessionPicker.SelectedItem as Profession,
                this.PhotoImage.Source,
                this.IDPhotoImage.Source,
                PersonalPhotoBytes,
                IDPhotoBytes,
                true));
    }

    /// <summary>
    /// Both photos are needed before submission, whatever the current step.
    /// </summary>
    private void UpdateSubmitButtonStatus()
    {
        // Enable or disable the submit button based on whether the photos are selected
        if (IDPhotoBytes != null && PersonalPhotoBytes != null)
        {
            SubmitButton.IsEnabled = true;
        }
        else
        {
            SubmitButton.IsEnabled = false;
        }
    }
}

/// <summary>
/// Shows the professional profile entered on ProfessionalAccountPage; Confirm (shown when asked for)
/// sends it to the server and raises ProfessionalAccountCreated, Cancel goes back to editing.
/// </summary>
public class ProfessionalAccountConfirmationPage : ContentPage
{
    /// <summary>
    /// Raised after the server accepts the profile, the local account record is updated and this
    /// page is popped.
    /// </summary>
    public static event EventHandler ProfessionalAccountCreated;

    private readonly Professional Model;
    private readonly ActivityIndicator mainActivityIndicator = new();
    /// <summary>
    /// Each image is paired with its bytes, so UploadPhoto takes one value per photo.
    /// </summary>
    private readonly (ImageSource Source, byte[] Bytes) PersonalPhoto, IDPhoto;

    public ProfessionalAccountConfirmationPage(Professional model, Profession profession, ImageSource personalPhoto, ImageSource idPhoto,
        byte[] personalPhotoBytes, byte[] idPhotoBytes, bool showConfirmButton)
    {
        Model = model;
        PersonalPhoto = (personalPhoto, personalPhotoBytes);
        IDPhoto = (idPhoto, idPhotoBytes);
        Title = "Confirm Profile";

        var confirmButton = new Button { Text = "Confirm", StyleId = "ConfirmButton", IsVisible = showConfirmButton };
        confirmButton.Clicked += ConfirmButton_Clicked;
        var cancelButton = new Button { Text = "Cancel", StyleId = "CancelButton" };
        // Cancel only pops the modal, so the editing page keeps its entries and re-applies its
        // state in ContentPage_Appearing.
        cancelButton.Clicked += async (s, e) => await Navigation.PopModalAsync();

        var layout = new VerticalStackLayout { Margin = 10, Spacing = 5 };
        layout.Add(mainActivityIndicator);
        layout.Add(new Label { Text = "Profession: " + profession?.ProfessionType });
        // A null qualification list shows no qualification lines.
        foreach (var acquired in model.AcquiredQualifications ?? Enumerable.Empty<AcquiredQualification>())
        {
            // Each qualification is shown with its grant date in short date format.
            layout.Add(new Label { Text = $"{acquired.Qualification?.Name} ({acquired.Granted:d})" });
        }
        layout.Add(new Label { Text = "Years Of Experience: " + model.YearsOfExperience });
        layout.Add(new Label { Text = "Rate: " + model.Rate });
        layout.Add(new Label { Text = "ID Number: " + model.SecurityNumber });
        layout.Add(new Image { Source = personalPhoto, HeightRequest = 150 });
        layout.Add(new Image { Source = idPhoto, HeightRequest = 150 });
        layout.Add(confirmButton);
        layout.Add(cancelButton);
        Content = new ScrollView { Content = layout };
    }

    /// <summary>
    /// Uploads the personal photo, then the ID photo, and posts the profile only if both uploads
    /// returned an id. A failed upload therefore gives the same failure alert as a failed post. On
    /// success the response body is stored as ProfessionalTablePK and saved locally before the page
    /// closes.
    /// </summary>
    private async void ConfirmButton_Clicked(object sender, EventArgs e)
    {
        mainActivityIndicator.IsRunning = true;
        var userInfo = StaticReferences.DataBase.MainUserInfoAccount;
        // Both photos are uploaded as the app's other files are, in a folder of their own; the
        // profile names their uploads.
        Model.PersonalPictureSavePath = await UploadPhoto(PersonalPhoto, userInfo.JWTToken);
        Model.IDPictureSavePath = await UploadPhoto(IDPhoto, userInfo.JWTToken);
        // The second upload still runs when the first fails, and whatever paths were returned stay
        // on Model.
        var response = Model.PersonalPictureSavePath == null || Model.IDPictureSavePath == null ? null
            : await StaticReferences.HttpCommsObject.PostEntity(Model, "Professionals/AddProfessional", userInfo.JWTToken);
        mainActivityIndicator.IsRunning = false;

        if (response == null || !response.IsSuccessStatusCode)
        {
            await DisplayAlert("Submission Failed", "Could not save the professional profile. Please try again later.", "OK");
            return;
        }
        userInfo.ProfessionalTablePK = await response.Content.ReadAsStringAsync();
        await StaticReferences.DataBase.UpdateUserInfoAsync(userInfo);
        // The modal is popped before the event is raised, so subscribers navigate from the
        // underlying page.
        await Navigation.PopModalAsync();
        ProfessionalAccountCreated?.Invoke(this, null);
    }

    /// <summary>
    /// Answers the upload's id, or null when the upload failed.
    /// </summary>
    private static async Task<string> UploadPhoto((ImageSource Source, byte[] Bytes) photo, string token)
    {
        // Uses the file name of a FileImageSource path, so "a/b/pic.jpg" gives "pic.jpg"; any
        // other source is named "photo.jpg".
        string name = Path.GetFileName((photo.Source as FileImageSource)?.File ?? "photo.jpg");
        // Photos are sent to the "Professionals" folder through the streamed file upload endpoint.
        var response = await StaticReferences.HttpCommsObject.PostFile(name, photo.Bytes, "Helper/StreamedFileUpload", "Professionals", token);
        // A null response and a non-success status both give null, which ConfirmButton_Clicked
        // treats as failure.
        return response != null && response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null;
    }
}
