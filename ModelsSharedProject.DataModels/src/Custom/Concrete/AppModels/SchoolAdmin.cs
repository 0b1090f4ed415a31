using Object = ModelsSharedProject.DataModels.Custom.Abstract.StaffMember;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Represents a school administrator in the application.
	/// </summary>
	public class SchoolAdmin : Object
	{
		/// <summary>
		/// Gets the staff role associated with school administrators.
		/// </summary>
		/// <returns>A string representing the staff role of school administrators.</returns>
		public override string GetStaffRole()
		{
			return "SchoolAdmin";
		}

		/// <summary>
		/// Gets the tags associated with this school administrator.
		/// </summary>
		/// <returns>A list of tags associated with this school administrator.</returns>
		public override List<string> GetTagsList()
		{
			// Each active branch's School must be loaded, or reading Name throws. Tags are school
			// names, so two branches of one school give the same name twice.
			return ActiveBranches.Select(b => b.School.Name).ToList();
		}
	}
}
