/*
 * Request body for app authorization; data-annotation validation rejects it when AppToken or
 * AppSecret is missing, while the virtual user name and external-provider fields are optional.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class AuthorizeRequestDto
    {
        [Required]
        public string AppToken { get; set; }

        [Required]
        public string AppSecret { get; set; }
        public string VirtualUserName { get; set; }
        public bool IsExternallyLoggingIn { get; set; }
        public string ExternalProvider { get; set; }
    }
}
