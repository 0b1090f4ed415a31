/*
 * Adds nothing to StaffImportHelper; it only gives that type a direct-editing name.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.Utilities.DataImport.Models;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Staff.DirectEditing
{
    public class StaffInfoEditableDto: StaffImportHelper
    {
    }
}
