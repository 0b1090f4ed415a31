/*
 * Combines one student's per-term results for a subject into a final result row. FinalizeResult
 * must run after TermResults is filled. It copies the student's identity from the first term
 * entry, flags and copies the marks of each term present, and sets MarksAttained to the average of
 * the numeric term marks. GetHtmlForDisplay then emits one table row from those fields. The
 * DisplaySubjectResults command lets the user pick one of the terms and opens that term's detailed
 * result.
 */
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.Pages.SubPages;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.ViewModels;
using System.ComponentModel.DataAnnotations;

namespace TalvoTec.Custom.ViewModels.SubjectResult;

public class StudentFinalResultViewModel : StudentTermResultViewModel
{
    /// <summary>
    /// Per-term results for the same student; FinalizeResult and the command both read from it, so
    /// it must be set before either runs.
    /// </summary>
    private List<StudentTermResultViewModel> _TermResults;
    /// <summary>
    /// Set by FinalizeResult to mark which terms have an entry; they decide which term cells
    /// GetHtmlForDisplay emits.
    /// </summary>
    private bool _IsTerm1Result;
    private bool _IsTerm2Result;
    private bool _IsTerm3Result;
    /// <summary>
    /// Marks copied from the matching term entry by FinalizeResult; null when that term has no
    /// entry.
    /// </summary>
    private string _Term1MarksAttained;
    private string _Term2MarksAttained;
    private string _Term3MarksAttained;

    public List<StudentTermResultViewModel> TermResults
    {
        get { return _TermResults; }
        set 
        { 
            _TermResults = value; 
            OnPropertyChanged(nameof(TermResults)); 
        }
    }

    public bool IsTerm1Result
    {
        get { return _IsTerm1Result; }
        set 
        {
            _IsTerm1Result = value; 
            OnPropertyChanged(nameof(IsTerm1Result));
        }
    }

    public bool IsTerm2Result
    {
        get { return _IsTerm2Result; }
        set 
        {
            _IsTerm2Result = value; 
            OnPropertyChanged(nameof(IsTerm2Result));
        }
    }

    public bool IsTerm3Result
    {
        get { return _IsTerm3Result; }
        set 
        {
            _IsTerm3Result = value; 
            OnPropertyChanged(nameof(IsTerm3Result));
        }
    }

    [Display(Name ="Term 1")]
    public string Term1MarksAttained
    {
        get { return _Term1MarksAttained; }
        set 
        {
            _Term1MarksAttained = value; 
            OnPropertyChanged(nameof(Term1MarksAttained));
        }
    }

    [Display(Name = "Term 2")]
    public string Term2MarksAttained
    {
        get { return _Term2MarksAttained; }
        set 
        {
            _Term2MarksAttained = value; 
            OnPropertyChanged(nameof(Term2MarksAttained));
        }
    }

    [Display(Name = "Term 3")]
    public string Term3MarksAttained
    {
        get { return _Term3MarksAttained; }
        set 
        {
            _Term3MarksAttained = value; 
            OnPropertyChanged(nameof(Term3MarksAttained));
        }
    }





    public StudentFinalResultViewModel()
    {
        // Replaces the command the base constructor assigned, so tapping a final result asks which
        // term to open instead of opening one term directly.
        DisplaySubjectResults = new  Command(async () =>
        {

			IsBusy = true;


			// Display names come from the current app policy; Distinct drops repeats when two
			// entries map to the same name.
			var terms = TermResults.Select(t=> AccountTemplates.StaticReferences.CurrentlySelectedAppPolicy.GetDisplayNameForGivenSchoolTerm(t.SchoolTerm)).Distinct().ToArray();

			string SelectedTerm = await Shell.Current.DisplayActionSheet("Choose Term", "Cancel", null, terms);

			// The sheet returns null when dismissed and the cancel text when Cancel is tapped;
			// both end here, and IsBusy is cleared here because the reset further down is skipped.
			if(SelectedTerm == null || SelectedTerm == "Cancel")
			{
                IsBusy = false;
				return;
			}

            // Matches by display name rather than by term value, so the first entry whose name
            // equals the chosen text is the one opened.
            var FoundTermResult = TermResults.Where(tt => AccountTemplates.StaticReferences.CurrentlySelectedAppPolicy.GetDisplayNameForGivenSchoolTerm(tt.SchoolTerm) == SelectedTerm).FirstOrDefault();

            await FoundTermResult.ShowTermResult();

            IsBusy = false;
        }, () => { return true; });
    }

    /// <summary>
    /// Cells follow ClassFinalResultHeaderView's headers: name, the marks of each term the student
    /// has, marks with grade, then position.
    /// </summary>
    public override string GetHtmlForDisplay(List<string> targetColumns)
    {
        // Example: with Term1 and Term3 present the row is Name, Term1 marks, Term3 marks,
        // MarksAndGrade, PositionAttained; a missing term adds no cell at all, not an empty one.
        List<string> columns = [Name];
        if (IsTerm1Result) columns.Add(Term1MarksAttained);
        if (IsTerm2Result) columns.Add(Term2MarksAttained);
        if (IsTerm3Result) columns.Add(Term3MarksAttained);
        columns.Add(MarksAndGrade);
        columns.Add(PositionAttained.ToString());
        return "<tr>\n" + string.Concat(columns.Select(col => "\t<td>" + col + "</td>\n")) + "</tr>";
    }

    public bool ContainsTerm(SchoolTermNumber? term)
    {
        // Equality test on each entry's SchoolTerm; false when no entry matches.
        return this.TermResults.Any(t => t.SchoolTerm == term);
    }

    public void FinalizeResult()
    {
        // Expects at least one entry; identity comes from the first, so all entries are taken to
        // belong to the same student.
        this.StudentId = TermResults[0].StudentId;
        this.Name = TermResults[0].Name;

        this.IsTerm1Result = TermResults.Any(t => t.SchoolTerm == SchoolTermNumber.Term1);
        this.IsTerm2Result = TermResults.Any(t => t.SchoolTerm == SchoolTermNumber.Term2);
        this.IsTerm3Result = TermResults.Any(t => t.SchoolTerm == SchoolTermNumber.Term3);

        // FirstOrDefault with ?. yields null for a missing term; with duplicate entries for a term
        // only the first one's marks are copied.
        Term1MarksAttained = TermResults.Where(t => t.SchoolTerm == SchoolTermNumber.Term1).FirstOrDefault()?.MarksAttained;
        Term2MarksAttained = TermResults.Where(t => t.SchoolTerm == SchoolTermNumber.Term2).FirstOrDefault()?.MarksAttained;
        Term3MarksAttained = TermResults.Where(t => t.SchoolTerm == SchoolTermNumber.Term3).FirstOrDefault()?.MarksAttained;

        // Keeps only entries whose marks parse as a number, in their existing order, so text marks
        // are left out of the average rather than counted as zero.
        List<StudentTermResultViewModel> termResultsOrderedByNumberDesc = TermResults.Where(t=> double.TryParse(t.MarksAttained, out _)).ToList();

        if (termResultsOrderedByNumberDesc.Count == 0)
        {
            // With no numeric marks at all, the final mark is the text N/A.
            MarksAttained = "N/A";
            return;
		}
		// Example: term marks 60, 75 and one non-numeric entry average to 67.5, shown as 67.50
		// with two decimals.
		MarksAttained = termResultsOrderedByNumberDesc.Select(t => Convert.ToDouble(t.MarksAttained)).Average().ToString("N2");
		
    }
    
}
