/*
 * Shows a read-only list of result, attendance or similar view models and turns that list into
 * printable HTML. The constructor sets the item template, the header and footer views and the
 * grade mapping. InitializeUI assigns grades to each item, then UpdateUI refills the bound
 * collection and keeps the snapshot that the sort handlers reorder. On print, the app policy and
 * the first item's runtime type choose a template type. CreateHtmlTable then builds a table, which
 * is either posted to a server template endpoint or wrapped by GenerateHtml and posted as a
 * temporary file, and the returned location opens in an external browser.
 */
using TalvoTec.Custom.ViewModels.SubjectResult;
using TalvoTec.Custom.ViewModels.Attendance;
using ModelsSharedProject.DataModels.Interfaces;
using System.Collections.ObjectModel;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Result;
using ModelsSharedProject.DataModels.DTOs;
using TalvoTec.Custom.AccountTemplates.Helpers;
using System.Net;

namespace TalvoTec.Custom.Pages.SubPages;

public partial class StudentClassTestGradingReadOnlyPage : ContentPage
{
    /// <summary>
    /// CreateHtmlTable writes this exact text and UpdateTableTags splits on it, so both depend on
    /// it staying identical.
    /// </summary>
    private static string tableStartTag = "<table style=\"width:100%\">";
    private static string tableEndTag = "</table>";
    /// <summary>
    /// This tag replaces the full-width tag before a table goes to the template endpoints; nothing
    /// in this class fills in the "&lt;className&gt;" text.
    /// </summary>
    private static string tableStartTagWithGenericClassName = "<table class=\"<className>\">";
    public event EventHandler? PrinterTapEvent;
    public event EventHandler? CollectionScrolledEvent;

    /// <summary>
    /// When this is null, InitializeUI reads a mapping from each item by reflection instead.
    /// </summary>
    List<GradeMap> OrderedGradeMaps;
    /// <summary>
    /// The same instance stays bound as ItemsSource; updates and sorts refill it through
    /// AppHelper.RefreshCollection rather than assigning a new collection.
    /// </summary>
    ObservableCollection<object> StudentClassTestInfoDTOs = new ObservableCollection<object>();
    IHtmlDisplayEntity HtmlDisplayEntity;
    IHtmlHeaderDisplayEntity HtmlHeaderDisplayEntity;
    IHtmlHeaderDisplayEntity HtmlFooterDisplayEntity;
    /// <summary>
    /// Used only when printing subject results, where it is cast to StudentTermResultViewModel to
    /// supply the print details.
    /// </summary>
    object? HostObject;
	public StudentClassTestGradingReadOnlyPage(string pageTitle,string dataTemplate, IHtmlDisplayEntity displayView, object header, string gradeMapping, object footer = null, object hostObject = null)
	{
		InitializeComponent();
        OrderedGradeMaps = GradeMap.GetOrderedGradeMaps(gradeMapping);
        StudentsListView.ItemsSource = StudentClassTestInfoDTOs;
		// A null name clears the template; otherwise the name is looked up as a key in the
		// application resources and cast to DataTemplate.
		StudentsListView.ItemTemplate = dataTemplate == null ? null :(DataTemplate)Application.Current.Resources[dataTemplate];
        // A header that is not a ContentView leaves the header area empty, though it can still
        // serve as the HTML header source below.
        Header.Content = header as ContentView;
        Footer.Content = footer as ContentView;
        HostObject = hostObject;
        HtmlDisplayEntity = displayView;
        TitleLabel.Text = pageTitle;
        // Without a display entity there are no columns to print, so the printer icon is hidden.
        if(HtmlDisplayEntity == null)
        {
            PrinterImage.IsVisible = false;
        }
        try
        {
            // A header that does not implement the interface gives null, and CreateHtmlTable then
            // asks the first row for header names.
            HtmlHeaderDisplayEntity = header as IHtmlHeaderDisplayEntity;
        }
        catch (Exception)
        {
            HtmlHeaderDisplayEntity = null;
        }
        try
        {
            // With no footer entity, the printed table gets no bold footer paragraph.
            HtmlFooterDisplayEntity = footer as IHtmlHeaderDisplayEntity;
        }
        catch (Exception)
        {
            HtmlFooterDisplayEntity = null;
        }
    }

