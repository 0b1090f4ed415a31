/*
 * User kinds; Client = 0 displays as "Consumer".
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum UserType
    {
        [Display(Name = "Consumer")]
        Client,
        ClientAndProfessional
    }
}
