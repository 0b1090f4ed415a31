/*
 * Renders one staff member's monthly attendance as an HTML table row with one cell per calendar
 * day. Setting TimeLogMonthAndYear fills the inherited ColumnNames list and MonthlyDates for that
 * month. GetHtmlForDisplay then walks MonthlyDates and looks up each day in
 * MonthlyAttendanceInfos, so the month must be set before rendering.
 */
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews
{
    public class StaffAttendanceTimeLogMonthlyViewModel : AttendanceInfoViewModel, IHtmlDisplayEntity
    {

        private DateTime _TimeLogMonthAndYear;
        public List<String> HtmlColumns { get; set; }
        public DateTime TimeLogMonthAndYear
        {
            get => _TimeLogMonthAndYear;
            set
            {
                _TimeLogMonthAndYear = value;
                StaffAttendanceTimeLogMonthlyViewModel.GenerateColumns(value, ColumnNames, MonthlyDates);
                HtmlColumns = ColumnNames;
            }
        }

        public String StaffMemberName { get; set; }
        public List<AttendanceInfoViewModel> MonthlyAttendanceInfos { get; set; }

        public List<DateTime> MonthlyDates { get; set; } = new List<DateTime>();

        /// <summary>
        /// Adds a "Name" column, then one label per day of TimeDate's month; the month is
        /// zero-padded to build a day-one date string. For example, a February 2024 date gives
        /// "Name" plus 29 labels, "01, Thu" through "29, Thu" under an English culture.
        /// </summary>
        public static void GenerateColumns(DateTime TimeDate, List<String> columnNames, List<DateTime> dates)
        {
            columnNames.Clear();
            columnNames.Add("Name");
            String zeroString = TimeDate.Month < 10 ? "0" : "";
            String dateString = "01-" + zeroString + TimeDate.Month.ToString() + "-" + TimeDate.Year.ToString();
            var month_start = DateTime.ParseExact(dateString, AppConfig.DateStringFormatNumeric, CultureInfo.InvariantCulture);
            // The loop stops before the first day of the next month, so the month's length of 28
            // to 31 days comes from the calendar.
            var month_ended = month_start.AddMonths(1);
            for (var month_started = month_start; month_started < month_ended; month_started = month_started.AddDays(1))
            {

                columnNames.Add(month_started.ToString("dd, ddd"));
                dates.Add(month_started);
            }
        }
        /// <summary>
        /// Emits one row: the HTML-encoded staff name, then one cell per entry in MonthlyDates in
        /// order; targetColumns is not read.
        /// </summary>
        public override String GetHtmlForDisplay(List<String> targetColumns)
        {
            String buildHTML = "<tr>\n";
            buildHTML += $"\t<td>{WebUtility.HtmlEncode(StaffMemberName)}</td>\n";
            foreach (var date in MonthlyDates)
            {
                // Only the first record whose calendar date matches is used; the time of day is
                // ignored.
                var AttendanceInfoAtDate = MonthlyAttendanceInfos.Where(a => a.DateTime.Date == date.Date).FirstOrDefault();
                if (AttendanceInfoAtDate != null)
                {
                    buildHTML += $"\t<td>{GetPropertyStringValue(AttendanceInfoAtDate.EntryTime, nameof(AttendanceInfoAtDate.EntryTime))}\n" +
                    $"{GetPropertyStringValue(AttendanceInfoAtDate.ExitTime, nameof(AttendanceInfoAtDate.ExitTime))}\n</td>\n";
                }
                else
                {
                    // Days with no attendance record get a dash placeholder cell.
                    buildHTML += $"\t<td>-\n-\n-\n</td>\n";
                }
            }
            buildHTML += "</tr>";

            return buildHTML;
        }

        /// <summary>
        /// Headers are passed through unchanged.
        /// </summary>
        public override List<string> GetHtmlHeadersForDisplay(List<string> targetColumns)
        {
            return targetColumns;
        }
    }
}
