/*
 * Carries a lost and found report being posted. The date arrives as a string, and the student,
 * branch and role references are optional and may be left null.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.LostAndFound
{
    public class LostAndFoundPostDTO : UploadsContainingDTO
    {

        public string DateTimeString { get; set; }
        public string Title { get; set; }
        public string Details { get; set; }
        public string ReporterRole { get; set; }
        public string CurrentRole { get; set; }
        public string FamilyId { get; set; }
        public int? StudentId { get; set; }
        public int? BranchId { get; set; }
        public int? RoleId { get; set; }
        public LostAndFoundStatus Status { get; set; }
        public LostAndFoundItemType ItemType { get; set; }
    }
}
