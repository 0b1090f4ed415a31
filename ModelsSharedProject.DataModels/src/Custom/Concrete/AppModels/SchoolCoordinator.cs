using Object = ModelsSharedProject.DataModels.Custom.Abstract.StaffMember;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Represents a school coordinator in the application.
	/// </summary>
	public class SchoolCoordinator : Object
	{

		/// <summary>
		/// Gets the staff role associated with school coordinators.
		/// </summary>
		/// <returns>A string representing the staff role of school coordinators.</returns>
		public override string GetStaffRole()
		{
			// This fixed string is the role name the staff base class uses for coordinators.
			return "SchoolCoordinator";
		}
	}
}
