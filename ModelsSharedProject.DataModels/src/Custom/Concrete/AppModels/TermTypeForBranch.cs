/*
 * Pairs a SchoolTermNumber with a display name and an optional branch, since BranchId is nullable.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	public class TermTypeForBranch : DataBaseModel
	{
		public SchoolTermNumber SchoolTerm { get; set; }
		public int? BranchId { get; set; }
		public virtual Branch Branch { get; set; }
		public string DisplayName { get; set; }
	}
}
