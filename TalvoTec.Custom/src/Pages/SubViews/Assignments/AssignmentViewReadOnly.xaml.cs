/*
 * A read-only view that fills its labels, detail editors, attachment list and slide icon from the
 * assignment detail DTO given to the constructor. The constructor stores the DTO before
 * InitializeUI runs, and every display step reads that one field. Tapping the content image checks
 * the user's role or learning-module access, fetches the assignment's learning slides by id over
 * HTTP with the user's JWT, and opens them in an image carousel page.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.Pages.Home;
using TalvoTec.Custom.Pages.SubPages;
using ModelsSharedProject;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.ViewModels;
using System.Windows;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning;
using ModelsSharedProject.DataModels.DTOs;

namespace TalvoTec.Custom.Pages.SubViews.Assignments;
public partial class AssignmentViewReadOnly : ContentView
{
    AssignmentDetailDTO ViewModel;
    public AssignmentViewReadOnly(AssignmentDetailDTO vm)
    {
        InitializeComponent();
        
        // ViewModel must be assigned before InitializeUI, because each step there reads from it.
        ViewModel = vm;
        InitializeUI();
    }

    private void UpdateDetailsEditors()
    {
        HomeworkDetailsEditor.Text = ViewModel.HomeworkDetails;
        ClassworkDetailsEditor.Text = ViewModel.ClassworkDetails;
        TestDetailsEditor.Text = ViewModel.TestDetails;

        // Each details section is shown only when its text is non-empty, so both null and "" hide
        // it.
        HwDetailsGrid.IsVisible = !string.IsNullOrEmpty(ViewModel.HomeworkDetails);
        CwDetailsGrid.IsVisible = !string.IsNullOrEmpty(ViewModel.ClassworkDetails);
        TestDetailsGrid.IsVisible = !string.IsNullOrEmpty(ViewModel.TestDetails);
    }
    private void InitializeUI()
    {
        InitializeAttachmentsView();

        UpdateDetailsEditors();

        // A null DTO or a null slide-id list counts the same as zero slides and gets the gray
        // icon.
        if(ViewModel?.LearningSlideIds?.Count > 0)
            puzzleIconImage.Source = ImageSource.FromFile("puzzle_icon.png"); 
        else
            puzzleIconImage.Source = ImageSource.FromFile("puzzle_gray_icon.png");

        mainDateLabel.Text = ViewModel.DateTime.ToString(AppConfig.DateTimeStringFormat, CultureInfo.InvariantCulture);
        // When TestDateTime is null the conditional yields null, and the label reads just "ON : ".
        mainTestDateLabel.Text = "ON : " + ViewModel?.TestDateTime?.ToString(AppConfig.DateStringFormat, CultureInfo.InvariantCulture); ;
        // The issue date label is made visible only for staff roles.
        if (StaticReferences.IsCurrentRoleAStaffRole)
        {
            mainIssueDateLabel.IsVisible = true;
            mainIssueDateLabel.Text = "Issued : " + ViewModel.CreationDateTime?.ToString(AppConfig.DateTimeStringFormat, CultureInfo.InvariantCulture);
        }

        // Takes the first grade whose ModelId equals CurrentGradeId; with no match the label text
        // becomes null.
        GradeLabel.Text = ViewModel.GradeSelectionDTO.Grades.Where(g => g.ModelId == ViewModel.GradeSelectionDTO.CurrentGradeId).FirstOrDefault()?.Name;
        // Without a current subject id the subject label is not assigned here.
        if(ViewModel.SubjectSelectionDTO.CurrentSubjectId is not null)
            SubjectLabel.Text = ViewModel.SubjectSelectionDTO.Subjects.Where(g => g.ModelId == ViewModel.SubjectSelectionDTO.CurrentSubjectId).FirstOrDefault()?.Name;

    }
    private void InitializeAttachmentsView()
    {
        mainAttachmentsHandler.InitializeAttachmentsView(ViewModel.Uploads);
    }

    private void DocumentsImageTapped(object sender, TappedEventArgs e)
    {


    }

    private void PhotosImageTapped(object sender, TappedEventArgs e)
    {

    }

    private void VoicenoteImageTapped(object sender, TappedEventArgs e)
    {



    }

    private async void ContentImageTapped(object sender, TappedEventArgs e)
    {
        // Staff roles skip the access check; because of short-circuiting,
        // CheckAccessForLearningModule is only awaited for non-staff users, and a false result
        // stops the tap.
        if (StaticReferences.IsCurrentRoleAStaffRole is false
            && await LearningHomePage.CheckAccessForLearningModule() is false) 
            return;

        await Animator.SpongeEffect(sender);
       
        var resultGeneric = await StaticReferences.HttpCommsObject.PostEntityGetEntity<List<int>, List<LearningSlide>>(ViewModel.LearningSlideIds, 
            LearningHomePage.controllerEndpointPreFix + "/GetLearningSlidesByIds", 
            StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        
        // A null or empty slide list shows an alert and returns before any navigation.
        if(resultGeneric.Object == null || resultGeneric.Object.Count == 0)
        {
            await Shell.Current.DisplayAlert("No Content", "No learning slides could be found for this assignment", "Ok");

            return;
        }

        // Each slide becomes one carousel item, with its Url as the image and its TranscriptData
        // as the transcription, in the order returned.
        List<ImageWithTranscription> listImages = resultGeneric.Object.Select(s => { return new ImageWithTranscription() { ImageSource = s.Url, Transcription = s.TranscriptData }; }).ToList();

        ImageCarouselPage carouselPage = await ImageCarouselPage.PrepareSlideShow("Revision", listImages);
        await Shell.Current.Navigation.PushAsync(carouselPage);
    }
}
