/*
 * Holds one lost-and-found list entry. Callers set DateTime and Status, and the three labels are
 * recomputed from DateTime on every read, so they always match the stored date.
 */
using System;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;


namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.LostAndFound
{
    /// <summary>
    /// List row for a lost-and-found entry, with derived day, month and year labels.
    /// </summary>
    public class LostAndFoundItemDTO : ListItemDTO
    {

        public DateTime DateTime { get; set; }
        public string Day
        {
            get
            {
                // Zero-padded day, so 5 March gives "05".
                return DateTime.ToString("dd");
            }
        }

        public string Month
        {
            get
            {
                // The abbreviated month name follows the current culture's formatting.
                return DateTime.ToString("MMM");
            }
        }

        public string Year
        {
            get
            {
                return DateTime.ToString("yyyy");
            }
        }

        public LostAndFoundStatus Status { get; set; }
    }
}
