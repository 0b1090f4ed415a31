/*
 * Describes one fee voucher as a list row, and groups such rows under a grade. Day, Month and Year
 * are computed from DateTime on each read, so they always follow the stored date. They use the
 * current culture, so Month gives a localized abbreviation such as "Mar" under English cultures.
 */
using System;
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Application
{
    public class FeeVoucherItemDTO : ListItemDTO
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

        public string Year
        {
            get
            {
                return DateTime.ToString("yyyy");
            }
        }

        public string StudentName { get; set; }
        public string GradeName { get; set; }
        public FeeVoucherStatus Status { get; set; }
    }

    /// <summary>
    /// Pairs one grade with its voucher rows. The list is never created here, so it stays null
    /// until a caller assigns it.
    /// </summary>
    public class FeeVouchersPerGrade
    {
        public StaffGradeDTO StaffGradeDTO { get; set; }
        public List<FeeVoucherItemDTO> FeeVoucherItemDTOs { get; set; }
    }
}
