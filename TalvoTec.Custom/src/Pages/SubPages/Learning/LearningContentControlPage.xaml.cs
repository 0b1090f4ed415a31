/*
 * Builds and shows a tree of learning content (grade, subject, chapter, series, tutorial, slide)
 * for a chosen school branch, bound to mainGradesCollection. PreloadData drives the load: it asks
 * the user for a school, fetches the structure for that school and grade, optionally prunes it,
 * fills the change tracker and binds the result sorted by grade number. In question-creator mode
 * RemoveUnwantedGradesAndSubjects keeps only the target grade and subject and links each node to
 * its parent. It then leaves enabled only the slides used by the assignment and their ancestors.
 * The public getters read back whatever PreloadData last bound.
 */
using System.Collections.ObjectModel;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.Learning;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using Microsoft.AspNetCore.SignalR.Client;
using TalvoTec.Custom.Pages.Home;
using Plugin.Maui.Audio;
using TalvoTec.Custom.AccountTemplates;
using Application = Microsoft.Maui.Controls.Application;

namespace TalvoTec.Custom.Pages.SubPages.Learning;

public partial class LearningContentControlPage : ContentPage, IFreezableView
{
    #region Properties

    #region public

    public event EventHandler OnContentAdded;

    #endregion

    #region private

    private ContentControlModes contentControlMode;

    private string _targetLearningGrade;
    private string _targetLearningSubject;
    private List<string> altSubjectNames;
    private AssignmentDetailDTO ViewModel;
    
    /// <summary>
    /// Defaults to -1, and the constructor also falls back to -1 when no assignment is given; the
    /// value goes into the GetSchools request path.
    /// </summary>
    private int? BranchId = -1;
    private int saveCount = 0;
    
    private CustomItemBorder lastGradeItem;
    private CustomItemBorder lastSubjectItem;
    private CustomItemBorder lastChapterItem;
    private CustomItemBorder lastSeriesItem;
    private CustomItemBorder lastTutorialItem;
    private CustomItemBorder lastSlideItem;
    private Brush previousStroke;

    /// <summary>
    /// Outer key is the node type, inner key an int per node; InitializeChangeTracker fills it from
    /// the loaded structure.
    /// </summary>
    private Dictionary<LearningContentNodeTypes, Dictionary<int, EnableRecord>> changeTracker = new();
    private Dictionary<ILearningRelated, CustomItemBorder> modelToUiMapper = new();

    #endregion

    #endregion

    #region Constructors

    public LearningContentControlPage(ContentControlModes mode, string learningGrade = null, AssignmentDetailDTO assignmentDetailDTO = null)
    {
        InitializeComponent();
        InitializeLayout();
        // Keeps the stroke that a newly created CustomItemBorder has by default.
        previousStroke = new CustomItemBorder().Stroke;
        contentControlMode = mode;
        BranchId = assignmentDetailDTO?.BranchId ?? -1;
        ViewModel = assignmentDetailDTO;
        _targetLearningGrade = learningGrade;
        // Null when no assignment DTO is passed; in question-creator mode this name is the basis
        // for subject matching during pruning.
        _targetLearningSubject = ViewModel?.SubjectSelectionDTO?.CurrentSubjectName;
    }

    #endregion

    #region Public Methods

