/*
 * Contract for pages that keep a last model id, which may be null.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace TalvoTec.Custom.Interfaces;

public interface INotificationStatusRegistrationPage
{
    int? LastModelId { get; set; }

}
