/*
 * GradeInfoDTO plus the id of the grade it applies to.
 */
namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
    public class GradeInfoPostDTO : GradeInfoDTO
    {
        public int? GradeId { get; set; }
    }
}
