/*
 * Adapts a book or bundle for a grouped list, with presentation that depends on the group name.
 * Grouping by GradeName shows a fixed bundle icon and a "school - grade" title, and any other
 * grouping shows the item's own image and name. GradeBookShoppingInfoDTO adds bundle settings to a
 * grade, plus static checks that classify grades by matching text in their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Shopping
{
    public class BookDTO : ListItemDTO
    {
        public string GradeName { get; set; }
        public string SchoolName { get; set; }
        public double? UnitPrice { get; set; }
        public BookType BookType { get; set; }

        /// <summary>
        /// Every book row may be deleted, whatever the grouping.
        /// </summary>
        public override bool IsDeletableItem(string groupName)
        {
            return true;
        }

        /// <summary>
        /// Compares against the literal text "GradeName". Any other value, null included, returns
        /// ImageURL.
        /// </summary>
        public override string GetImageIcon(string groupName)
        {
            if (groupName == nameof(GradeName))
            {
                return "bundles_icon.png";
            }
            else
            {
                return ImageURL;
            }
        }

        /// <summary>
        /// For example, SchoolName "North" and GradeName "Class-5" give "North - Class-5". Other
        /// groupings use Name on its own.
        /// </summary>
        public override string GetTitle(string groupName)
        {
            if (groupName == nameof(GradeName))
            {
                return SchoolName + " - " + GradeName;
            }
            else
            {
                return Name;
            }
        }
    }

    public class GradeBookShoppingInfoDTO : StaffGradeDTO
    {
        public BundleSubjects BundleSubjects { get; set; }
        public BundleType BundleType { get; set; }
        public List<SubjectDTO> Subjects { get; set; }

        /// <summary>
        /// Name fragments used by the checks below. Matching is by case-sensitive substring, so
        /// "Class-11 Science" counts as an FSc grade.
        /// </summary>
        private static string Alevel = "A Level";
        private static string[] FSc1 = new string[] { "Class-11", "FSc-1" };
        private static string[] FSc2 = new string[] { "Class-12", "FSc-2" };

        /// <summary>
        /// Returns true when the grade name contains "A Level". A null Name throws instead of
        /// returning false.
        /// </summary>
        public static bool IsAlevelGrade(StaffGradeDTO grade)
        {
            if (grade.Name.Contains(Alevel))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True if the name contains any fragment from either FSc list. Because matching is by
        /// substring, both first-year and second-year names qualify.
        /// </summary>
        public static bool IsFScGrade(StaffGradeDTO grade)
        {
            if (FSc1.Any(n => grade.Name.Contains(n)) || FSc2.Any(n => grade.Name.Contains(n)))
            {
                return true;
            }

            return false;
        }

    }
}
