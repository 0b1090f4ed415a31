/*
 * Registration reply carrying an application user ID alongside the inherited HTTP status code.
 */
namespace ModelsSharedProject.DataModels.DTOs
{
    public class RegistrationDto : BaseDto
    {
        public string ApplicationUserId { get; set; }
    }
}
