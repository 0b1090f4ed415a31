/*
 * Logs one outgoing WhatsApp message: its body, the recipient number in short and full form, a
 * message id, a status and a message type. It can also link to its batch and to a user.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System;

namespace ModelsSharedProject.DataModels.Custom.Concrete.WhatsApp
{
    public class WhatsAppSentMessage : DataBaseModel
    {
        public string Body { get; set; }
        public string Number { get; set; }
        public string FullNumber { get; set; }
        public DateTime? DateTime { get; set; }
        public string MessageId { get; set; }
        public WhatsAppStatusTypes? Status { get; set; }
        public int? WhatsAppMessageBatchId { get; set; }
        public virtual WhatsAppMessageBatch WhatsAppMessageBatch { get; set; }
        public int? UserId { get; set; }
        public virtual User User { get; set; }
        public WhatsAppMessageTypes? WhatsAppMessageType { get; set; }
    }
}
