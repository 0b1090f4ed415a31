/*
 * A content view for a student class-test item that builds its layout, then lists the ordered
 * column names it exposes through IHtmlDisplayEntity.
 */
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Interfaces;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StudentAnalyticsInspectionItemSubView : ContentView, IHtmlDisplayEntity
{
    StudentClassTestInfoDTO ViewModel;

    public List<string> HtmlColumns { get; set; }

    public StudentAnalyticsInspectionItemSubView()
	{
        InitializeComponent();
        // nameof(DateTime) yields the literal "DateTime", so the columns run "DateTime", "Name",
        // "MarksAndGrade" in that order.
        HtmlColumns = new() { nameof(DateTime), "Name", "MarksAndGrade" };
    }
}
