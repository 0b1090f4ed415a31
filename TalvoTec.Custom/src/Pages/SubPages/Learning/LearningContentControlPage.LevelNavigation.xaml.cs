/*
 * Tracks changes to the enabled state of a six-level learning tree (grade, subject, chapter,
 * series, tutorial, slide) and drives a drill-down browser over that tree. InitializeChangeTracker
 * walks the tree once, subscribes every visited node's OnEnabledChanged to OnEnableChanged, stores
 * an EnableRecord per node type and Id in changeTracker, and links each child back to its parent;
 * after that, UpdateChangeTracker only overwrites IsEnabledCurrent. Tapping an item highlights it,
 * fills the next level's collection sorted by a number parsed from titles, and hides and clears
 * every deeper level. Tapping a slide downloads its transcript and pushes a slide-show page, while
 * FreezeUI and UnFreezeUI toggle a blocking overlay.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Interfaces;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.Learning;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalvoTec.Custom.Pages.SubPages.Learning;

public partial class LearningContentControlPage : ContentPage, IFreezableView
{
    /// <summary>
    /// Must run before any enabled toggles are expected to be tracked, because UpdateChangeTracker
    /// indexes changeTracker directly and only nodes visited here get the handler attached. Both
    /// values of each EnableRecord start equal to the node's IsEnabled.
    /// </summary>
    public void InitializeChangeTracker(List<LearningGrade> learningGrades)
    {
        // With no target grade every grade is visited; otherwise only grades whose title matches
        // it ignoring case, so "Grade 5" matches "grade 5".
        foreach (LearningGrade learningGrade in learningGrades.Where(g => _targetLearningGrade == null || _targetLearningGrade.ToLowerInvariant() == g.Title.ToLowerInvariant()))//Level 1
        {
            learningGrade.OnEnabledChanged += OnEnableChanged;
            learningGrade.InternalInitInProgress = true;

            // Inner dictionaries are created lazily, one per node type, the first time a node of
            // that type is seen.
            if (!changeTracker.ContainsKey(LearningContentNodeTypes.LEARNING_GRADE))
            {
                changeTracker[LearningContentNodeTypes.LEARNING_GRADE] = new Dictionary<int, EnableRecord>();
            }
            // Indexer assignment means a repeated Id replaces the earlier record instead of
            // throwing.
            changeTracker[LearningContentNodeTypes.LEARNING_GRADE][learningGrade.Id] = new EnableRecord(learningGrade.IsEnabled, learningGrade.IsEnabled);

            // A null child collection is treated as empty, so the walk simply stops at that
            // branch.
            foreach (LearningSubject learningSubject in learningGrade.LearningSubjects ?? Array.Empty<LearningSubject>())//Level 2
            {
                // When a target subject is set, only subjects whose lowercased title is in
                // altSubjectNames are visited; a skipped subject's whole subtree gets no handler
                // and no tracker entries.
                if (_targetLearningSubject == null || altSubjectNames.Contains(learningSubject.Title.ToLowerInvariant()))
                {
                    learningSubject.OnEnabledChanged += OnEnableChanged;
                    learningSubject.InternalInitInProgress = true;

                    if (!changeTracker.ContainsKey(LearningContentNodeTypes.LEARNING_SUBJECT))
                    {
                        changeTracker[LearningContentNodeTypes.LEARNING_SUBJECT] = new Dictionary<int, EnableRecord>();
                    }
                    changeTracker[LearningContentNodeTypes.LEARNING_SUBJECT][learningSubject.Id] = new EnableRecord(learningSubject.IsEnabled, learningSubject.IsEnabled);

                    // Back-references are set during the same pass, giving each node a parent link
                    // that points into this tree.
                    learningSubject.LearningGrade = learningGrade;

                    foreach (LearningChapter learningChapter in learningSubject.LearningChapters ?? Array.Empty<LearningChapter>())//Level 3
                    {
                        learningChapter.OnEnabledChanged += OnEnableChanged;
                        learningChapter.InternalInitInProgress = true;

                        if (!changeTracker.ContainsKey(LearningContentNodeTypes.LEARNING_CHAPTER))
                        {
                            changeTracker[LearningContentNodeTypes.LEARNING_CHAPTER] = new Dictionary<int, EnableRecord>();
                        }
                        changeTracker[LearningContentNodeTypes.LEARNING_CHAPTER][learningChapter.Id] = new EnableRecord(learningChapter.IsEnabled, learningChapter.IsEnabled);

                        learningChapter.LearningSubject = learningSubject;
                            
                        foreach (LearningSeries learningSeries in learningChapter.LearningSeries ?? Array.Empty<LearningSeries>())//Level 4
                        {
                            learningSeries.OnEnabledChanged += OnEnableChanged;
                            learningSeries.InternalInitInProgress = true;

                            if (!changeTracker.ContainsKey(LearningContentNodeTypes.LEARNING_SERIES))
                            {
                                changeTracker[LearningContentNodeTypes.LEARNING_SERIES] = new Dictionary<int, EnableRecord>();
                            }
                            changeTracker[LearningContentNodeTypes.LEARNING_SERIES][learningSeries.Id] = new EnableRecord(learningSeries.IsEnabled, learningSeries.IsEnabled);

                            learningSeries.LearningChapter = learningChapter;

                            foreach (LearningTutorial learningTutorial in learningSeries.LearningTutorials ?? Array.Empty<LearningTutorial>())//Level 5
                            {
                                learningTutorial.OnEnabledChanged += OnEnableChanged;
                                learningTutorial.InternalInitInProgress = true;

                                if (!changeTracker.ContainsKey(LearningContentNodeTypes.LEARNING_TUTORIAL))
                                {
                                    changeTracker[LearningContentNodeTypes.LEARNING_TUTORIAL] = new Dictionary<int, EnableRecord>();
                                }
                                changeTracker[LearningContentNodeTypes.LEARNING_TUTORIAL][learningTutorial.Id] = new EnableRecord(learningTutorial.IsEnabled, learningTutorial.IsEnabled);

                                learningTutorial.LearningSeries = learningSeries;

                                foreach (LearningSlide learningSlide in learningTutorial.LearningSlides ?? Array.Empty<LearningSlide>())//Level 6
                                {
                                    learningSlide.OnEnabledChanged += OnEnableChanged;
                                    learningSlide.InternalInitInProgress = true;

                                    if (!changeTracker.ContainsKey(LearningContentNodeTypes.LEARNING_SLIDE))
                                    {
                                        changeTracker[LearningContentNodeTypes.LEARNING_SLIDE] = new Dictionary<int, EnableRecord>();
                                    }
                                    changeTracker[LearningContentNodeTypes.LEARNING_SLIDE][learningSlide.Id] = new EnableRecord(learningSlide.IsEnabled, learningSlide.IsEnabled);

                                    learningSlide.LearningTutorial = learningTutorial;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    ////////////////////////////Private Methods Starts Here/////////////////////////////
    private void OnEnableChanged(object sender, EventArgs e)
    {
        // Every tracked node type routes through this single handler; the sender itself says which
        // node changed.
        UpdateChangeTracker(sender as ILearningRelated);
    }

    public void FreezeUI()
    {
        mainActivityIndicator.IsRunning = true;
        BlockerVerticalLayout.IsVisible = true;
    }
    public void UnFreezeUI()
    {
        mainActivityIndicator.IsRunning = false;
        BlockerVerticalLayout.IsVisible = false;
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }

    /// <summary>
    /// Copies the node's new IsEnabled into IsEnabledCurrent of the record created by
    /// InitializeChangeTracker, keyed by the node's Id.
    /// </summary>
    private void UpdateChangeTracker(ILearningRelated vm)
    {
        // Exact type comparison rather than "is", so an instance of a subclass of these models
        // matches no branch and is not recorded.
        var vmType = vm.GetType();

        if (vmType == typeof(LearningGrade))
        {
            changeTracker[LearningContentNodeTypes.LEARNING_GRADE][(vm as ModelsSharedProject.DataModels.Custom.Abstract.DataBaseModel).Id].IsEnabledCurrent = vm.IsEnabled;
        }
        else if (vmType == typeof(LearningSubject))
        {
            changeTracker[LearningContentNodeTypes.LEARNING_SUBJECT][(vm as ModelsSharedProject.DataModels.Custom.Abstract.DataBaseModel).Id].IsEnabledCurrent = vm.IsEnabled;
        }
        else if (vmType == typeof(LearningChapter))
        {
            changeTracker[LearningContentNodeTypes.LEARNING_CHAPTER][(vm as ModelsSharedProject.DataModels.Custom.Abstract.DataBaseModel).Id].IsEnabledCurrent = vm.IsEnabled;
        }
        else if (vmType == typeof(LearningSeries))
        {
            changeTracker[LearningContentNodeTypes.LEARNING_SERIES][(vm as ModelsSharedProject.DataModels.Custom.Abstract.DataBaseModel).Id].IsEnabledCurrent = vm.IsEnabled;
        }
        else if (vmType == typeof(LearningTutorial))
        {
            changeTracker[LearningContentNodeTypes.LEARNING_TUTORIAL][(vm as ModelsSharedProject.DataModels.Custom.Abstract.DataBaseModel).Id].IsEnabledCurrent = vm.IsEnabled;
        }
        else if (vmType == typeof(LearningSlide))
        {
            changeTracker[LearningContentNodeTypes.LEARNING_SLIDE][(vm as ModelsSharedProject.DataModels.Custom.Abstract.DataBaseModel).Id].IsEnabledCurrent = vm.IsEnabled;
        }
    }

    ////////////////////////////Event Handler Methods starts Here/////////////////////
    private void UpdateLastItem(object sender, ref CustomItemBorder lastItem)
    {
        // Only one item per level stays highlighted: the previous one gets previousStroke back,
        // the tapped one turns red. On the first tap lastItem is null and nothing is restored.
        if (lastItem != null)
        {
            lastItem.Stroke = previousStroke;
        }

        (sender as CustomItemBorder).Stroke = Colors.Red;

        // Passed by ref so the caller's per-level field (lastGradeItem, lastSubjectItem, ...) is
        // updated in place.
        lastItem = sender as CustomItemBorder;
    }

    /// <summary>
    /// levels is how many of the deepest levels to hide and empty: 4 clears chapters through
    /// slides, 3 series through slides, 2 tutorials and slides. Any other value, including 1 and 0,
    /// clears only slides.
    /// </summary>
    private void ResetCollections(int levels)
    {
        if (levels == 4)
        {
            chapterLayout.IsVisible = false;
            seriesLayout.IsVisible = false;
            tutorialLayout.IsVisible = false;
            slideLayout.IsVisible = false;

            mainChaptersCollection.ItemsSource = null;
            mainSeriesCollection.ItemsSource = null;
            mainTutorialsCollection.ItemsSource = null;
            mainSlidesCollection.ItemsSource = null;
        }
        else if (levels == 3)
        {
            seriesLayout.IsVisible = false;
            tutorialLayout.IsVisible = false;
            slideLayout.IsVisible = false;

            mainSeriesCollection.ItemsSource = null;
            mainTutorialsCollection.ItemsSource = null;
            mainSlidesCollection.ItemsSource = null;
        }
        else if (levels == 2)
        {
            tutorialLayout.IsVisible = false;
            slideLayout.IsVisible = false;

            mainTutorialsCollection.ItemsSource = null;
            mainSlidesCollection.ItemsSource = null;
        }
        else //levels == 1
        {
            slideLayout.IsVisible = false;

            mainSlidesCollection.ItemsSource = null;
        }
    }

    /// <summary>
    /// Simulates a tap when a level has exactly one item by looking up its border in
    /// modelToUiMapper and calling the handler with null event args. Nothing happens if that border
    /// has not been created yet, because CustomItemBorder_BindingContextChanged fills the map.
    /// </summary>
    private void CheckAndExpandSingleChildIfNeeded(ICollection<ILearningRelated> items, UiItemTappedHandler del)
    {
        if (items.Count == 1)
        {
            if (modelToUiMapper.TryGetValue(items.FirstOrDefault(), out CustomItemBorder firstItem))
            {
                del(firstItem, null);
            }
        }
    }

    private void GradeItem_Tapped(object sender, TappedEventArgs e)
    {
        // Showing the subject level here, then SetupSubjectsUI hides chapters and below, so the
        // visible columns stop at subjects.
        subjectLayout.IsVisible = true;

        UpdateLastItem(sender, ref lastGradeItem);
        var vm = ((CustomItemBorder)sender).BindingContext as LearningGrade;

        var items = vm.LearningSubjects.Cast<ILearningRelated>().ToList();

        SetupSubjectsUI(items);
    }

    private void SubjectItem_Tapped(object sender, TappedEventArgs e)
    {
        chapterLayout.IsVisible = true;

        UpdateLastItem(sender, ref lastSubjectItem);
        var vm = ((CustomItemBorder)sender).BindingContext as LearningSubject;

        var items = vm.LearningChapters.Cast<ILearningRelated>().ToList();
        SetupChaptersUI(items);
    }

    private void ChapterItem_Tapped(object sender, TappedEventArgs e)
    {
        seriesLayout.IsVisible = true;

        UpdateLastItem(sender, ref lastChapterItem);
        var vm = ((CustomItemBorder)sender).BindingContext as LearningChapter;

        var items = vm.LearningSeries.Cast<ILearningRelated>().ToList();
        SetupSeriesUI(items);

        // Auto-expands chains of single children: one series opens its tutorials, and if that
        // series has one tutorial its slides open too. These auto-opened items are not highlighted
        // and lastSeriesItem and lastTutorialItem are left unchanged.
        if (items.Count == 1)
        {
            tutorialLayout.IsVisible = true;
            items = (items.FirstOrDefault() as LearningSeries).LearningTutorials.Cast<ILearningRelated>().ToList();
            if (items.Count == 1)
            {
                // SetupTutotialsUI calls ResetCollections(1), which hides the slide level.
                SetupTutotialsUI(items);
                items = (items.FirstOrDefault() as LearningTutorial).LearningSlides.Cast<ILearningRelated>().ToList();
                SetupSlidesUI(items);
                // This must come after SetupTutotialsUI, otherwise its ResetCollections(1) would
                // hide the slides again.
                slideLayout.IsVisible = true;
            }
            else
            {
                SetupTutotialsUI(items);
            }
        }
    }

    private void SeriesItem_Tapped(object sender, TappedEventArgs e)
    {
        tutorialLayout.IsVisible = true;

        UpdateLastItem(sender, ref lastSeriesItem);
        var vm = ((CustomItemBorder)sender).BindingContext as LearningSeries;

        var items = vm.LearningTutorials.Cast<ILearningRelated>().ToList();
        SetupTutotialsUI(items);
    }

    private void TutorialItem_Tapped(object sender, TappedEventArgs e)
    {
        slideLayout.IsVisible = true;

        UpdateLastItem(sender, ref lastTutorialItem);
        var vm = ((CustomItemBorder)sender).BindingContext as LearningTutorial;

        var items = vm.LearningSlides.Cast<ILearningRelated>().ToList();
        SetupSlidesUI(items);
    }

    private void SetupSubjectsUI(List<ILearningRelated> items)
    {
        // Subjects are ordered alphabetically by title. OrderBy is lazy, so the ordering runs when
        // the collection view enumerates ItemsSource.
        mainSubjectsCollection.ItemsSource = items.OrderBy(s => s.Title);

        // Reset is applied after the new subjects are set so chapter through slide columns from an
        // earlier grade disappear.
        ResetCollections(4);
    }

    private void SetupChaptersUI(List<ILearningRelated> items)
    {
        // Chapters sort by the integer before the first '-': "12-Algebra" sorts as 12. A title
        // with no leading number, such as "Intro", yields 0. A null title throws inside the try
        // and also yields 0. OrderBy is stable, so all zero keys keep their source order and come
        // before numbered ones.
        mainChaptersCollection.ItemsSource = items.OrderBy(c =>
        {
            try
            {
                var splits = c.Title.Split('-');
                if (int.TryParse(splits[0], out int res))
                {
                    return res;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        });

        ResetCollections(3);
    }

    private void SetupSeriesUI(List<ILearningRelated> items)
    {
        // Series sort by the integer after the first '-': "3-2-Fractions" gives 2. A title without
        // '-' makes splits[1] throw IndexOutOfRangeException, which is caught and sorts as 0.
        mainSeriesCollection.ItemsSource = items.OrderBy(s =>
        {
            try
            {
                var splits = s.Title.Split('-');
                if (int.TryParse(splits[1], out int res))
                {
                    return res;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        });

        ResetCollections(2);
    }

    private void SetupTutotialsUI(List<ILearningRelated> items)
    {
        // Same key rule as series: the second '-'-separated segment, for example "4-7-Review"
        // sorts as 7, with 0 for anything unparsable or missing.
        mainTutorialsCollection.ItemsSource = items.OrderBy(t =>
        {
            try
            {
                var splits = t.Title.Split('-');
                if (int.TryParse(splits[1], out int res))
                {
                    return res;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        });

        ResetCollections(1);
    }

    /// <summary>
    /// Slides are the deepest level, so no ResetCollections call follows.
    /// </summary>
    private void SetupSlidesUI(List<ILearningRelated> items)
    {
        // Slides sort by the second space-separated word: "Slide 7" gives 7, "Slide" alone throws
        // on [1] and gives 0.
        mainSlidesCollection.ItemsSource = items.OrderBy(slide =>
        {
            try
            {
                var transcriptionAndVideoNums = slide.Title.Split(' ');
                if (int.TryParse(transcriptionAndVideoNums[1], out int res))
                {
                    return res;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        });
    }

    /// <summary>
    /// Builds the model-to-border map used by CheckAndExpandSingleChildIfNeeded; when a border is
    /// rebound to another model, a new entry is added and the old entry is not removed. Null or
    /// non-learning contexts are ignored.
    /// </summary>
    private void CustomItemBorder_BindingContextChanged(object sender, EventArgs e)
    {
        var c = (sender as CustomItemBorder).BindingContext as ILearningRelated;
        if (c != null)
        {
            modelToUiMapper[c] = sender as CustomItemBorder;
        }
    }

    private async void SlideItem_Tapped(object sender, TappedEventArgs e)
    {
        // The slide-show title comes from the highlighted chapter, which is always set here
        // because slides are only shown after a chapter tap.
        string topicChoice = (lastChapterItem.BindingContext as ILearningRelated).Title;

        LearningSlide vm = (LearningSlide)((CustomItemBorder)sender).BindingContext;

        //transcript
        var transcript = await GetTranscriptFromServer(vm.Transcript);

        // Exactly one image is shown, pairing the slide's Url with its transcript.
        var ls = new List<ImageWithTranscription>()
        {
            new ImageWithTranscription()
            {
                ImageSource = vm.Url,
                Transcription = transcript
            }
        };

        var p = await ImageCarouselPage.PrepareSlideShow(topicChoice, ls);

        // Pushed onto the Shell navigation stack so the user can go back to this browser.
        await Shell.Current.Navigation.PushAsync(p);
    }

    /// <summary>
    /// Static so it can be used without a page instance. The slide's Transcript value is appended
    /// to StaticReferences.RemoteServerUrl by plain concatenation, so it must already be a path
    /// relative to that base.
    /// </summary>
    public static async Task<string> GetTranscriptFromServer(string transcriptUrl)
    {
        string transcriptData = null;
        // A new HttpClient is created and disposed for each call.
        using (HttpClient client = new HttpClient())
        {
            HttpResponseMessage response = await client.GetAsync(StaticReferences.RemoteServerUrl + transcriptUrl);

            // Only 2xx responses produce text; any other status returns null rather than throwing,
            // while network failures still propagate from GetAsync.
            if (response.IsSuccessStatusCode)
            {
                transcriptData = await response.Content.ReadAsStringAsync();
            }
        }
        return transcriptData;
    }
}
