/*
 * Holds a contact message: sender name, reason and message text.
 */
using System;


namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
    public class ContactUsDTO
    {
        public String Name { get; set; }
        public String Reason { get; set; }
        public String Message { get; set; }
    }
}
