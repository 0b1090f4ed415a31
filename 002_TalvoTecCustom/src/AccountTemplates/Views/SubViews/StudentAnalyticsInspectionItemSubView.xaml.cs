using System.Collections.Generic;
using TalvoTec.Model;
using ModelsSharedProject.Model;
using ModelsSharedProject.Database;
using ModelsSharedProject.DataModels.Extensions;
using ModelsSharedProject.DataModels.Interfaces;
using ModelsSharedProject.AppModels.InformationModels.ResponseModels;
using ModelsSharedProject.AppExtensions;
using ModelsSharedProject.Database.Statics;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.Models.Common;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StudentAnalyticsInspectionItemSubView : ContentView, IHtmlDisplayEntity
{
    StudentClassTestInfoDTO ViewModel;

    /// <summary>
    /// One entry per exported column, in display order.
    /// </summary>
    public List<string> HtmlColumns { get; set; }

    public StudentAnalyticsInspectionItemSubView()
	{
        InitializeComponent();
        // nameof(DateTime) yields "DateTime", the same name the date label binds to. The order
        // follows the grid columns: date, name, then marks and grade, which share one column.
        HtmlColumns = new() { nameof(DateTime), "Name", "MarksAndGrade" };
    }
}