    /// <summary>
    /// Every item must implement IGradableResult, or the Cast throws while enumerating; grades are
    /// set on the items in place before they are shown.
    /// </summary>
    public async void InitializeUI(List<object> studentInfoList)
    {
        originalList = studentInfoList.ToList();
        foreach(IGradableResult resUI in studentInfoList.Cast<IGradableResult>())
        {
            if(OrderedGradeMaps == null)
            {
                // Picks the first public property whose name contains "GradeMapping" and parses
                // its string value, so each item can carry its own mapping; items without such a
                // property get no grade set.
                var result = resUI.GetType().GetProperties().Where(p => p.Name.Contains("GradeMapping")).FirstOrDefault();
                if (result != null)
                {
                    List<GradeMap> gradeMapping = GradeMap.GetOrderedGradeMaps(result.GetValue(resUI)?.ToString());
                    GradeMap.SetResultGrade(resUI, gradeMapping);
                }
            }
            else
            {
                GradeMap.SetResultGrade(resUI, OrderedGradeMaps);
            }
            
        }
        UpdateUI(studentInfoList);
    }

    /// <summary>
    /// Replaces the sort snapshot and the displayed items with the given list, in the given order.
    /// </summary>
    public async void UpdateUI(List<object> studentInfoList)
    {
        originalList = studentInfoList.ToList();
        await AppHelper.RefreshCollection(StudentClassTestInfoDTOs, studentInfoList);
    }

    private async void BackButtonClicked(object? sender, EventArgs e)
    {
        // The page can be shown modally or pushed, so it closes itself the same way it was opened.
        if(Shell.Current.Navigation.ModalStack.Contains(this))
            await Shell.Current.Navigation.PopModalAsync();
        else
            await Shell.Current.Navigation.PopAsync();

    }

    /// <summary>
    /// The sort handlers read this list but never write it, so each sort starts from the order last
    /// passed to InitializeUI or UpdateUI rather than from a previous sort.
    /// </summary>
    List<object> originalList;
    private async void AscendingSortTapped(object? sender, TappedEventArgs e)
    {
        if (originalList == null || originalList.Count == 0)
            return;
        // The column names come from the item with the most entries in PropToNameMapping, so the
        // sheet offers the widest set of columns; every item must be an ISortableViewModel.
        var members = originalList.OrderByDescending(o => (o as ISortableViewModel).PropToNameMapping.Count).Cast<ISortableViewModel>().First().GetSortColumnNames();
        var res = await DisplayActionSheet("Choose Column", "Cancel", null, members.ToArray());

        // The sheet returns the cancel text when Cancel is chosen, or null when it is dismissed.
        if (res == "Cancel" || res == null)
            return;

        mainActivityIndicator.IsRunning = true;
        // OrderBy is a stable sort, so items with equal sort values keep their snapshot order.
        await AppHelper.RefreshCollection(StudentClassTestInfoDTOs,
                originalList.Cast<ISortableViewModel>()
        .OrderBy(x => x.GetObjectForSorting(res)).Cast<object>().ToList());
        // The indicator stays on for one second after the refresh.
        await Task.Delay(1000);
        mainActivityIndicator.IsRunning = false;
    }

    /// <summary>
    /// Mirrors AscendingSortTapped but orders by the chosen column from high to low.
    /// </summary>
    private async void DescendingSortTapped(object? sender, TappedEventArgs e)
    {
        if (originalList == null || originalList.Count == 0)
            return;

        var members = originalList.OrderByDescending(o => (o as ISortableViewModel).PropToNameMapping.Count).Cast<ISortableViewModel>().First().GetSortColumnNames();
        var res = await DisplayActionSheet("Choose Column", "Cancel", null, members.ToArray());

        if (res == "Cancel" || res == null)
            return;

        mainActivityIndicator.IsRunning = true;
        await AppHelper.RefreshCollection(StudentClassTestInfoDTOs,
                originalList.Cast<ISortableViewModel>()
        .OrderByDescending(x => x.GetObjectForSorting(res)).Cast<object>().ToList());
        await Task.Delay(1000);
        mainActivityIndicator.IsRunning = false;
    }

