/*
 * Extends the uploads-carrying payload with the order's date and time as text.
 */
using ModelsSharedProject.DataModels.Custom;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Order
{
    public class OrderPostDTO: UploadsContainingDTO
    {
        public string DateTimeString { get; set; }
    }
}
