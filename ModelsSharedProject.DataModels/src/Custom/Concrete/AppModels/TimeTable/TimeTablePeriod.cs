using Newtonsoft.Json;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable;
using Object = ModelsSharedProject.DataModels.Custom.Abstract.DataBaseModel;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.TimeTable
{
	/// <summary>
	/// Represents a period in the timetable for a teacher
	/// </summary>
	public class TimeTablePeriod : Object, ITimeTablePeriod
	{
		/// <summary>
		/// The day number of the period
		/// </summary>
		public int? PeriodDayNumber { get; set; }

		/// <summary>
		/// The number of the period in the day
		/// </summary>
		public int? Number { get; set; }

		/// <summary>
		/// The start time of the period
		/// </summary>
		public TimeSpan? StartTime { get; set; }

		/// <summary>
		/// The duration of the period in hours
		/// </summary>
		public double? Duration { get; set; }

		/// <summary>
		/// The teacher associated with the timetable period
		/// </summary>
		public Teacher Teacher { get; set; }

		/// <summary>
		/// The unique identifier for the teacher associated with the timetable period
		/// </summary>
		public int? TeacherId { get; set; }

		/// <summary>
		/// The subject associated with the timetable period
		/// </summary>
		public Subject Subject { get; set; }

		/// <summary>
		/// The unique identifier for the subject associated with the timetable period
		/// </summary>
		public int? SubjectId { get; set; }

		/// <summary>
		/// The timetable day associated with the timetable period
		/// </summary>
		public TimeTableDay TimeTableDay { get; set; }

		/// <summary>
		/// The unique identifier for the timetable day associated with the timetable period
		/// </summary>
		public int? TimeTableDayId { get; set; }

		/// <summary>
		/// The type of the period
		/// </summary>
		public Enums.PeriodType? PeriodType { get; set; }

		/// <summary>
		/// Indicates whether the period is a based on two teachers teaching different subjects in a similar period
		/// </summary>
		public bool? IsJointComputerAndBioPeriod { get; set; }
	}

	/// <summary>
	/// Represents a time table period helper class for teachers
	/// </summary>
	public class TimeTablePeriodTeacherPrintHelper : TimeTablePeriod
	{
		/// <summary>
		/// The list of grades that have a similar period - by same teacher - in the day
		/// </summary>
		public List<Grade> Grades { get; set; }
	}
}