    private async void PrinterTapped(object? sender, TappedEventArgs e)
    {
        if (StudentClassTestInfoDTOs.Count == 0)
            return;

        mainActivityIndicator.IsRunning = true;

        // Subscribers are told about the tap, with null sender and args, before any print choice
        // is made.
        if (PrinterTapEvent != null)
            PrinterTapEvent(null, null);

        string res = null;
        PrintTemplateTypes printTemplateType = PrintTemplateTypes.Default;
        // Without a result template, the print details carry only the page title.
        PrintingHelperDto printingHelperDto = new PrintingHelperDto() { TermNumber = this.TitleLabel.Text};

        if (StaticReferences.CurrentlySelectedAppPolicy.UseResultPrintTemplate)
        {
            printTemplateType = PrintTemplateTypes.PrintResultTemplateForAll;
        }

        // The exact runtime type of the first item decides the print path for the whole list;
        // subclasses do not match.
        if (StudentClassTestInfoDTOs[0].GetType() == typeof(StudentTermResultViewModel))
        {
            res = await Shell.Current.DisplayActionSheet("Choose Type", "Cancel", null, "Current View", "Detailed Result");
            if (res == "Cancel" || res == null)
            {
                mainActivityIndicator.IsRunning = false;
                return;
            }
            // With the policy on, "Current View" gives ForSelected with class and session details,
            // while "Detailed Result" gives ForIndividual with the title-only details; with the
            // policy off, Default stays in place.
            if (StaticReferences.CurrentlySelectedAppPolicy.UseResultPrintTemplate)
            {

                StudentTermResultViewModel resViewModel = StudentClassTestInfoDTOs[0] as StudentTermResultViewModel;
                string gradeName = resViewModel.GradeName;
                // The session reads as the term's display name, a dash and the result year.
                string session = $"{resViewModel.SchoolTerm.GetDisplayNameFromEnumValue()} - {resViewModel.ResultYear}";

                //? If currentView, print currentView result as is with resultTemplate
                if (res == "Current View")
                {
                    printTemplateType = PrintTemplateTypes.PrintResultTemplateForSelected;
                    printingHelperDto = new PrintingHelperDto()
                    {
                        ClassName = gradeName,
                        Session = session,
                        TermNumber = this.TitleLabel.Text,
                    };
                }
                else
                {
                    printTemplateType = PrintTemplateTypes.PrintResultTemplateForIndividual;
                }
            }
        }
        else if(StudentClassTestInfoDTOs[0].GetType() == typeof(AttendanceMonthlyAnalyticsItemViewModel))
        {
            // Only an admin viewing staff attendance is offered the time-log choice; everyone else
            // leaves res null, which prints the current view.
            if (StaticReferences.IsCurrentRoleAnAdminRole && (StudentClassTestInfoDTOs[0] as AttendanceMonthlyAnalyticsItemViewModel).IsStaffAttendance)
            {
                res = await Shell.Current.DisplayActionSheet("Choose Type", "Cancel", null, "Current View", "Staff Time Logs");
                if (res == "Cancel" || res == null)
                {
                    mainActivityIndicator.IsRunning = false;
                    return;
                }
            }
        }
        else if(StudentClassTestInfoDTOs[0].GetType() == typeof(StudentSubjectResultViewModel))
        {
            if (StaticReferences.CurrentlySelectedAppPolicy.UseResultPrintTemplate && HostObject != null)
            {
                printTemplateType = PrintTemplateTypes.PrintResultTemplateForIndividual;
                printingHelperDto = GetPrintingHelperDtoFromStudentTermResult(HostObject as StudentTermResultViewModel);
            }
        }

        // A null res means no sheet was shown, so the current view is printed.
        if (res == null || res == "Current View")
        {
            PresentHtmlOptionsForPrinting(StudentClassTestInfoDTOs, HtmlDisplayEntity, HtmlHeaderDisplayEntity, HtmlFooterDisplayEntity, this.TitleLabel.Text, printTemplateType, printingHelperDto);
        }
        else if (res == "Detailed Result")
        {
            PresentHtmlOptionsForPrintingDetailedStudentTermResults(StudentClassTestInfoDTOs, this.TitleLabel.Text, printTemplateType, printingHelperDto);
        }
        else //res is Staff Time Logs
        {
            // Each staff row becomes a time-log model whose month comes from its first attendance
            // entry, so every row needs at least one entry.
            List<object> data = StudentClassTestInfoDTOs.Cast<AttendanceMonthlyAnalyticsItemViewModel>().Select(a => new StaffAttendanceTimeLogMonthlyViewModel() { StaffMemberName = a.StudentName, TimeLogMonthAndYear = a.AttendanceInfoViewModels[0].DateTime, MonthlyAttendanceInfos = a.AttendanceInfoViewModels }).Cast<object>().ToList();
            // The first converted row doubles as the display entity, so its columns define the
            // table for all rows.
            PresentHtmlOptionsForPrinting(new ObservableCollection<object>(data), data[0] as StaffAttendanceTimeLogMonthlyViewModel, null, null, this.TitleLabel.Text, printTemplateType, printingHelperDto);
        }

        // Keeps the indicator running for two seconds after printing starts.
        await Task.Delay(2000);

        mainActivityIndicator.IsRunning = false;
    }

