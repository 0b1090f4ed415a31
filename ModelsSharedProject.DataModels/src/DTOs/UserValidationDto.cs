/*
 * Reply from user validation carrying notification tokens, a validation code, both the string and
 * the integer user ID, and the user's roles as UserRoleInfo ID-and-name pairs, plus the inherited
 * HTTP status code.
 */
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class UserRoleInfo
    {
        public int RoleId { get; set; }
        public string RoleName { get; set; }
    }

    public class UserValidationDto : BaseDto
    {
        public List<string> CloudNotificationTokens { get; set; }

        public string AccountValidationCode { get; set; }

        public string ApplicationUserId { get; set; }

        public int UserId { get; set; }
        public List<UserRoleInfo> UserRoles { get; set; }
    }
}
