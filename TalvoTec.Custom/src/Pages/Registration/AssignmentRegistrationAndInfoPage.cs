/*
 * Shows a grade's assignments from the server, narrowed by a branch picker, a grade picker and a
 * search entry, as a nested, date-grouped collection view. PreLoadData fetches the items, wraps
 * them in a CustomSearchEntry and resets the branch picker. BranchPicker_SelectionChanged then
 * fills the grade list and picks a grade, and GradePicker_SelectionChanged builds the nested
 * collection. Built collections are cached per branch and grade, and are rebuilt only when a
 * search runs or a detail page reports a save. Tapping a leaf fetches the assignment's detail and
 * pushes an AssignmentModelViewPage, and FreezeUI and UnFreezeUI bracket each network call.
 */
namespace TalvoTec.Custom.Pages.Registration;

using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.AccountTemplates.Views.Common.NestedCollectionViews;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.Interfaces;
using Plugin.Maui.Audio;
using System.Collections.ObjectModel;

public partial class AssignmentRegistrationAndInfoPage : ContentPage, INotificationStatusRegistrationPage, IFreezableView
{
    public int? LastModelId { get; set; }

    /// <summary>
    /// Cache of built nested collections keyed by branch name and grade name joined with "_", so
    /// branch "A" with grade "7" is stored under "A_7"; GenerateNestedCollection reuses an entry
    /// unless a save or a search forces a rebuild.
    /// </summary>
    private Dictionary<string, NestedCollectionViewModel> NestedCollectionDictionary = new();

    // VARIABLE FOR DETERMING HOW MUCH PAST ASSIGNMENTS TO FETCH WHEN SYNCING
    private int _historyRequired = AppConfig.FetchHistoryInDays;

    // VARIABLE TO TRACK WHEN MODEL WAS UPDATED
    private bool viewUpdatePending = false;

    #region INotificationStatusRegistrationPage
    private bool IsStaffOnly;

    private CustomImageButton AssignmentModuleImageButton;
    #endregion

    #region Models

    /// <summary>
    /// Null until PreLoadData receives at least one assignment; its CurrentCollection, narrowed by
    /// the search text, is the source GenerateNestedCollection filters.
    /// </summary>
    private CustomSearchEntry<AssignmentDTO> customSearchEntry;

    /// <summary>
    /// Latest non-empty server result; the branch picker items, the branch ids and each branch's
    /// grade list are all taken from it.
    /// </summary>
    private AssignmentItemsDTO _AssignmentItemsDTO;

    /// <summary>
    /// Holds ids in the same order as _AssignmentItemsDTO.BranchNames, with duplicates dropped.
    /// </summary>
    private List<int> branchIds;
    /// <summary>
    /// Sent to the server as the grade path segment, and used to preselect a grade when a new
    /// assignment is opened.
    /// </summary>
    private int? GradeId;

    private int? BranchId;

    /// <summary>
    /// True only while CustomSearchEntry_CollectionUpdated runs, which makes
    /// GenerateNestedCollection bypass the cache.
    /// </summary>
    private bool searchActive = false;
    #endregion

    #region Pickups
    /// <summary>
    /// Kept across branch changes, so the same grade stays selected when the new branch also has
    /// it; it is matched on Item1 because Item2 carries the unread count.
    /// </summary>
    private Tuple<string, string> lastSelectedGrade;

    List<Tuple<int, string>> branchList;

    private CustomPickerPopupPage branchPickerPopup;

    #endregion

    #region Some vars doing globally
    string StaffRole;

    /// <summary>
    /// Makes the NavigatedTo handler skip the first navigation.
    /// </summary>
    bool firstLoad = true;

    //---this is temp and my self-made animation---
    private static bool toggle = false;
    #endregion

    #region Main methods
    /// <summary>
    /// Fetches nothing itself; data arrives only through PreLoadData.
    /// </summary>
    public AssignmentRegistrationAndInfoPage(bool isStaffOnly, string staffRole, int? gradeId, int? branchId, CustomImageButton assignmentModuleImageButton)
    {
        InitializeComponent();
        this.AssignmentModuleImageButton = assignmentModuleImageButton;
        this.IsStaffOnly = isStaffOnly;
        this.StaffRole = staffRole;
        GradeId = gradeId;
        BranchId = branchId;

        this.NavigatedTo += AssignmentRegistrationAndInfoPage_NavigatedTo;

        // Without staff rights the new-assignment image is hidden and the grade picker takes its
        // two columns.
        if (!IsStaffOnly)
        {
            NewAssignmentImage.IsVisible = false;
            Grid.SetColumnSpan(GradePicker, 2);
        }

        DateLevelCollectionView.HeaderTappedEvent += DateLevelCollectionView_HeaderTappedEvent;
    }

