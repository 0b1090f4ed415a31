/*
 * String constants for the account validation code: Success for a passed check, or a value naming
 * the failed stage, which is user name, password or authorization.
 */
namespace ModelsSharedProject.DataModels.DTOs
{
    /// <summary>
    /// The values of UserValidationDto.AccountValidationCode.
    /// </summary>
    public static class AccountValidationCodes
    {
        public const string Success = "Success";
        public const string UserNameFailure = "UserNameFailure";
        public const string PasswordFailure = "PasswordFailure";
        public const string AuthorizationFailure = "AuthorizationFailure";
    }
}
