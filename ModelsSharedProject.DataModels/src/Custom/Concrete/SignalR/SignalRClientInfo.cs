/*
 * Persists one SignalR connection id and group name, together with a listener name, a message and
 * a sender name, as a plain record.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelsSharedProject.DataModels.Custom.Concrete.SignalR
{
    public class SignalRClientInfo : DataBaseModel
    {
        public string ConnectionId { get; set; }
        public string GroupName { get; set; }
        public string ListenerName { get; set; }
        public string Message { get; set; }
        public string SenderName { get; set; }
    }
}
