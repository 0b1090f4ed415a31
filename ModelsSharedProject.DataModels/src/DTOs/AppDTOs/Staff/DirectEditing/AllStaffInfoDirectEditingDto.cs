/*
 * Adds no members; it carries only what BaseInfoViewModel provides.
 */
using ModelsSharedProject.DataModels.ViewModels;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Staff.DirectEditing
{
    public class AllStaffInfoDirectEditingDto : BaseInfoViewModel
    {
    }
}
