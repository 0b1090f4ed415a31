/*
 * A Picker of subjects that writes the chosen subject's id and name into a shared
 * SubjectSelectionDTO and refreshes the DTO's test categories. Initialize(SubjectSelectionDTO)
 * must run before Initialize(List<int>). The second overload narrows the DTO's subjects to the
 * given ids and selects a starting item. Each later selection change updates the DTO again.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public class CustomSubjectsPicker : Picker
{
    private SubjectSelectionDTO SubjectSelectionDTO { get; set; }
    bool IsNewForm;

    public void Initialize(SubjectSelectionDTO subjectSelectionDTO)
    {
        SubjectSelectionDTO = subjectSelectionDTO;
        // A DTO with no current subject id means a new form, which starts at the first subject.
        IsNewForm = !SubjectSelectionDTO.CurrentSubjectId.HasValue;
        SelectedIndexChanged += CustomSubjectsPicker_SelectedIndexChanged;
    }

    private void CustomSubjectsPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if(SelectedItem is null)
        { return; }

        UpdateCurrentSubjectId();
    }

    public void Initialize(List<int> subjectIds)
    {
        // A null or empty id list leaves ItemsSource and the selection unchanged.
        if(subjectIds is null || subjectIds.Count == 0) { return; }

        ItemsSource = SubjectSelectionDTO.Subjects
            .Where(s => subjectIds.Contains(s.ModelId)).ToList();

        if (IsNewForm is true)
        {
            // Setting SelectedIndex raises SelectedIndexChanged, which updates the DTO. When the
            // index is already the target, no event fires, so the update is called directly.
            if (SelectedIndex != 0)
            {
                SelectedIndex = 0;
            }
            else
            {
                UpdateCurrentSubjectId();
            }
        }
        else
        {
            int currentSubjectIndex = GetInitialSubjectId();
            if (currentSubjectIndex != SelectedIndex)
            {
                SelectedIndex = currentSubjectIndex;
            }
            else
            {
                UpdateCurrentSubjectId();
            }
        }
    }

    /// <summary>
    /// Returns the position of the current subject id in the filtered list, or 0 if it is absent:
    /// with ids [4, 7] and current id 7 the result is 1, and with current id 9 it is 0.
    /// </summary>
    private int GetInitialSubjectId()
    {
        if (SubjectSelectionDTO.CurrentSubjectId is null)
        {
            return 0;
        }

        int index = ItemsSource.Cast<SubjectDTO>()
            .Select(g => g.ModelId).ToList()
            .IndexOf(SubjectSelectionDTO.CurrentSubjectId.Value);

        if (index < 0)
        {
            index = 0;
        }

        return index;
    }

    private void UpdateCurrentSubjectId()
    {
        SubjectDTO selectedSubject = SelectedItem as SubjectDTO;
        SubjectSelectionDTO.CurrentSubjectId = selectedSubject.ModelId;
        SubjectSelectionDTO.CurrentSubjectName = selectedSubject.Name;
        SubjectSelectionDTO.UpdateCurrentSubjectTestCategories();
    }
}
