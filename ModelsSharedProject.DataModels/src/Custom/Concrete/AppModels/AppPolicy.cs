/*
 * Holds application settings that can be tied to a branch: switches for staff attendance checks
 * and admin editing, result consolidation and test-selection choices, and a print-template flag.
 * It also keeps an unmapped list that maps school terms to display names, and the two helper
 * methods look that list up in either direction.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
    public class AppPolicy : StaticDataBaseModel
    {
        public bool UseGPSCheckForStaffAttendance { get; set; } = false;
        public bool UseQRScanForStaffAttendance { get; set; } = true;
        public bool EnableAdminEditingOfStaffAttendances { get; set; } = false;
        public ClassResultSubjectConsolidationPolicies ClassResultSubjectConsolidationPolicy { get; set; }
        public ClassTestSelectionSchemeForResults ClassTestSelectionSchemeForResults { get; set; }
        public bool UseResultPrintTemplate { get; set; } = false;

        /// <summary>
        /// This list is not stored by the mapping, so it must be filled in before the term lookups
        /// are used. The lookups return null while the list is null or has no matching entry.
        /// </summary>
        [NotMapped]
        public List<TermTypeForBranch> TermTypeForBranches { get; set; }

        public string GetDisplayNameForGivenSchoolTerm(SchoolTermNumber? term)
        {
            // When several entries share a term, the first match wins; the reverse lookup below
            // works the same way on display names.
            return TermTypeForBranches?.Where(t => t.SchoolTerm == term)?.FirstOrDefault()?.DisplayName;
        }
        public SchoolTermNumber? GetSchoolTermFromGivenDisplayName(string displayName)
        {
            return TermTypeForBranches?.Where(t => t.DisplayName == displayName)?.FirstOrDefault()?.SchoolTerm;
        }
        [NotMapped]
        public string BranchFullName { get; set; }
        [NotMapped]
        public List<string> UserRoles { get; set; }

        public int? BranchId { get; set; }
        public virtual Branch Branch { get; set; }
    }
}