    /// <summary>
    /// Builds the complete printable document for the currently displayed items.
    /// </summary>
    private string GetHtml()
    {
        return GenerateHtml(CreateHtmlTable(this.StudentClassTestInfoDTOs,this.HtmlDisplayEntity,this.HtmlHeaderDisplayEntity,this.HtmlFooterDisplayEntity,this.TitleLabel.Text));
    }

    /// <summary>
    /// Returns only the table fragment, without the document wrapper, so it can be embedded
    /// elsewhere.
    /// </summary>
    public string GetHtmlTable()
    {
        return CreateHtmlTable(this.StudentClassTestInfoDTOs, this.HtmlDisplayEntity, this.HtmlHeaderDisplayEntity, this.HtmlFooterDisplayEntity, this.TitleLabel.Text);
    }

    /// <summary>
    /// Template types go to the server first; if the reply has no object or the call throws, the
    /// plain HTML version is sent as a temporary file, so a printout is still produced.
    /// </summary>
    public static async void PresentHtmlOptionsForPrinting(ObservableCollection<object> TableData, IHtmlDisplayEntity htmlDisplayEntity, IHtmlHeaderDisplayEntity htmlHeaderDisplayEntity, IHtmlHeaderDisplayEntity htmlFooterDisplayEntity, string title, PrintTemplateTypes printTemplateType, PrintingHelperDto printingHelperDto)
    {
        string body = CreateHtmlTable(TableData,htmlDisplayEntity,htmlHeaderDisplayEntity,htmlFooterDisplayEntity, title);
        //? Handles Rendering from Template
        if(printTemplateType == PrintTemplateTypes.PrintResultTemplateForAll
            || printTemplateType == PrintTemplateTypes.PrintResultTemplateForSelected 
            || printTemplateType == PrintTemplateTypes.PrintResultTemplateForIndividual)
        {
            try
            {
                // The template endpoint receives only the table, without the heading and footer.
                body = UpdateTableTags(body);
                var res = await StaticReferences.HttpCommsObject.PostEntityGetEntity<TempLocationDTO, TempLocationDTO>(
                    new TempLocationDTO() { 
                        Data = body,
                        PrintingHelperDto = printingHelperDto,
                        FileExtension = "html"},
                    "Schools/GetResultTemplate/" + $"{StaticReferences.CurrentlySelectedAppPolicy.BranchId}/" + $"{printTemplateType}",
                    StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

                if (res.Object != null)
                {
                    await AppUtilities.OpenRemoteFileInExternalBrowser(res.Object.Data);
                }
                else
                {
                    //? Default preservation of result printing.
                    await OpenHtmlViewOptions(GenerateHtml(body));
                }
            }
            catch (Exception)
            {
                //? Default preservation of result printing.
                await OpenHtmlViewOptions(GenerateHtml(body));
            }
        }
        else //! Default, Non-result printing.
        {
            await OpenHtmlViewOptions(GenerateHtml(body));
        }

    }

    /// <summary>
    /// This method is used to fix the tag issue that terrorises this system(table tag only)
    /// </summary>
    private static string UpdateTableTags(string body)
    {
        // CreateHtmlTable output splits into [heading part, rows, footer part], so index 1 holds
        // the rows. For example, "<div…><h2>T</h2>" + start tag + "<tr>…</tr>" + end tag + "<br>…"
        // yields the rows as the middle piece. This relies on non-empty text before the table,
        // which the div and heading always supply.
        var bodyParts = body.Split(new[] { tableStartTag, tableEndTag }, StringSplitOptions.RemoveEmptyEntries);
        // Wraps the rows again in a single table and swaps the tag for the class-attribute one.
        body = tableStartTag + bodyParts[1] + tableEndTag;
        body = body.Replace(tableStartTag, tableStartTagWithGenericClassName);
        return body;
    }

    public static async void PresentHtmlOptionsForPrintingDetailedStudentTermResults(ObservableCollection<object> TableData, string title, PrintTemplateTypes printTemplateType, PrintingHelperDto printingHelperDto)
    {
        // Only the individual template type is sent to the detailed-results endpoint; every other
        // type prints the plain tables.
        if (printTemplateType == PrintTemplateTypes.PrintResultTemplateForIndividual)
        {
            try
            {
                // One request entry is built per student, and each item must be a
                // StudentTermResultViewModel.
                var data = PrepareDataForTemplateBasedDetailedResult(TableData);

                var res = await StaticReferences.HttpCommsObject.PostEntityGetEntity<List<TempLocationDTO>, TempLocationDTO>(
                    data,
                    "Schools/GetDetailedStudentResultsOnTemplates/" + $"{StaticReferences.CurrentlySelectedAppPolicy.BranchId}",
                    StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

                if (res.Object != null)
                {
                    await AppUtilities.OpenRemoteFileInExternalBrowser(res.Object.Data);
                }
                else
                {
                    //? Default preservation of result printing.
                    await PrepareFallBackDetailedResult(TableData);
                }
            }
            catch (Exception)
            {
                //? Default preservation of result printing.
                await PrepareFallBackDetailedResult(TableData);
            }
        }
        else //! Default, Non-result printing.
        {
            await PrepareFallBackDetailedResult(TableData);
        }
    }

    private static List<TempLocationDTO> PrepareDataForTemplateBasedDetailedResult(ObservableCollection<object> TableData)
    {
        List<TempLocationDTO> tempLocationDTOs = new List<TempLocationDTO>();
        foreach (var item in TableData.Cast<StudentTermResultViewModel>())
        {
            //? Generate Print details
            PrintingHelperDto printingHelperDto = GetPrintingHelperDtoFromStudentTermResult(item);

            //? Generate html data
            string body = item.GetHtmlTable();
            // Each student's table is trimmed to the bare table, the same way as in the
            // single-table template path.
            body = UpdateTableTags(body);
            TempLocationDTO tempLocationDTO = new TempLocationDTO()
            {
                Data = body,
                PrintingHelperDto = printingHelperDto,
                FileExtension = "html"
            };

            tempLocationDTOs.Add(tempLocationDTO);
        }
        return tempLocationDTOs;
    }

    /// <summary>
    /// A footer view is created only to reuse ComputeStats for the assessment, exam and percentage
    /// totals; it is never displayed.
    /// </summary>
    private static PrintingHelperDto GetPrintingHelperDtoFromStudentTermResult(StudentTermResultViewModel resModel)
    {
        string gradeName = resModel.GradeName;
        string session = $"{resModel.SchoolTerm.GetDisplayNameFromEnumValue()} - {resModel.ResultYear}";
        StudentSubjectResultFooterView studentSubjectResultFooterView = new StudentSubjectResultFooterView();
        studentSubjectResultFooterView.ComputeStats(resModel);
        // The result title fills TermNumber, so each student's template gets its own title rather
        // than the page title.
        var resultTitle = resModel.GetResultTitle(true);

        PrintingHelperDto printingHelperDto = new PrintingHelperDto()
        {
            ClassName = gradeName,
            Session = session,
            TermNumber = resultTitle,
            StudentId = resModel.StudentId,
            TermMarksTotal = studentSubjectResultFooterView.TotalAssessmentMarksFraction,
            ExamMarksTotal = studentSubjectResultFooterView.TotalExamMarksFraction,
            OverallTotal = studentSubjectResultFooterView.TotalPercentage
        };
        return printingHelperDto;
    }

    /// <summary>
    /// Joins every student's table into one document, so the students print together from a single
    /// temporary file.
    /// </summary>
    private static async Task PrepareFallBackDetailedResult(ObservableCollection<object> TableData)
    {
        string body = "";
        foreach (var item in TableData.Cast<StudentTermResultViewModel>())
        {
            var ress = item.GetHtmlTable().Replace(tableStartTag, tableStartTagWithGenericClassName);
            // Tables are appended as each item produces them, keeping the full-width table tag.
            body += item.GetHtmlTable();
        }
        await OpenHtmlViewOptions(GenerateHtml(body));
    }

    /// <summary>
    /// The page calls window.print on load. Each no-page-break block forces a page break after it,
    /// so each table block ends its page, and thead and tfoot repeat on every printed page.
    /// </summary>
    public static string GenerateHtml(string body)
    {
        // Line endings are changed to CRLF only in the fixed head and style text; the body is
        // appended unchanged.
        var html = "<!DOCTYPE html>\n<html><head>" + @"
                                <script type=""text/javascript"">
                                    window.onload = function() {
                                        window.print();
                                    };
                                </script>
                            </head><style>table,th,td {border:1px solid black; text-align: center;} @media print {
                                    .no-page-break {
                                        page-break-inside: avoid;
                                        page-break-before: avoid;
                                        page-break-after: always;
                                    }
                                    table {
                                        page-break-inside: avoid;
                                    }
                                    tr {
                                        page-break-inside: avoid;
                                        page-break-after: auto;
                                    }
                                    thead {
                                        display: table-header-group;
                                    }
                                    tfoot {
                                        display: table-footer-group;
                                    }
                                }</style><body>".Replace("\r\n", "\n").Replace("\n", "\r\n") + body + "</body>\n</html>";
        return html;
    }

    /// <summary>
    /// When no header entity is given, the header names come from the first row, so TableData must
    /// not be empty. The title is HTML-encoded, but header names, cells and footer lines are
    /// inserted as given.
    /// </summary>
    private static string CreateHtmlTable(ObservableCollection<object> TableData, IHtmlDisplayEntity htmlDisplayEntity, IHtmlHeaderDisplayEntity htmlHeaderDisplayEntity, IHtmlHeaderDisplayEntity htmlFooterDisplayEntity, string title)
    {
        List<string> headerVals = htmlDisplayEntity.HtmlColumns;
        List<string> headers = null;
        List<string> footers = null;
        if (htmlHeaderDisplayEntity == null)
        {
            headers = (TableData[0] as IHtmlRenderingViewModel).GetHtmlHeadersForDisplay(htmlDisplayEntity.HtmlColumns);
        }
        else
        {
            headers = htmlHeaderDisplayEntity.GetHtmlHeadersForDisplay();
        }
        if(htmlFooterDisplayEntity != null)
        {
            footers = htmlFooterDisplayEntity.GetHtmlHeadersForDisplay();
        }
        string body = "";
        body += "<div class=\"no-page-break\">";
        body += $"<h2>{WebUtility.HtmlEncode(title)}</h2>\n";
        body += tableStartTag;
        body += "<tr>";
        // Each header name becomes a th cell in one header row.
        body += string.Join("", headers.Select(h => "<th>" + h + "</th>\n"));
        body += "</tr>";

        foreach (var item in TableData)
        {
            // Each row produces its own markup for the column list, so every item must implement
            // IHtmlRenderingViewModel.
            body += (item as IHtmlRenderingViewModel).GetHtmlForDisplay(headerVals) + "\n";
        }
        body += tableEndTag + "\n<br>";
        if (footers != null)
        {
            body += "<p style=\"font-size: 16px;font-weight: bold;margin: 0; padding: 0; line-height: 1.2;\">";
            // Footer lines are joined with line breaks inside a single bold paragraph below the
            // table.
            body += string.Join("<br>", footers);
            body += "</p>";
        }
        body += "<br>";
        body += "</div>";
        return body;
    }

    /// <summary>
    /// Uploads the HTML as a temporary file and opens the returned location; when the reply has no
    /// object, nothing is opened.
    /// </summary>
    private static async Task OpenHtmlViewOptions(string html)
    {
        var res = await StaticReferences.HttpCommsObject.PostEntityGetEntity<TempLocationDTO, TempLocationDTO>
            (new TempLocationDTO() { Data = html,FileExtension = "html"},
            "Helper/CreateTempFile",
            StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        if(res.Object != null)
            await AppUtilities.OpenRemoteFileInExternalBrowser(res.Object.Data);
    }

    /// <summary>
    /// Passes scroll events on to subscribers, with the page as sender.
    /// </summary>
    private void OnCollectionScrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        if (CollectionScrolledEvent != null)
            CollectionScrolledEvent.Invoke(this, e);
    }
}
