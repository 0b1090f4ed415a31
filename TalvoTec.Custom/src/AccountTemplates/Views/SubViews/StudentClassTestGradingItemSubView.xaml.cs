/*
 * Shows one student's class test entry as a row and lists, in HtmlColumns, the four names used to
 * fill its HTML table cells.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.Interfaces;
using System.Collections.Generic;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StudentClassTestGradingItemSubView : ContentView, IHtmlDisplayEntity
{
    private StudentClassTestInfoDTO ViewModel;

    public List<string> HtmlColumns { get; set; }

    public StudentClassTestGradingItemSubView()
	{
		InitializeComponent();
        // Set in the constructor, so every new instance starts with these four column names, in
        // the same order as the header labels.
        this.HtmlColumns =
        [
            "Name",
            "MarksAndGrade",
            "AttendanceStatusDisplay",
            "TestGradingStatusDisplay"
        ];

    }
}
