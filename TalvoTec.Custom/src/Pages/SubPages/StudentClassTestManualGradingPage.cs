/*
 * Modal page for manually grading a class test for students, built on the shared grading page. The
 * constructor stores the class-test view model and HTML print entities, then shows the printer,
 * delete and publish controls as the inputs allow. Saving, deleting and printing each freeze the
 * UI while they work. Saving and deleting both close the modal and reset the static school term
 * shared by every instance.
 */
namespace TalvoTec.Custom.Pages.SubPages;

using TalvoTec.Custom.ViewModels.ClassTest;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using ModelsSharedProject.DataModels.Interfaces;


public class StudentClassTestManualGradingPage : StudentClassTestGradingPage
{
    private ClassTestViewModel ClassTestViewModel;
    private IHtmlDisplayEntity HtmlDisplayEntity;
    private IHtmlHeaderDisplayEntity HtmlHeaderDisplayEntity;
    private IHtmlHeaderDisplayEntity HtmlFooterDisplayEntity;

    /// <summary>
    /// Static, so the term chosen here is visible to other code while this page is open; it is
    /// reset to null after a save or a delete.
    /// </summary>
    public static SchoolTermNumber? SchoolTerm { get; set; } = null;

    public StudentClassTestManualGradingPage(ClassTestViewModel classTestViewModel, ClassTestDetailDTO viewModelRef, object header, string dataTemplate, IHtmlDisplayEntity htmlDisplayEntity)
            : base(viewModelRef, header, dataTemplate)
    {
        this.ClassTestViewModel = classTestViewModel;

        HtmlDisplayEntity = htmlDisplayEntity;

        SchoolTerm = ViewModelRef.SchoolTerm;

        // The printer icon appears only when an HTML display entity was passed in, since printing
        // passes that entity on.
        if (HtmlDisplayEntity != null)
            (this.PrinterImage as Microsoft.Maui.Controls.VisualElement).IsVisible = true;


        try
        { HtmlHeaderDisplayEntity = header as IHtmlHeaderDisplayEntity; }
        catch (Exception) { HtmlHeaderDisplayEntity = null; }

        try
        { HtmlFooterDisplayEntity = header as IHtmlHeaderDisplayEntity; }
        catch (Exception) { HtmlFooterDisplayEntity = null; }


        // Only a record that already exists gets the delete icon and the publish info grid; a new
        // record has nothing remote to delete.
        if (!viewModelRef.IsNewModel)
        {
            (DeleteImage as Microsoft.Maui.Controls.Image).IsVisible = true;

            PublishInfoGrid.IsVisible = true;

        }

        TotalMarksEntry.BindingContext = ViewModelRef;
        HideResultSwitch.IsToggled = viewModelRef.IsHidden;
        ConfirmButton.Text = "Save";
    }

    /// <summary>
    /// If the user answers "no", the UI is unfrozen and nothing is deleted; otherwise the remote
    /// record is deleted before the term is cleared and the modal closed.
    /// </summary>
    protected override async void DeleteButtonTapped(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        FreezeUI();

        bool confirmDeletion = await Shell.Current.DisplayAlert("Confirm Deletion", "Proceed with deleting this subject result?.", "yes", "no");

        if (!confirmDeletion)
        {
            this.UnFreezeUI();
            return;
        }

        await ClassTestViewModel.DeleteRemoteModel();

        this.UnFreezeUI();

        SchoolTerm = null;

        // Mark handlers are detached before the modal is popped.
        DetachMarkHandlers();
        await Shell.Current.Navigation.PopModalAsync();


    }

    /// <summary>
    /// The hidden flag is copied from the switch before UpdateRemoteModel, so the saved record
    /// carries the switch state. The confirmation event is raised before the modal closes.
    /// </summary>
    protected override async void ConfirmClicked(object sender, System.EventArgs e)
    {
        FreezeUI();

        UpdateStudentTestGradingStatus();

        ClassTestViewModel.ClassTestDetailViewModel.IsHidden = HideResultSwitch.IsToggled;
        await ClassTestViewModel.UpdateRemoteModel();

        this.UnFreezeUI();

        this.RaiseConfirmationEvent();

        SchoolTerm = null;

        DetachMarkHandlers();
        await Shell.Current.Navigation.PopModalAsync();
    }

    protected override async void PrinterTapped(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        FreezeUI();

        var printTemplateType = ModelsSharedProject.DataModels.Custom.Enums.PrintTemplateTypes.StudentStudybook;

        var printingHelperDto = new ModelsSharedProject.DataModels.DTOs.AppDTOs.Result.PrintingHelperDto();

        base.PrinterTapped(sender, e);

        StudentClassTestGradingReadOnlyPage.PresentHtmlOptionsForPrinting(StudentClassTestInfoDTOs,
            HtmlDisplayEntity,
            HtmlHeaderDisplayEntity,
            HtmlFooterDisplayEntity,
            TitleLabel.Text,
            printTemplateType, printingHelperDto);

        // The UI stays frozen for a further 2000 ms after the print options are requested.
        await Task.Delay(2000);

        UnFreezeUI();
    }
}
