using Newtonsoft.Json;
using Object = ModelsSharedProject.DataModels.Custom.Abstract.DataBaseModel;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.TimeTable
{
	/// <summary>
	/// Represents a time table in the application.
	/// </summary>
	public class TimeTable : Object
	{
		/// <summary>
		/// Gets or sets the time table group associated with the time table.
		/// </summary>
		public TimeTableGroup TimeTableGroup { get; set; }

		/// <summary>
		/// Gets or sets the unique identifier for the time table group.
		/// </summary>
		public int? TimeTableGroupId { get; set; }

		/// <summary>
		/// Gets or sets the grade associated with the time table.
		/// </summary>
		public Grade Grade { get; set; }

		/// <summary>
		/// Gets or sets the unique identifier for the grade.
		/// </summary>
		public int? GradeId { get; set; }

		/// <summary>
		/// Gets or sets the number of periods per day in the time table.
		/// </summary>
		public int? NumPeriodsPerDay { get; set; }

		/// <summary>
		/// Gets or sets the collection of time table days associated with the time table.
		/// </summary>
		public virtual ICollection<TimeTableDay> TimeTableDays { get; set; }
	}


	/// <summary>
	/// Represents a time table teacher print helper in the application.
	/// </summary>
	public class TimeTableTeacherPrintHelper : TimeTable
	{
		/// <summary>
		/// Gets or sets the title of the time table.
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Gets or sets the collection of time table day print helpers associated with the time table.
		/// </summary>
		public ICollection<TimeTableDayTeacherPrintHelper> TimeTableDays_ { get; set; }
	}
}
