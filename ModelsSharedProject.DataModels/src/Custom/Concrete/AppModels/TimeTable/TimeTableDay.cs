using Newtonsoft.Json;
using Object = ModelsSharedProject.DataModels.Custom.Abstract.DataBaseModel;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.TimeTable
{
	/// <summary>
	/// Represents a time table day in the application.
	/// </summary>
	public class TimeTableDay : Object
	{
		/// <summary>
		/// Gets or sets the time table associated with the day.
		/// </summary>
		public TimeTable TimeTable { get; set; }

		/// <summary>
		/// Gets or sets the unique identifier for the time table.
		/// </summary>
		public int? TimeTableId { get; set; }

		/// <summary>
		/// Gets or sets the collection of time table periods associated with the day.
		/// </summary>
		public virtual ICollection<TimeTablePeriod> TimeTablePeriods { get; set; }
	}
}
