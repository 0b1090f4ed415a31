using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.Interfaces;
using System.Collections.Generic;
using System.Linq;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.ViewModels.SubjectResult;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StudentSubjectResultFooterView : ContentView, IHtmlHeaderDisplayEntity
{
    public string TotalAssessmentMarksFraction { get; set; }
    public string TotalExamMarksFraction {  get; set; }

    public string TotalPercentage { get; set; }

    public StudentSubjectResultFooterView()
	{
		InitializeComponent();
	}

    public void ComputeStats(StudentTermResultViewModel studentTermResultViewModel)
    {
        var dtos = studentTermResultViewModel.SubjectResults;
        // Only Item4 of the helper's tuple is kept; it is what the footer label and the HTML
        // header show.
        TotalAssessmentMarksFraction = StudentHelper.GetFractionResult(dtos.Select(s => s.AssessmentMarksAttained).ToList()).Item4;
        TotalExamMarksFraction = StudentHelper.GetFractionResult(dtos.Select(s => s.ExamMarksAttained).ToList()).Item4;
        TotalPercentage = studentTermResultViewModel.MarksAttained;
        // BindingContext is set only after all three totals are assigned, because these properties
        // raise no change notifications; bindings read the values once when the context is set, so
        // a later ComputeStats call shows new totals only because BindingContext is cleared and
        // assigned again.
        BindingContext = null;
        BindingContext = this;
    }

    /// <summary>
    /// The trailing ", " on the first two entries separates the three headers when the lines are
    /// joined.
    /// </summary>
    public List<string> GetHtmlHeadersForDisplay() =>
        new() { $"Total Term Marks = {TotalAssessmentMarksFraction}, ", $"Total Exam Marks = {TotalExamMarksFraction}, ", $"Total % = {TotalPercentage}" };

    public void UpdateHeaderLabels(string label1 = null, string label2 = null)
    {
    }

}
