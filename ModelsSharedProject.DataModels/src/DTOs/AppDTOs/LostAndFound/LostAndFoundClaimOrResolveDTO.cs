/*
 * Carries a claim or resolve action on a lost and found entry: the acting role, the new status and
 * optional family and student references.
 */
using ModelsSharedProject.DataModels.Custom.Enums;


namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.LostAndFound
{
    public class LostAndFoundClaimOrResolveDTO
    {
        public string CurrentRole { get; set; }
        public LostAndFoundStatus Status { get; set; }
        public string FamilyId { get; set; }
        public int? StudentId { get; set; }
    }
}
