/*
 * Shows the grade list for viewing only, hiding the selection option panels and the confirm
 * button.
 */
using ModelsSharedProject.DataModels.DTOs;

namespace TalvoTec.Custom.Pages.SubPages;
public class GradeInspectionPage : GradeSelectionPage
{
    public GradeInspectionPage(int modelId, int branchId, string role, string dataTemplate) : base(modelId, branchId, role, dataTemplate)
    {
        HideGradeSelectOptionPanels();
        ConfirmButton.IsVisible = false;
    }
}
