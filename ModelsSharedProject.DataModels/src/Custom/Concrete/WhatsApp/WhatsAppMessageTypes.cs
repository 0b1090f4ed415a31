/*
 * Kinds of WhatsApp message, numbered Service = 0 through Marketing = 4.
 */
namespace ModelsSharedProject.DataModels.Custom.Concrete.WhatsApp
{
    public enum WhatsAppMessageTypes
    {
        Service,
        Utility,
        Authentication,
        AuthenticationInternational,
        Marketing
    }
}
