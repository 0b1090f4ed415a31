namespace ModelsSharedProject
{
    /// <summary>
    /// Picks how RestService authenticates a request. Basic sends the key and secret as query
    /// parameters; the others use headers.
    /// </summary>
    public enum AuthenticationTypes
    {
        None,
        Basic,
        AppSecretOnly,
        JWTOnly,
        AppSecretAndJWT,
        AppIDAndSecret = AppSecretOnly,
        JWT = JWTOnly,
        VirtualUserRegistrationCode = AppSecretAndJWT,
        Client = AppSecretAndJWT,
        Serialnumber = AppSecretAndJWT,
        RecoveryToken = AppSecretAndJWT
    }
}
