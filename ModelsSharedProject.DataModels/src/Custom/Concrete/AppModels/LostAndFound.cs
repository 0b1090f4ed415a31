using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Represents a Lost & Found item with details about its status
	/// </summary>
	public class LostAndFound : DataBaseModel
	{
		/// <summary>
		/// The date and time the item was lost or found
		/// </summary>
		public DateTime DateTime { get; set; }

		/// <summary>
		/// The title of the item
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// A brief description of the item
		/// </summary>
		public string Details { get; set; }

		/// <summary>
		/// The role of the reporter (e.g., "Admin", "Coordinator", "Teacher", "Parent")
		/// </summary>
		public string ReporterRole { get; set; }

		/// <summary>
		/// The family ID of the reporter, if applicable and by
		/// reporterRole = "Parent"
		/// </summary>
		public string? FamilyId { get; set; }

		/// <summary>
		/// The ID of the student associated with the item, if applicable
		/// </summary>
		public int? StudentId { get; set; }

		/// <summary>
		/// The ID of the branch where the item was reported
		/// </summary>
		public int? BranchId { get; set; }

		/// <summary>
		/// The AuthorizedAppRole.Id associated with the role of the reporter
		/// </summary>
		public int? RoleId { get; set; }

		/// <summary>
		/// The status of the item
		/// </summary>
		public Enums.LostAndFoundStatus Status { get; set; }

		/// <summary>
		/// The type of item (e.g., "Lost", "Found")
		/// </summary>
		public Enums.LostAndFoundItemType ItemType { get; set; }

		/// <summary>
		/// The student associated with the item, if applicable
		/// </summary>
		public virtual Student Student { get; set; }

		/// <summary>
		/// The branch where the item was reported
		/// </summary>
		public virtual Branch Branch { get; set; }

		/// <summary>
		/// The list of files attached to the item
		/// </summary>
		public virtual ICollection<Upload> Uploads { get; set; }
	}
}
