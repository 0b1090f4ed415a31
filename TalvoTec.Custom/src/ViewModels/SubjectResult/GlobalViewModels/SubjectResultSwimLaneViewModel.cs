/*
 * Lets a user gather class tests into groups for a subject result. InitializeViewModel drops
 * manual-assessment tests, rebuilds each stored group's items, and puts every ungrouped test into
 * CurrentClassTestCollection, sorted by name. CreateTestGroup moves the selected tests out of that
 * collection into a new group, and DeleteClassResultGroup and RemoveTestFromGroup put them back.
 * ClassTestResultGroupDTOs is the backing list, and ActiveClassTestGroups is a copy of it, so
 * removals must touch both. CheckAndAssignDynamicProperties derives a group's header, category and
 * count from its ids.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Result;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.ViewModels.SubjectResult.GlobalViewModels;

public class SubjectResultSwimLaneViewModel : SubjectResultDetailDTO
{
    private double? _BestOfNValue;

    public double? BestOfNValue
    {
        get => _BestOfNValue;

        set
        {
            _BestOfNValue = value;
            OnPropertyChanged(nameof(BestOfNValue));
        }
    }

    /// <summary>
    /// Recomputed by EnableDisableGroupCreationButton from the current selection.
    /// </summary>
    private bool _IsGroupCreationEnabled;

    public bool IsGroupCreationEnabled
    {
        get => _IsGroupCreationEnabled;

        set
        {
            _IsGroupCreationEnabled = value;
            OnPropertyChanged(nameof(IsGroupCreationEnabled));
        }
    }

    private bool _EnableSampleResult;

    /// <summary>
    /// Set only by PopulateActiveclassTestGroupCollection: true when at least one group exists
    /// after it rebuilds the copy.
    /// </summary>
    public bool EnableSampleResult
    {
        get => _EnableSampleResult;
        private set
        {
            _EnableSampleResult = value;
            OnPropertyChanged(nameof(EnableSampleResult));
        }
    }

    private ObservableCollection<ClassTestResultGroupDTO> _ActiveClassTestGroups;

    /// <summary>
    /// Replaced wholesale by PopulateActiveclassTestGroupCollection but edited in place by the
    /// delete and remove methods.
    /// </summary>
    public ObservableCollection<ClassTestResultGroupDTO> ActiveClassTestGroups
    {
        get => _ActiveClassTestGroups;
        set
        {
            _ActiveClassTestGroups = value;
            OnPropertyChanged(nameof(ActiveClassTestGroups));
        }
    }

    public ICommand CreateGroup { get; set; }

    public SubjectResultSwimLaneViewModel()
    {
        // CanExecute returns true, so any enabling of the group button has to come from
        // IsGroupCreationEnabled.
        CreateGroup = new Command(CreateTestGroup, () =>
        {
            return true;
        });
    }

    public void EnableDisableGroupCreationButton()
    {
        // For example, if two of five available tests are ticked, the count is 2 and creation is
        // enabled; with none ticked it is disabled.
        var selectedCount = CurrentClassTestCollection.Where(c => c.IsSelected).Select(c => c.ModelId).ToList();
        if (selectedCount.Count == 0)
        {
            IsGroupCreationEnabled = false;
            return;
        }
        IsGroupCreationEnabled = true;
    }

    public override int ApplyChanges()
    {
        return 1;
    }

    public override void InitializeViewModel()
    {
        // Group which are already available in the database
        List<int>? presentClassTestIds = null;
        if (ClassTestResultGroupDTOs != null)
        {
            // Flattens the ids of all stored groups: groups holding {3, 5} and {7} give [3, 5, 7],
            // which marks those tests as already grouped.
            presentClassTestIds = ClassTestResultGroupDTOs?.SelectMany(cc => cc.ClassTestIds)?.ToList();
        }
        // Manual-assessment tests are excluded here, so they appear neither in the available list
        // nor in any group's rebuilt items.
        var classTestDTOs = ClassTestDTOs.Where(c => c.ClassTestCategory.EnumKey != SubjectResultDetailDTO.ManualAssessmentEnumKey).ToList();
        if (classTestDTOs.Count > 0)
        {
            // Initialize all available app class tests, not already grouped
            var classTestCollection = classTestDTOs.Where(c => presentClassTestIds == null || !presentClassTestIds.Contains(c.ModelId)).Select(c => CreateNewTestInstance(c));
            // Name is the short category name, so sorting clusters tests of the same category
            // together.
            CurrentClassTestCollection = new ObservableCollection<ClassTestItemDTO>(classTestCollection.OrderBy(o => o.Name));
        }

        // Count and assign class test groups to the property, if available.
        int n = 1;
        if (ClassTestResultGroupDTOs != null)
        {
            foreach (var group in ClassTestResultGroupDTOs)
            {
                // Header, category and count are derived from the stored ids before the item
                // collection is rebuilt.
                CheckAndAssignDynamicProperties(group);
                // Labels follow list order, starting at 1.
                group.GroupNumber = CreateGroupNumberLabel(n);
                // Group also contains collection of selected tests, move them here.
                group.SelectedClassTests = [];
                // Ids that match no non-manual test add no item, so SelectedClassTests can be
                // shorter than ClassTestIds.
                foreach (var t in classTestDTOs.Where(e => group.ClassTestIds.Contains(e.ModelId)))
                {
                    group.SelectedClassTests.Add(CreateNewTestInstance(t));
                }
                n++;
            }
        }
        else
        {
            // Gives CreateTestGroup a non-null list to add to when nothing was stored.
            ClassTestResultGroupDTOs = [];
        }
        // Move already available test groups to property collection, and the ones available in the database.
        PopulateActiveclassTestGroupCollection();
    }

    private void CreateTestGroup()
    {
        IsBusy = true;
        var selectedTestIds = CurrentClassTestCollection.Where(c => c.IsSelected).Select(c => c.ModelId).ToList();
        if (selectedTestIds.Count == 0)
        {
            IsBusy = false;
            return;
        }
        string categoryKey = null;
        string enumDisplayName = null;
        string categoryFlag = "Mixed";

        var targetList = CurrentClassTestCollection.Where(c => c.IsSelected).ToList();
        var modelTest = targetList.FirstOrDefault()?.EnumInfo.GetEnumFromInfo();

        var firstEnumKey = targetList.FirstOrDefault()?.EnumInfo.EnumKey;
        var firstDisplayName = targetList.FirstOrDefault()?.EnumInfo.EnumDisplayName;

        // When multiple type of tests are selected; Group them as mixed, deviating from the display enum name
        if (targetList.Select(c => c.EnumInfo.EnumKey).All(a => a == firstEnumKey))
        {
            // For example, two selected tests sharing one key keep that key and its display name;
            // if one differs, CategoryKey stays null and the label is "Mixed".
            categoryKey = firstEnumKey;

            enumDisplayName = firstDisplayName;
            categoryFlag = enumDisplayName;
        }

        // Header and ClassTestCategory set here are overwritten by CheckAndAssignDynamicProperties
        // just below.
        var targetGroup = new ClassTestResultGroupDTO
        {
            CategoryKey = categoryKey,
            ClassTestCategory = categoryFlag,
            Weight = 1d,
            IsHidden = false,
            ClassTestIds = selectedTestIds,
            SelectedClassTests = new ObservableCollection<ClassTestItemDTO>(targetList),
            Header = categoryFlag,
        };

        ClassTestResultGroupDTOs.Add(targetGroup);

        // Update the group info
        CheckAndAssignDynamicProperties(targetGroup);

        // The group holds these same instances, so removing them here lets the remove methods
        // return them by reference later.
        foreach (var selectedTest in targetList)
        {
            CurrentClassTestCollection.Remove(selectedTest);
        }

        // Update group number in the list
        int n = 1;
        // Every group is renumbered in list order, so the new group appended third is labelled
        // "Group 3".
        if (ClassTestResultGroupDTOs != null)
        {
            foreach (var group in ClassTestResultGroupDTOs)
            {
                group.GroupNumber = CreateGroupNumberLabel(n);
                n++;
            }
        }

        PopulateActiveclassTestGroupCollection();

        // All ticked tests were just moved out, so the remaining selection is empty and the button
        // is disabled.
        EnableDisableGroupCreationButton();

        IsBusy = false;
    }

    private void PopulateActiveclassTestGroupCollection()
    {
        // The copy shares group objects but not the list, so later removals must be made on both
        // lists.
        ActiveClassTestGroups = new ObservableCollection<ClassTestResultGroupDTO>(ClassTestResultGroupDTOs);
        if (ActiveClassTestGroups.Count > 0)
        {
            EnableSampleResult = true;
            return;
        }
        EnableSampleResult = false;

    }

    private string CreateGroupNumberLabel(int groupNumber)
    {
        // For example, 2 gives "Group 2".
        return "Group " + groupNumber;
    }

    // Create a new class test ClassTestItemDTO, instance with the given test id.
    private static ClassTestItemDTO CreateNewTestInstance(ClassTestDetailDTO classTest)
    {
        // Builds a fresh, unselected item, with its Name taken from the short name of the test's
        // category.
        return new ClassTestItemDTO
        {
            ModelId = classTest.ModelId,
            DateTime = classTest.DateTime,
            Name = AppEnums.ClassTestCategoryToShorName((ClassTestGeneralCategories)classTest.ClassTestCategory.GetEnumFromInfo()),
            RecurrencePattern = classTest.RecurrencePattern,
            Status = classTest.Status,
            TotalMarks = classTest.TotalMarks,
            ClassAverageMarks = classTest.GetClassAverage(),
            EnumInfo = new ModelsSharedProject.DataModels.Custom.Enums.EnumInfo
            {
                ActualEnum = classTest.ClassTestCategory.GetEnumFromInfo()
            },
            IsSelected = false
        };
    }

    /// <summary>
    /// Delete class result group
    /// </summary>
    public void DeleteClassResultGroup(ClassTestResultGroupDTO group)
    {
        foreach (var t in group.SelectedClassTests)
        {
            AddTestBackToAvailableCollection(t);
        }
        // Returned tests are appended at the end, so the list is rebuilt sorted by name.
        CurrentClassTestCollection = new(CurrentClassTestCollection.OrderBy(o => o.Name));
        ActiveClassTestGroups.Remove(group);
        ClassTestResultGroupDTOs.Remove(group);
    }

    /// <summary>
    /// Remove test from the group and update the collections.
    /// </summary>
    public void RemoveTestFromGroup(ClassTestItemDTO test)
    {
        // The test is taken out of every group that contains it, both as an item and as an id.
        foreach (var group in ActiveClassTestGroups)
        {
            if (group.SelectedClassTests.Contains(test))
            {
                group.SelectedClassTests.Remove(test);
                group.ClassTestIds.Remove(test.ModelId);
            }
        }
        // Add it back only when the selected colletion doesn't contains the test
        AddTestBackToAvailableCollection(test);

        // Remove groupes without any test in them.
        ValidateGroups();

        // Sort by name; To keep the order of the grouped test.
        CurrentClassTestCollection = new(CurrentClassTestCollection.OrderBy(o => o.Name));

    }

    // Add test back to the available collection.
    private void AddTestBackToAvailableCollection(ClassTestItemDTO test)
    {
        // The Contains check prevents a test from being listed twice when it is returned more than
        // once.
        if (!CurrentClassTestCollection.Contains(test))
        {
            // Deselect the test after removing it from the group; So, that it will be added to 
            // the CurrentClassTestCollection for selection.
            CurrentClassTestCollection.Add(test);
            // Clearing the flag keeps the returned test from counting toward the next group
            // created.
            test.IsSelected = false;
        }
    }

    // Validate the created groups and remove all groups with zero tests.
    private void ValidateGroups()
    {
        // Iterating over a snapshot lets groups be removed from the live collection inside the
        // loop.
        foreach (var group in ActiveClassTestGroups.ToList())
        {
            if (group.SelectedClassTests.Count == 0)
            {
                ActiveClassTestGroups.Remove(group);
                ClassTestResultGroupDTOs.Remove(group);
            }
            else
            {
                // Recomputes the header and count after a test id has been removed.
                CheckAndAssignDynamicProperties(group);
            }
        }
    }

    private void CheckAndAssignDynamicProperties(ClassTestResultGroupDTO group)
    {
        List<int>? presentClassTestIds = null;
        if (ClassTestResultGroupDTOs != null)
        {
            presentClassTestIds = group.ClassTestIds;
        }
        // A group with no ids gets the header "N/A" and a count of 0.
        if (presentClassTestIds == null || presentClassTestIds.Count == 0)
        {
            group.Header = "N/A";
            group.TestCount = 0d;
            return;
        }

        // Looks up the full ClassTestDTOs list, so unlike InitializeViewModel it also matches
        // manual-assessment tests.
        var classTestDTOs = ClassTestDTOs.Where(c => presentClassTestIds.Contains(c.ModelId)).ToList();

        string categoryFlag = "Mixed";
        var firstEnumKey = classTestDTOs.FirstOrDefault()?.ClassTestCategory.EnumKey;

        // When multiple type of tests are selected; Group them as mixed, ignoring the enum name
        if (classTestDTOs.Select(c => c.ClassTestCategory.EnumKey).All(a => a == firstEnumKey))
        {
            // For example, three tests sharing one category key get that category's display name,
            // and the header becomes that name followed by " Group".
            categoryFlag = classTestDTOs.FirstOrDefault()?.ClassTestCategory.EnumDisplayName;
        }

        group.ClassTestCategory = categoryFlag;
        group.Header = categoryFlag + " Group";
        // The count comes from the stored ids, not from the matched tests, so it can exceed the
        // number of tests found above.
        group.TestCount = group.ClassTestIds.Count;
    }
}
