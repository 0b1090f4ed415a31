/*
 * Shows a modal list of students for entering class test marks, then writes the grading outcome
 * back onto the test's detail DTO. The static FetchAndDisplayStudentsForGrading gets the students
 * from the DTO or from the server, sorts them by name and builds either this page or the manual
 * grading subclass. It then calls InitializeUI and can push the page modally. InitializeUI keeps
 * an unfiltered copy for sorting, sets each student's keyboard type and subscribes to mark
 * changes, which are checked against TotalMarks as they are entered. Confirm computes per-student
 * and overall status, raises ConfirmationClicked and pops the modal; the back paths raise the
 * event and unhook handlers but compute no status.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.ViewModels.ClassTest;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.Interfaces;
using System.Collections.ObjectModel;

namespace TalvoTec.Custom.Pages.SubPages;

public partial class StudentClassTestGradingPage : ContentPage, IFreezableView
{
	#region Fields

    /// <summary>
    /// Copied from the DTO in the constructor, so validation uses the value the DTO held at that
    /// moment.
    /// </summary>
    double TotalMarks;
    protected ClassTestDetailDTO ViewModelRef;
    /// <summary>
    /// Also the list that DetachMarkHandlers walks to unsubscribe. It is null until InitializeUI
    /// runs.
    /// </summary>
    List<object> originalList;

    #endregion

    #region Events

    public event EventHandler? ConfirmationClicked;

	public event EventHandler? PrinterTapEvent;

	#endregion

	#region Properties

    public ClassTestGradeScheme GradingScheme { get; set; }

    /// <summary>
    /// Static, so every instance shares one list. It is cleared in the constructor, on confirm and
    /// on both back paths.
    /// </summary>
    public static List<View> KeyboardEntries { get; set; } = new();

    #endregion

    #region Fields

    protected ObservableCollection<object> StudentClassTestInfoDTOs = new();

    #endregion

    #region Constructor

    /// <summary>
    /// dataTemplate is a key into the application resources; an unknown key gives a null
    /// ItemTemplate through the as cast. header is shown only if it is a ContentView.
    /// </summary>
    public StudentClassTestGradingPage(ClassTestDetailDTO viewModelRef,object header, string dataTemplate)
	{
        InitializeComponent();
        StudentsListView.ItemsSource = StudentClassTestInfoDTOs;
        StudentsListView.ItemTemplate = Application.Current.Resources[dataTemplate] as DataTemplate;
        Header.Content = header as ContentView;
        ViewModelRef = viewModelRef;
        GradingScheme = ViewModelRef.GradingScheme;
        TotalMarks = ViewModelRef.TotalMarks;
        this.NavigatedTo += StudentClassTestGradingPage_NavigatedTo;
        KeyboardEntries.Clear();
    }

    /// <summary>
    /// The back image is made visible only when this page sits on the modal stack.
    /// </summary>
    private void StudentClassTestGradingPage_NavigatedTo(object? sender, NavigatedToEventArgs e)
    {
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            BackImage.IsVisible = true;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Declared async void, so callers cannot await the collection refresh;
    /// FetchAndDisplayStudentsForGrading goes on to push the page while the refresh may still be
    /// running. Each call adds one MarksAttainedChanged subscription per item.
    /// </summary>
    public async void InitializeUI(List<object> studentInfoList)
    {
        //This is important, as sorting needs all items visible in collection, else it will only sort on a filtered list.
        originalList = studentInfoList.ToList();

        // Every element must be a StudentClassTestInfoDTO; any other type throws
        // InvalidCastException during enumeration.
        var ConvertedList = studentInfoList.Cast<StudentClassTestInfoDTO>();
        foreach (var item in ConvertedList)
        {
            // GradedOutOf marks are numbers checked against TotalMarks, so they get a numeric
            // keyboard; every other scheme takes free text.
            if (GradingScheme == ClassTestGradeScheme.GradedOutOf)
            {
                item.KeyboardType = "Numeric";
            }
            else
            {
                item.KeyboardType = "Text";
            }
            item.MarksAttainedChanged += StudentClassTestInfo_MarksAttainedChanged;

        }

        await AppHelper.RefreshCollection(StudentClassTestInfoDTOs, studentInfoList);
    }

    private async void StudentClassTestInfo_MarksAttainedChanged(object? sender, EventArgs e)
    {
        await CheckAndIssueWarning(sender!);
    }

    /// <summary>
    /// Walks originalList. Before InitializeUI runs it is null and nothing happens.
    /// </summary>
    protected void DetachMarkHandlers()
    {
        if (originalList == null)
        {
            return;
        }
        foreach (var item in originalList.Cast<StudentClassTestInfoDTO>())
        {
            item.MarksAttainedChanged -= StudentClassTestInfo_MarksAttainedChanged;
        }
    }

    /// <summary>
    /// The confirmation event fires only after the statuses and the DTO's student list are written,
    /// so handlers see the updated values. The handlers are detached before the pop.
    /// </summary>
    protected async virtual void ConfirmClicked(object sender, EventArgs e)
    {
        ModelViewPage.CurrentModalViewPage?.FreezeUI();
        BlockerVerticalLayout.IsVisible = true;
        UpdateStudentTestGradingStatus();
        ModelViewPage.CurrentModalViewPage?.UnFreezeUI();
        BlockerVerticalLayout.IsVisible = false;
        RaiseConfirmationEvent();
        KeyboardEntries.Clear();
        DetachMarkHandlers();
        await Shell.Current.Navigation.PopModalAsync();

    }

    /// <summary>
    /// Raised with a null sender and null args, so subscribers cannot use either.
    /// </summary>
    protected void RaiseConfirmationEvent()
    {
        if (ConfirmationClicked != null)
        {
            ConfirmationClicked.Invoke(null, null);
        }
    }


    /// <summary>
    /// Hardware back raises the confirmation event without calling UpdateStudentTestGradingStatus,
    /// so the DTO keeps its earlier statuses and student list.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        KeyboardEntries.Clear();
        DetachMarkHandlers();
        RaiseConfirmationEvent();
        return base.OnBackButtonPressed();
    }

    /// <summary>
    /// The overall status starts as AllStudentsGraded and drops to PendingGrading when any present
    /// student lacks marks. Worked cases: marks "8" give Graded, "N/A" gives NA, and empty marks
    /// for a present student give PendingGrading. Empty marks for a student who is absent with no
    /// reason, or who is already NA, fall through to Graded, because the else-if matches only the
    /// exact text "N/A".
    /// </summary>
    protected void UpdateStudentTestGradingStatus()
    {
        ViewModelRef.Status = StudentClassTestGradingStatus.AllStudentsGraded;

        var ConvertedList = StudentClassTestInfoDTOs.Cast<StudentClassTestInfoDTO>();
        foreach (var resultItem in ConvertedList)
        {
            //allow empty marks if student absent
            if (string.IsNullOrEmpty(resultItem.MarksAttained) && resultItem.TestGradingStatus != StudentClassTestGradingStatus.NA && resultItem.AttendanceStatus != StudentAttendanceStatus.StudentAttendanceState_AbsentNoReason)
            {
                resultItem.TestGradingStatus = StudentClassTestGradingStatus.PendingGrading;
                ViewModelRef.Status = StudentClassTestGradingStatus.PendingGrading;
            }
            else if (resultItem.MarksAttained == "N/A")
            {
                resultItem.TestGradingStatus = StudentClassTestGradingStatus.NA;
            }
            else
            {
                resultItem.TestGradingStatus = StudentClassTestGradingStatus.Graded;
            }
        }
        // The DTO receives the list in its current display order, which may differ from name order
        // after a column sort.
        ViewModelRef.StudentClassTestInfoDTOs = StudentClassTestInfoDTOs.Cast<StudentClassTestInfoDTO>().ToList();
    }

    /// <summary>
    /// Null, empty or "N/A" marks are never checked. Under GradedOutOf, non-numeric text or a value above
    /// TotalMarks (e.g. 12 when TotalMarks is 10) shows an alert and clears the entry; a negative
    /// value passes. Other schemes accept any text.
    /// </summary>
    private async Task CheckAndIssueWarning(object sender)
    {
        var dto = sender as StudentClassTestInfoDTO;

        bool errorState = false;
        if (string.IsNullOrEmpty(dto.MarksAttained) || dto.MarksAttained == "N/A")
        {
            return;
        }
        if (GradingScheme == ClassTestGradeScheme.GradedOutOf)
        {
            // TryParse uses the current culture, so the decimal separator follows the device
            // locale.
            if (!double.TryParse(dto.MarksAttained, out double actualMarksAttained))
            {
                errorState = true;
            }
            else
            {
                if (actualMarksAttained > TotalMarks)
                {
                    await DisplayAlert("Invalid Input", $"Marks cannot be higher than {TotalMarks}.", "Ok");
                    dto.MarksAttained = null;
                }
            }
        }

        if (errorState)
        {
            await DisplayAlert("Invalid Input", $"Marks should be of {GradingScheme.ToString()} type only.", "Ok");
            dto.MarksAttained = null;
        }
    }

    protected void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
	{

    }

    /// <summary>
    /// Only the ClassLevels scheme changes the list: every student's ProxyForGrade is reset to
    /// null. Under any other scheme the method returns at once.
    /// </summary>
    private static void SetGradeProxies(ClassTestGradeScheme scheme, List<StudentClassTestInfoDTO> studentTestList)
	{
        if (scheme != ClassTestGradeScheme.ClassLevels)
		{
            return;
		}

        foreach (StudentClassTestInfoDTO studentResult in studentTestList)
        {
			studentResult.ProxyForGrade = null;
        }
    }

    /// <summary>
    /// Returns the page and the student list, or null when there is no student list. The manual
    /// grading subclass is used only when a ClassTestViewModel is given, and only on that path is
    /// SubjectId copied onto the students. When displayPage is true, the title is set after the
    /// push.
    /// </summary>
    public static async Task<Tuple<StudentClassTestGradingPage,List<StudentClassTestInfoDTO>>?> FetchAndDisplayStudentsForGrading(ClassTestDetailDTO ViewModel,
                                                                                                                                                                                                                                            Object header,
                                                                                                                                                                                                                                            string dataTemplate,
                                                                                                                                                                                                                                            IHtmlDisplayEntity htmlDisplayEntity = null,
                                                                                                                                                                                                                                            ClassTestViewModel classTestViewModel = null,
                                                                                                                                                                                                                                            bool displayPage = true,
                                                                                                                                                                                                                                            string? title = null)
	{
        List<StudentClassTestInfoDTO>? studentTestList;
        // Students are fetched from the server only when the DTO holds none, so a list already on
        // the DTO is reused. The request path carries the grade id and current role, and is sent
        // with the stored JWT.
        if (ViewModel.StudentClassTestInfoDTOs == null || ViewModel.StudentClassTestInfoDTOs.Count == 0)
        {
            var Result = await StaticReferences.HttpCommsObject!.GetEntity<List<StudentClassTestInfoDTO>>($"ClassTests/GetStudentListForNewClassTest/" +
                                                                                                                                                                 $"{ViewModel.GradeSelectionDTO.CurrentGradeId}/" +
                                                                                                                                                                 $"{StaticReferences.CurrentRole}",
                                                                                                                                                                 StaticReferences.DataBase!.MainUserInfoAccount.JWTToken);
            studentTestList = Result.Object;

        }
		else
		{
			studentTestList = ViewModel.StudentClassTestInfoDTOs;
		}

        if (studentTestList != null)
        {
		    SetGradeProxies(ViewModel.GradingScheme, studentTestList);

            // The page gets a name-sorted copy, while the tuple returns studentTestList in its
            // original order. Both hold the same student objects.
            var order = studentTestList.OrderBy(s => s.Name);

            StudentClassTestGradingPage studentGradingPage;
            if (classTestViewModel == null)
            {
                studentGradingPage = new StudentClassTestGradingPage(ViewModel
                                                                                    , header   //this is for header
                                                                                    , dataTemplate);
            }
            else
            {
                studentGradingPage = new StudentClassTestManualGradingPage(classTestViewModel
                                                                                                                            , ViewModel
                                                                                                                            , header //this is for header
                                                                                                                            , dataTemplate
                                                                                                                            , htmlDisplayEntity);

                if (ViewModel.SubjectId.HasValue)
                {
                    foreach (var result in studentTestList)
                    {
                        result.SubjectId = ViewModel.SubjectId.Value;
                    }
                }

            }
            studentGradingPage.InitializeUI(order.Cast<object>().ToList());
            if (displayPage)
            {
                await Shell.Current.Navigation.PushModalAsync(studentGradingPage);
            }

            if (title != null)
            {
                studentGradingPage.TitleLabel.Text = title;
            }

            return Tuple.Create(studentGradingPage, studentTestList);
        }
		return null;
    }

	protected async void AscendingSortTapped(object sender, TappedEventArgs e)
	{
		if (originalList == null || originalList.Count == 0)
		{
			return;
		}

        // Column names come from the item with the most PropToNameMapping entries, so the widest
        // set of columns is offered. Every element must implement ISortableViewModel.
        var maxOccurance = originalList.Cast<ISortableViewModel>().OrderByDescending(o => o.PropToNameMapping.Count).First();
        var array = maxOccurance.GetSortColumnNames();

        var action = await DisplayActionSheet("Choose Column", "Cancel", null, array.ToArray());
        var res = action;
        // Choosing Cancel, or a null result from the sheet, leaves the list unchanged.
        if (res == "Cancel")
            return;

        if (res == null)
            return;

        // OrderBy is stable, so items with equal keys keep their originalList order. originalList
        // itself is never reordered, so each sort starts again from the initial name order.
        var Result = originalList.Cast<ISortableViewModel>().OrderBy(x => x.GetObjectForSorting(res)).Cast<object>().ToList();

        await AppHelper.RefreshCollection(StudentClassTestInfoDTOs, Result);
	}

    protected async void DescendingSortTapped(object sender, TappedEventArgs e)
    {
        if (originalList == null || originalList.Count == 0)
        {
            return;
        }

        var maxOccurance = originalList.Cast<ISortableViewModel>().OrderByDescending(o => o.PropToNameMapping.Count).First();
        var array = maxOccurance.GetSortColumnNames();

        var action = await DisplayActionSheet("Choose Column", "Cancel", null, array.ToArray());
        var res = action;
        if (res == "Cancel")
            return;

        if (res == null)
            return;

        // Same flow as the ascending handler, but in descending order.
        var Result = originalList.Cast<ISortableViewModel>().OrderByDescending(x => x.GetObjectForSorting(res)).Cast<object>().ToList();

        await AppHelper.RefreshCollection(StudentClassTestInfoDTOs, Result);
    }

    /// <summary>
    /// The pop is not awaited. Modal or plain navigation is chosen by whether the page is on the
    /// modal stack, and no grading status is computed.
    /// </summary>
    protected void BackImage_Tapped(object sender, TappedEventArgs e)
    {
        KeyboardEntries.Clear();
        DetachMarkHandlers();
        RaiseConfirmationEvent();
        
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            Shell.Current.Navigation.PopModalAsync();
        }
        else
        {
            Shell.Current.Navigation.PopAsync();
        }
        
    }

    #endregion

    #region "Interface Methods"
    /// <summary>
    /// Shows the blocker overlay and starts the indicator; UnFreezeUI reverses both.
    /// </summary>
    public void FreezeUI()
    {
        BlockerVerticalLayout.IsVisible = true;
        mainActivityIndicator.IsRunning = true;

    }

    public void UnFreezeUI()
    {
        BlockerVerticalLayout.IsVisible = false;
        mainActivityIndicator.IsRunning = false;
    }

    #endregion

    #region "Events"
    /// <summary>
    /// Like ConfirmationClicked, this event passes a null sender and null args.
    /// </summary>
    protected virtual void PrinterTapped(object sender, TappedEventArgs e)
	{
        if (PrinterTapEvent != null)
		{
			PrinterTapEvent(null, null);
		}
    }

    protected virtual void DeleteButtonTapped(object sender, TappedEventArgs e)
    {

    }

    #endregion
}
