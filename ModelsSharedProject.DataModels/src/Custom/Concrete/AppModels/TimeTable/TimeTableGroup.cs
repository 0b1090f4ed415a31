using Object = ModelsSharedProject.DataModels.Custom.Abstract.DataBaseModel;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.TimeTable
{
	/// <summary>
	/// Represents a time table group in the application.
	/// </summary>
	public class TimeTableGroup : Object
	{
		/// <summary>
		/// Gets or sets the name of the TimeTableGroup.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the collection of time tables associated with the group.
		/// </summary>
		public virtual ICollection<TimeTable> TimeTables { get; set; }

		/// <summary>
		/// Gets the branch ID associated with the time table group.
		/// </summary>
		/// <returns>The branch ID of the first time table's grade, if any.</returns>
		public int? GetBranchId()
		{
			// Takes the branch from the first timetable's grade only. It returns null if there are
			// no timetables or the grade is not loaded.
			return this.TimeTables?.FirstOrDefault()?.Grade?.BranchId;
		}
	}
}
