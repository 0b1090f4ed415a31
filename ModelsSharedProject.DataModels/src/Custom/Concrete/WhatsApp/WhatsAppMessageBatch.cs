/*
 * Groups sent WhatsApp messages into one batch with a time, a GUID string, a message type and a
 * success flag that starts as false.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.Custom.Concrete.WhatsApp
{
    public class WhatsAppMessageBatch : DataBaseModel
    {
        public DateTime? DateTime { get; set; }
        public bool SuccessStatus { get; set; } = false;
        public string BatchGuid { get; set; }
        public WhatsAppMessageTypes? WhatsAppMessageType { get; set; }
        public virtual ICollection<WhatsAppSentMessage> WhatsAppSentMessages { get; set; }
    }
}
