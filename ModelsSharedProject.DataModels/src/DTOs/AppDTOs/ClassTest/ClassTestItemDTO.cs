/*
 * Describes one class test as a list row, with day and month text derived from DateTime, its
 * category, total marks and class average. A post variant adds the date in text form to the full
 * detail model.
 */
using System;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Result;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest
{
    public class ClassTestItemDTO : ListItemDTO
    {

        public DateTime DateTime { get; set; }
        public string Day
        {
            get
            {
                return DateTime.ToString("dd");
            }
        }

        public string Month
        {
            get
            {
                return DateTime.ToString("MMM");
            }
        }

        public RecurrencePattern RecurrencePattern { get; set; }
        public StudentClassTestGradingStatus Status { get; set; }

        public EnumInfo EnumInfo { get; set; }
        public double TotalMarks { get; set; }
        public double ClassAverageMarks { get; set; }

    }

    /// <summary>
    /// Inherits every detail field and the OnPropertyChanged behaviour, and adds the test date as a
    /// string for posting.
    /// </summary>
    public class ClassTestPostDTO : ClassTestDetailDTO
    {
        public string DateTimeString { get; set; }
    }
  
}
