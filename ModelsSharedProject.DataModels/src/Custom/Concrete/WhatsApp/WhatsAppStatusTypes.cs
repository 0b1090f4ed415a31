/*
 * WhatsApp delivery states in lowercase; unknown = 0 is the default value.
 */
namespace ModelsSharedProject.DataModels.Custom.Concrete.WhatsApp
{
    public enum WhatsAppStatusTypes
    {
        unknown,
        sent,
        delivered,
        read
    }
}