    //--this is a temp method---
    private void DateLevelCollectionView_HeaderTappedEvent(object sender, EventArgs e)
    {
        // toggle is static and shared by all instances; alternating +5 and -5 means every second
        // tap restores the window width.
        toggle = !toggle;
        this.Window.Width += toggle ? 5 : -5;
    }

    private async void AssignmentRegistrationAndInfoPage_NavigatedTo(object sender, NavigatedToEventArgs e)
    {
        // Every navigation after the first, such as a return from a pushed detail page, reloads
        // from the server.
        if (!firstLoad)
        {
            await PreLoadData();
        }
        else
        {
            firstLoad = false;
        }
    }

    public async Task PreLoadData()
    {
        FreezeUI();

        // FETCH NEW ASSIGNMENTS FROM SERVER
        var response = await StaticReferences.HttpCommsObject.GetEntity<AssignmentItemsDTO>("Assignments/GetAssignmentsForGrade/" + StaffRole + "/" + _historyRequired + "/" + GradeId.ToString(), StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        // When the response has no object, or no assignments, the previous data, pickers and cache
        // stay as they were.
        if (response.Object != null)
        {
            var assignmentItemsDTO = response.Object;

            if (assignmentItemsDTO.AssignmentDTOs.Count > 0)
            {
                // Distinct keeps first-seen order, so assignments from branches A, B, A give ["A",
                // "B"].
                assignmentItemsDTO.BranchNames = assignmentItemsDTO.AssignmentDTOs.Select(a => a.BranchName).Distinct().ToList();

                // The old entry is unsubscribed so it can no longer trigger rebuilds after it is
                // replaced.
                if (customSearchEntry != null)
                    customSearchEntry.CollectionUpdated -= CustomSearchEntry_CollectionUpdated;

                customSearchEntry = new(mainSearchEntry, new(assignmentItemsDTO.AssignmentDTOs));

                customSearchEntry.CollectionUpdated += CustomSearchEntry_CollectionUpdated;


                _AssignmentItemsDTO = assignmentItemsDTO;

                // Cleared first: a picker keeps its index when its items are replaced, and the
                // branch and grade lists are rebuilt only when the index changes.
                BranchPicker.SelectedIndex = -1;
                BranchPicker.ItemsSource = _AssignmentItemsDTO.BranchNames;
                BranchPicker.SelectedIndex = 0;

                // Must run after _AssignmentItemsDTO is assigned, since PopulateBranchIds reads
                // BranchNames from that field.
                PopulateBranchIds(assignmentItemsDTO);

                if (assignmentItemsDTO.AssignmentDTOs?.Count == 0)
                {
                    PopulateAssignmentNestedCollection();
                }
            }
        }

        UnFreezeUI();
    }

    /// <summary>
    /// The flag is raised only around this call, so the rebuild takes the filtered collection and
    /// later picker changes go back to the cache, which now holds that filtered result.
    /// </summary>
    private void CustomSearchEntry_CollectionUpdated(object sender, EventArgs e)
    {
        searchActive = true;
        PopulateAssignmentNestedCollection();
        searchActive = false;
    }


    /// <summary>
    /// Takes the first assignment for each branch name and records its BranchId, so branches "A"
    /// and "B" that both carry id 3 give [3] and hide the branch picker.
    /// </summary>
    private void PopulateBranchIds(AssignmentItemsDTO assignmentItemsDTO)
    {
        branchIds = new();

        // RUN THROUGH EACH BRANCH NAME, THEN LOOK INTO ASSIGNMENT DTOS
        // AND PUT THE BRACH ID THAT HAS A MATCHING BRANCH NAME
        // INTO branchIds SO THAT LISTS ARE IN SYNC
        foreach (string branchName in _AssignmentItemsDTO.BranchNames)
        {
            AssignmentDTO aDto = assignmentItemsDTO.AssignmentDTOs.Where(a => a.BranchName == branchName).FirstOrDefault();

            if (aDto != null)
            {
                if (!branchIds.Contains(aDto.BranchId))
                {
                    branchIds.Add(aDto.BranchId);
                }
            }
        }

        if (branchIds.Count == 1)
        {
            BranchPicker.IsVisible = false;
        }
    }


    // METHOD TO GENERATE NESTED COLLECTION USING
    // CURRENT COLLECTION FROM INPUTS AND SEARCH ENTRY
    private NestedCollectionViewModel GenerateNestedCollection()
    {
        // The key uses the grade's Item1, so a change in the unread count shown in Item2 does not
        // change the key.
        string key = BranchPicker.SelectedItem?.ToString() + "_" + (GradePicker.SelectedItem as Tuple<string, string>).Item1;

        if (!NestedCollectionDictionary.Keys.Contains(key) || viewUpdatePending || searchActive)
        {
            // OrderBy followed by Reverse lists the newest DateTime first.
            var assignments = customSearchEntry.CurrentCollection
                .Where(x => x.BranchName == BranchPicker.SelectedItem.ToString() && x.GradeName == (GradePicker.SelectedItem as Tuple<string, string>).Item1)
                .OrderBy(c => c.DateTime)
                .Reverse()
                .ToList();



            // The NestedPropData entries name the assignment properties the view groups by, in
            // this order, and give each the heading it displays.
            var collectionViewModel = DateLevelCollectionView.BindData(
                assignments.Cast<INestableViewModel>().ToList(),
                [new NestedPropData()
                    {
                        Name = "DateTime",
                        Heading = "Date", // <- the displayed alias
                    },
                    new NestedPropData()
                    {
                        Name = "SubjectName",
                        Heading = "Subject",
                    },
                    new NestedPropData()
                    {
                        Name = "ModelId",
                        Heading = "Id",
                    }],
                true
            );

            // Each newly built view model gets its own leaf handler, because it replaces any
            // cached one under the same key.
            collectionViewModel.LeafTapped += NestedCollection_LeafTapped;

            if (!NestedCollectionDictionary.Keys.Contains(key))
            {
                NestedCollectionDictionary.Add(key, collectionViewModel);
            }
            else
            {
                NestedCollectionDictionary[key] = collectionViewModel;
            }

            // Only the key being built is refreshed here; other cached branch and grade views keep
            // their earlier contents.
            viewUpdatePending = false;
        }
        else
        {
            // On a cache hit the view is rebound to the stored model without filtering again.
            DateLevelCollectionView.RefreshCollectionBinding(NestedCollectionDictionary[key]);
        }

        return NestedCollectionDictionary[key];
    }


    /// <summary>
    /// The sender is read as a collection whose first item's FinalCollection holds AssignmentDTOs;
    /// the first one that is not passive is opened, and the returned page's save event is
    /// subscribed here because DisplayTappedAssignment is static.
    /// </summary>
    private async void NestedCollection_LeafTapped(object sender, EventArgs e)
    {
        FreezeUI();

        var assignmentDTO = (((sender as ObservableCollection<NestedCollectionViewModel>).First() as NestedCollectionViewModel).FinalCollection.Cast<AssignmentDTO>().Where(a => !a.IsPassiveAssignment).FirstOrDefault());

        if (assignmentDTO != null)
        {
            var page = await DisplayTappedAssignment(assignmentDTO.Id);
            if (page != null) page.MVVM.ModelAddedOrUpdated += MVVM_ModelAddedOrUpdated;
        }

        UnFreezeUI();
    }

    // BRANCH SELECTED HANDLER
    private void BranchPicker_SelectionChanged(object sender, EventArgs e)
    {
        // An index of -1 comes from the clearing step in PreLoadData, before the new items are in
        // place.
        if (BranchPicker.SelectedIndex < 0) return;

        StaticReferences.UpdateCurrentBranchInfoUsingBranchName(BranchPicker.SelectedItem.ToString());

        // Cleared first so that selecting index 0 below counts as a change even when the index was
        // already 0.
        GradePicker.SelectedIndex = -1;
        // Each grade becomes a (name, display) pair; grade "7" with 2 unseen assignments gives
        // ("7", "7 ( 2 )"), and with none gives ("7", "7").
        GradePicker.ItemsSource = _AssignmentItemsDTO.AssignmentDTOs.Where(a => a.BranchName == BranchPicker.SelectedItem.ToString()).GroupBy(a => a.GradeName).Select(g => new
        {
            Grade = g.Key,
            UnreadCount = g.Count(am => am.UnseenModel)
        })
            .Select(x => x.UnreadCount > 0
            ? Tuple.Create(x.Grade, $"{x.Grade} ( {x.UnreadCount.ToString()} )")
            : Tuple.Create(x.Grade, x.Grade))
        .ToList();

        // With no remembered grade, or one this branch lacks, the first grade is selected.
        if (lastSelectedGrade == null)
        {
            GradePicker.SelectedIndex = 0;
        }
        else
        {
            if (GradePicker.ItemsSource.Cast<Tuple<string, string>>().Select(g => g.Item1.ToString()).Contains(lastSelectedGrade.Item1))
            {
                GradePicker.SelectedItem = GradePicker.ItemsSource.Cast<Tuple<string, string>>().Where(g => g.Item1 == lastSelectedGrade.Item1).FirstOrDefault();
            }
            else
            {
                GradePicker.SelectedIndex = 0;
            }
        }
    }

    private void GradePicker_SelectionChanged(object sender, EventArgs e)
    {
        // Ignores the -1 set while BranchPicker_SelectionChanged replaces the grade items.
        if (GradePicker.SelectedIndex < 0)
        {
            return;
        }

        gradeNameLabel.Text = (GradePicker.SelectedItem as Tuple<string, string>).Item1;
        lastSelectedGrade = GradePicker.SelectedItem as Tuple<string, string>;

        // Runs after lastSelectedGrade and the label are updated.
        PopulateAssignmentNestedCollection();
    }

    // THIS METHOD WILL CALL GENERATION AND RAN AND UPDATE NESTED COLLECTION ON SCREEN
    private void PopulateAssignmentNestedCollection()
    {
        GenerateNestedCollection();
    }

    #endregion

    #region Event Handlers
    /// <summary>
    /// BranchId must be set, since .Value throws when it is null; the inner call freezes and
    /// unfreezes on its own, and this UnFreezeUI also covers the case where it returns early
    /// without a response.
    /// </summary>
    private async void NewAssignmentTapped(object sender, TappedEventArgs e)
    {
        FreezeUI();

        await Animator.SpongeEffect(sender);

        await DisplayNewAssignmentsPage(BranchId.Value, "", 0);

        UnFreezeUI();
    }

    private async Task DisplayNewAssignmentsPage(int branchId, string branchName, int numBranches)
    {
        FreezeUI();

        var response = await StaticReferences.HttpCommsObject.GetEntity<AssignmentDetailDTO>("Assignments/GetNewAssignmentDTO/" + branchId.ToString() + "/" + StaticReferences.CurrentRole, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (response.Object != null)
        {
            var assignmentDetailDTO = response.Object;

            // Grades are checked before subjects, and either empty list stops with an alert before
            // any page is built.
            if (assignmentDetailDTO.GradeSelectionDTO.Grades.Count == 0)
            {
                await DisplayAlert("Grades Missing",
                $"Please register the grades you teach before\nissuing assignments. Use Teacher Info page in the App.", "Ok");

                UnFreezeUI();
                return;
            }

            if (assignmentDetailDTO.SubjectSelectionDTO.Subjects.Count == 0)
            {
                await DisplayAlert("Subjects Missing",
                $"Please register the subjects you teach for this grade before\nissuing assignments. Use Teacher Info page in the App.", "Ok");

                UnFreezeUI();
                return;
            }

            // IF CURRENT GRADE-ID IS VALID, GET CURRENTLY SELECTED GRADE AND SCHEDULE
            // AND ADD DATA TO GRADE SELECTION INFO
            if (GradeId != null && GradeId > 0)
            {
                var grade = assignmentDetailDTO.GradeSelectionDTO.Grades.Where(g => g.ModelId == GradeId).FirstOrDefault();

                if (grade != null)
                {
                    assignmentDetailDTO.GradeSelectionDTO.CurrentGradeId = GradeId;
                    assignmentDetailDTO.GradeSelectionDTO.CurrentGradeName = grade.Name;
                }
            }

            var assignmentDetailPage = new AssignmentModelViewPage(assignmentDetailDTO, IsStaffOnly);
            // Subscribed before the push so a save on the detail page marks this list for rebuild.
            assignmentDetailPage.MVVM.ModelAddedOrUpdated += MVVM_ModelAddedOrUpdated;

            await assignmentDetailPage.PreLoadData();
            await Shell.Current.Navigation.PushAsync(assignmentDetailPage);

            UnFreezeUI();
        }
    }

    // FUNCTION REQUESTED FROM TEACHER REGISTRATION PAGE TO HANDLE THINGS
    // WHEN A MODEL IS SAVED
    private void MVVM_ModelAddedOrUpdated(object sender, EventArgs e)
    {
        // Only marks the cache as stale; the rebuild happens the next time
        // GenerateNestedCollection runs, for example after the NavigatedTo reload.
        viewUpdatePending = true;
    }

    private void HeaderGridTapped(object sender, TappedEventArgs e)
    {
        var attachedGrid = (sender as CustomGrid);
        // The tapped grid's attached view model is expected to be a NestedCollectionViewModel
        // whose sub-collection visibility this flips.
        var parentViewModel = (attachedGrid.AttachedListAppViewModel as NestedCollectionViewModel);

        parentViewModel.IsSubCollectionVisible = !parentViewModel.IsSubCollectionVisible;

        // temp animation
        toggle = !toggle;
        this.Window.Width += toggle ? 5 : -5;
    }

    private async void LeafTapped(object sender, TappedEventArgs e)
    {
        // Takes the first final item of the first sub-collection as the tapped assignment; passive
        // assignments return before the UI is frozen.
        var leafViewModel = (((sender as CustomGrid).AttachedListAppViewModel as NestedCollectionViewModel).SubCollection.First() as NestedCollectionViewModel).FinalCollection.First() as AssignmentDTO;
        if (leafViewModel.IsPassiveAssignment) return;

        FreezeUI();

        var response = await StaticReferences.HttpCommsObject.GetEntity<AssignmentDetailDTO>("Assignments/GetExistingAssignmentDTO/" + leafViewModel.Id.ToString() + "/" + StaticReferences.CurrentRole, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (response.Object != null)
        {
            var assignmentDetailDTO = response.Object;

            var assignmentDetailPage = new AssignmentModelViewPage(assignmentDetailDTO, IsStaffOnly);
            assignmentDetailPage.MVVM.ModelAddedOrUpdated += MVVM_ModelAddedOrUpdated;

            await Animator.SpongeEffect(sender);
            await assignmentDetailPage.PreLoadData();
            await Shell.Current.Navigation.PushAsync(assignmentDetailPage);
        }

        UnFreezeUI();
    }
    #endregion

    #region Helper methods
    /// <summary>
    /// Static, so it cannot subscribe to the page's save event itself and returns the page for the
    /// caller to do so; a null id or a response with no object gives null.
    /// </summary>
    public static async Task<AssignmentModelViewPage> DisplayTappedAssignment(int? assignmentId)
    {
        if (assignmentId == null) return null;

        // The staff flag comes from the current role here, not from a page instance.
        bool IsStaffOnly = StaticReferences.IsCurrentRoleAStaffRole;

        var response = await StaticReferences.HttpCommsObject.GetEntity<AssignmentDetailDTO>("Assignments/GetExistingAssignmentDTO/" + assignmentId.ToString() + "/" + StaticReferences.CurrentRole, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (response.Object != null)
        {
            var assignmentDetailDTO = response.Object;

            var assignmentDetailPage = new AssignmentModelViewPage(assignmentDetailDTO, IsStaffOnly);

            await assignmentDetailPage.PreLoadData();
            await Shell.Current.Navigation.PushAsync(assignmentDetailPage);

            return assignmentDetailPage;
        }

        return null;
    }

    public void UpdateModelReadStatus()
    {
    }

    /// <summary>
    /// Not counted, so a single UnFreezeUI clears the blocker even after nested FreezeUI calls.
    /// </summary>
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

    #endregion

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }
}
