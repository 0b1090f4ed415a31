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

public partial class StudentAssessmentHistoryItemSubView : ContentView, IHtmlDisplayEntity
{
    StudentClassTestInfoDTO ViewModel;

    public List<string> HtmlColumns { get; set; }

    public StudentAssessmentHistoryItemSubView()
	{
        InitializeComponent();
        // No date column here, because this card shows only name and marks. "MarksAndGrade" names
        // the single column holding both the MarksAttained and ResultGrade labels.
        HtmlColumns = new() { "Name", "MarksAndGrade" };
    }
}
