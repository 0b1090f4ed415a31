/*
 * A content view for a student assessment-history item that builds its layout, then exposes its
 * ordered column names through IHtmlDisplayEntity.
 */
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Interfaces;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StudentAssessmentHistoryItemSubView : ContentView, IHtmlDisplayEntity
{
    StudentClassTestInfoDTO ViewModel;

    public List<string> HtmlColumns { get; set; }

    public StudentAssessmentHistoryItemSubView()
	{
        InitializeComponent();
        // Unlike the analytics item view, this list has no "DateTime" column, only the name and
        // marks.
        HtmlColumns = new() { "Name", "MarksAndGrade" };
    }
}
