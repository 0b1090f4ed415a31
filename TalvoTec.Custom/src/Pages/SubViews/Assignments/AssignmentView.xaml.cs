/*
 * Edits an assignment record in place. The constructor copies the record's dates, instruction
 * texts and uploads into pickers, checkboxes and editors, and event handlers write each edit
 * straight back into the same object. Ticking or unticking a box clears its editor, and the Test
 * box also sets or clears the test date. Uploading validates the choices, freezes the UI, sets the
 * assignment type, uploads attachments to a school/branch/grade/subject path, records removed
 * upload URLs and raises UploadTapped. It does not unfreeze the UI. Tapping the puzzle image
 * fetches the grade level and opens the learning content page.
 */
using System;
using System.Linq;
using System.Net.Http;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.Pages.Home;
using TalvoTec.Custom.Pages.SubPages.Learning;
using Microsoft.Maui.Controls;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace TalvoTec.Custom.Pages.SubViews.Assignments
{
    public partial class AssignmentView : ContentView, IFreezableView
    {
        /// <summary>
        /// The object passed to the constructor. Handlers write edits into it, and UploadClicked
        /// sends it on with the final type and upload ids.
        /// </summary>
        private AssignmentDetailDTO ViewModel;
        /// <summary>
        /// Taken from the attachments panel, so loading, removals and uploads all go through the
        /// panel's own handler.
        /// </summary>
        private CustomAttachmentsHandler mainAttachmentsHandler;
        /// <summary>
        /// Set just before TestDateSelected puts the picker back itself, so the change event raised
        /// by that revert is skipped once instead of being checked again.
        /// </summary>
        private bool internalOp;
        /// <summary>
        /// Cleared on the first focus of a details editor, so only that first focus can preselect
        /// Homework.
        /// </summary>
        private bool firstLoad = true;

        /// <summary>
        /// Raised with null sender and args once uploads finish. The UI is still frozen at that
        /// point, and only UnFreezeUI re-enables it.
        /// </summary>
        public event EventHandler UploadTapped;

        /// <summary>
        /// Order matters here: the attachments handler must be fetched before InitializePickers
        /// calls UpdateAttachments. Both initialisation steps read vm.
        /// </summary>
        public AssignmentView(AssignmentDetailDTO vm)
        {
            InitializeComponent();
            mainAttachmentsHandler = mainAttachmentsPanel.mainAttachmentsHandler;
            ViewModel = vm;
            InitializePickers();
            InitializeUI();
        }

        private void InitializeUI()
        {
            // Uses the coloured icon when at least one learning slide is linked. A null list gives
            // the gray icon.
            if (ViewModel?.LearningSlideIds?.Count > 0)
            {
                puzzleIconImage.Source = ImageSource.FromFile("puzzle_icon.png");
            }
            else
            {
                puzzleIconImage.Source = ImageSource.FromFile("puzzle_gray_icon.png");
            }
            gradeNameLabel.Text = ViewModel.GradeSelectionDTO.CurrentGradeName;
        }

        private void InitializePickers()
        {
            GradePicker.Initialize(ViewModel.GradeSelectionDTO, ViewModel.SubjectSelectionDTO, SubjectPicker);

            // MinValue marks a record without a date, and such a record starts at the current
            // time.
            if (ViewModel.DateTime == DateTime.MinValue)
            {
                mainDatePicker.Date = DateTime.Now;
            }
            else
            {
                mainDatePicker.Date = ViewModel.DateTime;
            }

            // With no test date the picker keeps its default, and the model's TestDateTime stays
            // null.
            if (ViewModel.TestDateTime.HasValue)
            {
                mainTestDatePicker.Date = ViewModel.TestDateTime.Value;
            }

            // UpdateDateTime copies the picker back, so a MinValue date in the model is replaced
            // here by the current time.
            UpdateDetailsEditors();
            UpdateDateTime();
            UpdateAttachments();
        }

        private void UpdateDetailsEditors()
        {
            string homeworkDetails = ViewModel.HomeworkDetails;
            string classworkDetails = ViewModel.ClassworkDetails;
            string testDetails = ViewModel.TestDetails;

            // The checkboxes are set before the editors are filled because the CheckChanged
            // handlers clear the matching editor. The reverse order would wipe the loaded text.
            // Homework's box is not set here.
            CwCheckBox.IsChecked = !string.IsNullOrEmpty(ViewModel.ClassworkDetails);
            TestCheckBox.IsChecked = !string.IsNullOrEmpty(ViewModel.TestDetails);

            // Setting editor text raises the TextChanged handlers, which store the same values
            // back into the model.
            HomeworkDetailsEditor.Text = homeworkDetails;
            ClassworkDetailsEditor.Text = classworkDetails;
            TestDetailsEditor.Text = testDetails;
        }

        private void UpdateAttachments()
        {
            mainAttachmentsHandler.InitializeAttachmentsView(ViewModel.Uploads);
        }

        private void UpdateDateTime()
        {
            ViewModel.DateTime = mainDatePicker.Date.Value;
        }

        private void UpdateTestDateTime()
        {
            ViewModel.TestDateTime = mainTestDatePicker.Date;
        }

        private void detailsEditor_Focused(object sender, FocusEventArgs e)
        {
            if (firstLoad)
            {
                firstLoad = false;
                // Homework is preselected only if nothing is ticked, so an existing choice is
                // never overwritten.
                if (!AnyAssignmentTypesActive())
                {
                    InitializeAssignmentType();
                }
            }
        }

        /// <summary>
        /// Builds "school/branch/grade/subject", for example S/B/G/M. It needs both pickers to have
        /// a selection.
        /// </summary>
        private string GetSchoolBranchGrade()
        {
            GradeDTO grade = GradePicker.SelectedItem as GradeDTO;
            SubjectDTO subject = SubjectPicker.SelectedItem as SubjectDTO;
            return ViewModel.SchoolName + "/" + ViewModel.BranchName + "/" + grade.Name + "/" + subject.Name;
        }

        private async void UploadClicked(object sender, EventArgs e)
        {
            if (!HwCheckBox.IsChecked && !CwCheckBox.IsChecked && !TestCheckBox.IsChecked)
            {
                await StaticReferences.MainAppShell.DisplayAlert("Missing Input", "Please choose an assignment type.", "Ok");
                return;
            }

            // Instruction checks run only when there are no attachments. With one or more
            // attachments, empty instructions pass, but the type check above still applies.
            if (mainAttachmentsHandler.UploadsCollection.Count == 0)
            {
                Tuple<string, string> validationError = AreAssignmentDetailsValid();
                if (validationError != null)
                {
                    await StaticReferences.MainAppShell.DisplayAlert(validationError.Item1, validationError.Item2, "Ok");
                    return;
                }
            }

            // The UI is frozen before the first await so the form cannot change during the upload.
            // The type is finalised after validation, from the checkbox state at that moment.
            FreezeUI();
            FinalizeAssignmentType();

            AssignmentDetailDTO assignment = ViewModel;
            // UploadIds is replaced by whatever the handler returns for the current grade and
            // subject path.
            assignment.UploadIds = await mainAttachmentsHandler.UploadAttachments(GetSchoolBranchGrade());
            // The source URLs of attachments removed in the panel travel with the record.
            ViewModel.RemovedUploadURLs = mainAttachmentsHandler.RemovedItems.Select(r => r.SourceUrl).ToList();

            UploadTapped?.Invoke(null, null);
        }

        private void DateSelected(object sender, DateChangedEventArgs e)
        {
            UpdateDateTime();
        }

        private void TestDateSelected(object sender, DateChangedEventArgs e)
        {
            if (internalOp)
            {
                internalOp = false;
                return;
            }

            // A past date is refused: the picker returns to the previous date and the model keeps
            // its old value. The comparison is against midnight today, so picking today passes.
            if (mainTestDatePicker.Date < DateTime.Now.Date)
            {
                internalOp = true;
                mainTestDatePicker.Date = e.OldDate;
                return;
            }

            UpdateTestDateTime();
        }

        private void SubjectPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection is ignored, since GetSchoolBranchGrade needs a subject.
            if ((sender as CustomSubjectsPicker).SelectedItem == null)
            {
                return;
            }
            UpdateRemoteFileEndpointOptions();
        }

        private void UpdateRemoteFileEndpointOptions()
        {
            // Appends the same path that uploads use, so the remote files offered follow the
            // chosen grade and subject.
            mainAttachmentsPanel.FilePicker.RemoteFilesEndPoint = "Assignments/GetRemoteDocsForAssigment/" + GetSchoolBranchGrade();
        }

        public void FreezeUI()
        {
            mainGrid.IsEnabled = false;
            UploadButton.IsEnabled = false;
            // This also freezes the current modal page and relies on
            // ModelViewPage.CurrentModalViewPage being set.
            ModelViewPage.CurrentModalViewPage.FreezeUI();
        }

        public void UnFreezeUI()
        {
            mainGrid.IsEnabled = true;
            UploadButton.IsEnabled = true;
            ModelViewPage.CurrentModalViewPage.UnFreezeUI();
        }

        private void InitializeAssignmentType()
        {
            HwCheckBox.IsChecked = true;
            CwCheckBox.IsChecked = false;
            TestCheckBox.IsChecked = false;
        }

        private bool AnyAssignmentTypesActive()
        {
            return HwCheckBox.IsChecked || CwCheckBox.IsChecked || TestCheckBox.IsChecked;
        }

        private Tuple<string, string> AreAssignmentDetailsValid()
        {
            // The order of checks decides which message shows: all empty first, then each ticked
            // type in turn, then the test date.
            if (string.IsNullOrEmpty(HomeworkDetailsEditor.Text) && string.IsNullOrEmpty(ClassworkDetailsEditor.Text) && string.IsNullOrEmpty(TestDetailsEditor.Text))
            {
                return Tuple.Create("Instructions Missing", "Please enter valid instructions for at least one assignment type (Homework, Classwork or Test).");
            }

            if (HwCheckBox.IsChecked && string.IsNullOrEmpty(HomeworkDetailsEditor.Text))
            {
                return Tuple.Create("Instruction Missing", "Please enter valid instructions for the Homework.");
            }

            if (CwCheckBox.IsChecked && string.IsNullOrEmpty(ClassworkDetailsEditor.Text))
            {
                return Tuple.Create("Instruction Missing", "Please enter valid instructions for the Classwork.");
            }

            if (TestCheckBox.IsChecked)
            {
                if (string.IsNullOrEmpty(TestDetailsEditor.Text))
                {
                    return Tuple.Create("Instruction Missing", "Please enter valid instructions for the Test.");
                }

                // The test date must exist and must not fall before midnight today.
                if (!ViewModel.TestDateTime.HasValue || ViewModel.TestDateTime.Value < DateTime.Now.Date)
                {
                    return Tuple.Create("Date Missing", "Please enter a valid date for the Test.");
                }
            }

            return null;
        }

        private void FinalizeAssignmentType()
        {
            // Counts the ticked boxes. Homework plus Test gives 2, which means Multiple, and a
            // single box gives its own type. With nothing ticked the code falls through to Test,
            // but UploadClicked stops earlier in that case.
            int homework = HwCheckBox.IsChecked ? 1 : 0;
            int classwork = CwCheckBox.IsChecked ? 1 : 0;
            int test = TestCheckBox.IsChecked ? 1 : 0;

            if (homework + classwork + test > 1)
            {
                ViewModel.AssignmentType = AssignmentTypes.Multiple;
                return;
            }

            if (homework == 1)
            {
                ViewModel.AssignmentType = AssignmentTypes.Homework;
                return;
            }

            if (classwork == 1)
            {
                ViewModel.AssignmentType = AssignmentTypes.Classwork;
                return;
            }

            ViewModel.AssignmentType = AssignmentTypes.Test;
        }

        private void HomeworkCheckChanged(object sender, CheckedChangedEventArgs e)
        {
            // The handler can fire while XAML loading sets IsChecked, before the editor field
            // exists.
            if (HomeworkDetailsEditor == null)
            {
                return;
            }
            // Toggling either way clears the instructions, and the text handler then stores null
            // in the model.
            HomeworkDetailsEditor.Text = null;
        }

        private void ClassworkCheckChanged(object sender, CheckedChangedEventArgs e)
        {
            if (ClassworkDetailsEditor == null)
            {
                return;
            }
            ClassworkDetailsEditor.Text = null;
        }

        private void TestCheckChanged(object sender, CheckedChangedEventArgs e)
        {
            // The handler is also skipped until the view is loaded, so setting initial state
            // cannot reset the test date.
            if (TestDetailsEditor == null || !IsLoaded)
            {
                return;
            }

            TestDetailsEditor.Text = null;

            if (TestCheckBox.IsChecked)
            {
                // Ticking Test sets the date one week from today, so the 3rd gives the 10th.
                // Assigning the picker raises TestDateSelected, where a future date passes and the
                // same value is stored again.
                ViewModel.TestDateTime = DateTime.Now.Date.AddDays(7);
                mainTestDatePicker.Date = ViewModel.TestDateTime.Value;
                return;
            }

            ViewModel.TestDateTime = null;
            mainTestDatePicker.Date = DateTime.MinValue;
        }

        private void OnHomeworkEditorTextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.HomeworkDetails = HomeworkDetailsEditor.Text;
        }

        private void OnClassworkEditorTextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.ClassworkDetails = ClassworkDetailsEditor.Text;
        }

        private void OnTestEditorTextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.TestDetails = TestDetailsEditor.Text;
        }

        private async void ContentImageTapped(object sender, TappedEventArgs e)
        {
            // Users without a staff role must pass the learning module access check first; staff
            // skip it.
            if (!StaticReferences.IsCurrentRoleAStaffRole)
            {
                if (!await LearningHomePage.CheckAccessForLearningModule())
                {
                    return;
                }
            }

            await Animator.SpongeEffect(sender, AnimationSpeed.Fast, 0.8, null, null, false);

            FreezeUI();

            // The grade level is fetched by the current grade id. On failure the UI is unfrozen
            // and nothing opens.
            HttpResponseMessage response = await StaticReferences.HttpCommsObject.GetEntity("Grades/GetGradeLevelFromId/" + ViewModel.GradeSelectionDTO.CurrentGradeId.ToString(), StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (!response.IsSuccessStatusCode)
            {
                UnFreezeUI();
                return;
            }

            string gradeLevel = response.Content.ReadAsStringAsync().Result;

            LearningContentControlPage contentControlPage = new LearningContentControlPage(ContentControlModes.Assignment, gradeLevel, ViewModel);
            // Whenever content is added on that page, the puzzle icon is recomputed from the
            // linked slide count, as in InitializeUI.
            contentControlPage.OnContentAdded += (s, ev) =>
            {
                if (ViewModel?.LearningSlideIds?.Count > 0)
                {
                    puzzleIconImage.Source = ImageSource.FromFile("puzzle_icon.png");
                }
                else
                {
                    puzzleIconImage.Source = ImageSource.FromFile("puzzle_gray_icon.png");
                }
            };

            // The page is pushed only if preloading reports at least one item. The UI is unfrozen
            // either way.
            int loadedCount = await contentControlPage.PreloadData();

            UnFreezeUI();

            if (loadedCount > 0)
            {
                await Shell.Current.Navigation.PushAsync(contentControlPage);
            }
        }
    }
}
