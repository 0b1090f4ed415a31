/*
 * Contract for models holding one email-or-phone string.
 */
namespace ModelsSharedProject.DataModels.Interfaces
{
    public interface IContactModel
    {
        string EmailOrPhone { get; set; }
    }
}