    public async Task<int> PreloadData()
    {
       
        string? schoolSelection = await LearningHomePage.PromptForSelectionAsync($"{LearningHomePage.endpointPreFix}/GetSchools/{StaticReferences.CurrentRole}/{BranchId}", 
            "Choose School Branch", "No Schools Found",
            "No schools found for revision topics.", "Cancel");

        // A null selection ends the load before any request is made, leaving the grid unbound, and
        // reports 0 items.
        if (schoolSelection == null) return 0;

        // When no grade was requested the path carries "-1" in its place.
        var tmpResult = await StaticReferences.HttpCommsObject.GetEntity<List<LearningGrade>>(LearningHomePage.controllerEndpointPreFix + $"/GetLearningStructure/{schoolSelection}/{_targetLearningGrade ?? "-1"}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
       
        List<LearningGrade> finalList = new List<LearningGrade>();

        // Pruning happens only in question-creator mode and only when the server returned a list;
        // every other case binds the response unchanged, or an empty list if there was none.
        if(contentControlMode == ContentControlModes.SelectedAssignment_QuestionCreator && tmpResult.Object != null)
          finalList = await RemoveUnwantedGradesAndSubjects(tmpResult, finalList);
        else
          finalList = tmpResult.Object ?? new List<LearningGrade>();

        // The tracker is filled from the full response object. In question-creator mode that is
        // the same object graph that was pruned and re-enabled above, so it sees the pruned tree.
        // Without a response object it gets the empty list.
        InitializeChangeTracker(tmpResult.Object ?? finalList);

        // Grades sort by the number after the first '-' in the title, so "Grade-10" gives 10 and
        // "Grade-10-A" also gives 10. A title with no '-' throws on the index and ends up with key
        // 0, and so does a non-numeric part such as "Grade-R".
        mainGradesCollection.ItemsSource = new ObservableCollection<LearningGrade>(finalList.OrderBy(o => 
        {
            try
            {
                if (int.TryParse(o.Title.Split('-')[1], out int result))
                {
                    return result;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }));

        // Callers also get the count back, so 0 means nothing was shown.
        if (finalList == null || finalList.Count == 0)
        {
            await Shell.Current.DisplayAlert("No Content", "Content is not available yet.", "Ok");
        }

        return finalList.Count;
    }

    public int GetRootElementCount()
    {
        // Counts the sorted list bound by PreloadData, so it reflects any pruning done there.
        return (mainGradesCollection.ItemsSource).Cast<LearningGrade>().Count();
    }

    public List<LearningGrade> GetCurrentContentStructure()
    {
        // Returns new list objects that hold the same bound model instances, so changes to their
        // flags show in the page's data.
        return (mainGradesCollection.ItemsSource).Cast<LearningGrade>().ToList();
    }

    public List<LearningSlide> GetLearningSlidesFromContentStructure(List<LearningGrade> learningGrades)
    {
        // Flattens depth-first in collection order: all slides of the first tutorial of the first
        // series come before those of the next tutorial.
        return learningGrades
            .SelectMany(g => g.LearningSubjects
                .SelectMany(s => s.LearningChapters
                    .SelectMany(c => c.LearningSeries
                        .SelectMany(ss => ss.LearningTutorials
                            .SelectMany(t => t.LearningSlides)))))
            .ToList();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Removes any Grades, Subjects, Chapters, Series's, Tutorials, Slides and items that are not related to the current learning outcomes of <see cref="_targetLearningSubject"/>
    /// </summary>
    /// <param name="chapters">The result from the http request</param>
    /// <param name="finalList">Stores the values and is returned</param>
    /// <returns></returns>
    private async Task<List<LearningGrade>> RemoveUnwantedGradesAndSubjects(GenericEntityDto<List<LearningGrade>> chapters, List<LearningGrade> finalList)
    {
        // Other names the server has for the same subject, for example "Mathematics" for "Maths".
        var tmpAltSubjectResult = await StaticReferences.HttpCommsObject.GetEntity<List<string>>(LearningHomePage.controllerEndpointPreFix + $"/GetAltSubjectNames/{_targetLearningSubject}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        // With no alias list nothing is kept, and PreloadData then shows the "No Content" alert.
        if(tmpAltSubjectResult.Object == null)
            return new List<LearningGrade>();

        // Both sides are lowercased so matching ignores case: aliases ["Mathematics"] plus target
        // "Maths" give ["mathematics", "maths"], which matches a subject titled "MATHS".
        altSubjectNames = tmpAltSubjectResult.Object.Select(s => s.ToLowerInvariant()).ToList();
        altSubjectNames.Add(_targetLearningSubject.ToLowerInvariant());

        // Only the first enabled grade whose title equals the target grade, ignoring case, is
        // used; other grades are dropped because they never go into finalList.
        var grade = chapters.Object.Where(g => g.Title.ToLowerInvariant() == _targetLearningGrade.ToLowerInvariant() && g.IsEnabled == true).FirstOrDefault();
        if (grade != null)
        {
            // Disabled for now; the slide pass turns it back on only if one of the assignment's
            // slides lies below it.
            grade.IsEnabled = false;

            var targetSubject = grade.LearningSubjects.Where(s => altSubjectNames.Contains(s.Title.ToLowerInvariant()) && s.IsEnabled == true).FirstOrDefault();

            if (targetSubject != null)
            {
                // This back-link, and the ones set on each lower level, form the chain the final
                // slide pass walks from a slide up to its grade.
                targetSubject.LearningGrade = grade;

                targetSubject.IsEnabled = false;
                //Remove all other subjects that are not alt subject names for the selected subject
                finalList = new()
                {
                    grade
                };

                // Walks a snapshot so that removing from the live collection does not disturb the
                // loop.
                foreach (var learningSubject in grade.LearningSubjects.ToList().Where(s => s != targetSubject))
                {
                    grade.LearningSubjects.Remove(learningSubject);
                }

                //Link the content below the target subject to its parents and drop disabled items
                foreach (var chapter in targetSubject.LearningChapters.ToList())
                {
                    chapter.LearningSubject = targetSubject;

                    // Here IsEnabled changes meaning: nodes the server sent enabled are kept but
                    // switched off to wait for the slide pass, and nodes sent disabled are removed
                    // with everything beneath them.
                    if (chapter.IsEnabled)
                        chapter.IsEnabled = false;
                    else
                    {
                        targetSubject.LearningChapters.Remove(chapter);
                        continue;
                    }

                    foreach (var series in chapter.LearningSeries.ToList())
                    {
                        series.LearningChapter = chapter;

                        if (series.IsEnabled)
                            series.IsEnabled = false;
                        else
                        {
                            chapter.LearningSeries.Remove(series);
                            continue;
                        }

                        foreach (var tutorial in series.LearningTutorials.ToList())
                        {
                            tutorial.LearningSeries = series;

                            if (tutorial.IsEnabled)
                                tutorial.IsEnabled = false;
                            else
                            {
                                series.LearningTutorials.Remove(tutorial);
                                continue;
                            }

                            foreach (var slide in tutorial.LearningSlides.ToList())
                            {
                                slide.LearningTutorial = tutorial;

                                if (slide.IsEnabled)
                                    slide.IsEnabled = false;
                                else
                                    tutorial.LearningSlides.Remove(slide);
                            }
                        }
                    }
                }
            }

            // If no subject matched, the grade still has all its subjects and is now disabled, but
            // finalList stays empty. In that case the grade is not added below, so the loop has no
            // slides to walk, since those subjects never had their parent links set here.
            List<LearningGrade> collectionContent = new List<LearningGrade>();
            if (targetSubject != null)
                collectionContent.Add(grade);
            List<LearningSlide> learningSlides = GetLearningSlidesFromContentStructure(collectionContent);

            //Enable the slides the assignment's questions are assigned to, and all their parents
            foreach (var slide in learningSlides)
            {
                // This mode expects an assignment DTO with LearningSlideIds. A matching slide
                // switches itself and every ancestor back on, so afterwards the only enabled nodes
                // are assignment slides and the nodes above them.
                if (ViewModel.LearningSlideIds.Contains(slide.Id))
                {
                    slide.IsEnabled = true;
                    slide.LearningTutorial.IsEnabled = true;
                    slide.LearningTutorial.LearningSeries.IsEnabled = true;
                    slide.LearningTutorial.LearningSeries.LearningChapter.IsEnabled = true;
                    slide.LearningTutorial.LearningSeries.LearningChapter.LearningSubject.IsEnabled = true;
                    slide.LearningTutorial.LearningSeries.LearningChapter.LearningSubject.LearningGrade.IsEnabled = true;
                }
            }
        } 
        else
        {
           // No enabled grade matched the target grade, so nothing is kept.
           finalList = new();
        }

        return finalList;
    }

    #endregion
}
