/*
 * Pairs a family link string with the id of a user.
 */
namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Student
{
    public class FamilyLinkRegistrationDTO
    {
        public string FamilyLink { get; set; }
        public int UserId { get; set; }
    }
}
