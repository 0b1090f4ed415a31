/*
 * Lists the grades a pickup reminder targets. Entries are nullable, so a null entry can appear in
 * the list.
 */
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.SchoolPickup
{
    public class PickupReminderDTO
    {
        public List<int?> GradeIds { get; set; }
    }
}
