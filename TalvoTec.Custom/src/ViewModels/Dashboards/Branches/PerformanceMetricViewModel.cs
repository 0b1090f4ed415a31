/*
 * Prepares a performance metric for display by filling in its border colour, text colour and title
 * from the metric type and its Score string. Initialize must run after the DTO fields are set. It
 * resets the border, lets SetTextColour choose colours for the type, and takes the title from the
 * enum's display name. Many types are coloured by GetColorByPercentage, which pulls the first
 * number out of Score and applies thresholds specific to the type. Colours are either hex strings
 * from Colors or the names Primary and Gray200.
 */
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.Custom.Enums;
using Microsoft.Maui.Graphics;
using System.Text.RegularExpressions;
using System.Globalization;

namespace TalvoTec.Custom.ViewModels.Dashboards.Branches
{
    public class PerformanceMetricViewModel : PerformanceMetricDto
    {
        public PerformanceMetricViewModel()
        {

        }

        /// <summary>
        /// Returns this so the call can be chained after construction. Calling it again resets the
        /// border before recolouring.
        /// </summary>
        public PerformanceMetricViewModel Initialize()
        {
            // Set before SetTextColour so the summary types there can override it.
            BorderColor = "Gray200";

            SetTextColour();

            Title = PerformanceMetricType.GetDisplayNameFromEnumValue();

            return this;
        }

        /// <summary>
        /// Virtual so a derived metric can change the scheme. Status words are matched
        /// case-insensitively: Unpaid for revenue and payments and Pending for the admin quality
        /// metric give red. Any other value, including empty, gives Primary.
        /// </summary>
        protected virtual void SetTextColour()
    {
        switch (PerformanceMetricType)
        {
            case PerformanceMetricTypes.TotalRevenue:
            case PerformanceMetricTypes.TotalPayments:
                if (!string.IsNullOrWhiteSpace(Score) && Score.Equals("Unpaid", StringComparison.OrdinalIgnoreCase))
                {
                    TextColor = Colors.Red.ToHex();
                }
                else
                {
                    TextColor = "Primary";
                }
                break;

            // TotalOutstanding and the other types sent to GetColorByPercentage get their colour
            // from thresholds chosen there by type.
            case PerformanceMetricTypes.TotalOutstanding:
                TextColor = GetColorByPercentage(Score);
                break;

            case PerformanceMetricTypes.TotalSMSCosts:
                TextColor = Colors.Black.ToHex();
                break;

            case PerformanceMetricTypes.ClassTestPerformance:
                TextColor = GetColorByPercentage(Score);
                break;

            case PerformanceMetricTypes.ClassTestSubmissions:
                TextColor = GetColorByPercentage(Score);
                break;

            case PerformanceMetricTypes.SchoolAverage:
                TextColor = GetColorByPercentage(Score);
                break;

            case PerformanceMetricTypes.StudentAverage:
                TextColor = GetColorByPercentage(Score);
                break;

            case PerformanceMetricTypes.BehaviourTrackingAdminQualityMetric:
                if (!string.IsNullOrWhiteSpace(Score) && Score.Equals("Pending", StringComparison.OrdinalIgnoreCase))
                {
                    TextColor = Colors.Red.ToHex();
                }
                else
                {
                    TextColor = "Primary";
                }
                break;

            case PerformanceMetricTypes.TotalBurden:
                TextColor = GetColorByPercentage(Score);
                break;

            case PerformanceMetricTypes.BehaviourTrackingAdminPerformance:
                TextColor = GetColorByPercentage(Score);
                break;

            case PerformanceMetricTypes.BehaviourTrackingAttendance:
                TextColor = GetColorByPercentage(Score);
                break;
            case PerformanceMetricTypes.TimeTabledLessonEngagementPercentage:
                TextColor = GetColorByPercentage(Score);
                break;
            case PerformanceMetricTypes.TimetabledLessonEngagement:
                TextColor = Colors.Black.ToHex();
                break;
            case PerformanceMetricTypes.TotalStudents:
                TextColor = Colors.Black.ToHex();
                break;
            case PerformanceMetricTypes.AverageAttendance:
                TextColor = GetColorByPercentage(Score);
                break;
            case PerformanceMetricTypes.TimetabledLessonsCount:
                TextColor = GetColorByPercentage(Score);
                break;
            // The summary types change the border, each to its own colour, and all use black text.
            case PerformanceMetricTypes.TimetableMetrics:
                BorderColor = Colors.MediumVioletRed.ToHex();

                TextColor = Colors.Black.ToHex();
                break;
            case PerformanceMetricTypes.TimeTableLessonsSummary:
                BorderColor = Colors.SteelBlue.ToHex();

                TextColor = Colors.Black.ToHex();
                break;
            case PerformanceMetricTypes.BehaviorTrackingSummaryMetrics:
                BorderColor = Colors.DarkGoldenrod.ToHex();
                TextColor = Colors.Black.ToHex();
                break;
            case PerformanceMetricTypes.AttendanceSummaryMetrics:
                BorderColor = Colors.MediumSeaGreen.ToHex();
                TextColor = Colors.Black.ToHex();
                break;
            case PerformanceMetricTypes.StudentEnrollmentMetrics:
                BorderColor = Colors.Teal.ToHex();
                TextColor = Colors.Black.ToHex();
                break;
            case PerformanceMetricTypes.SubjectPerformance:
                TextColor = GetColorByPercentage(Score);
                break;
            // Any type not listed gets black text and keeps the default border.
            default:
                TextColor = Colors.Black.ToHex();
                break;
        }
    }

        /// <summary>
        /// Returns false, with value left at 0, for blank input or input without digits.
        /// </summary>
        protected bool TryParseNumericValue(string input, out double value)
    {
        value = 0;
        if (string.IsNullOrWhiteSpace(input)) return false;

        // Takes only the first number, with an optional leading minus and a dot fraction. For
        // example, "87.5%" gives 87.5, "1,250" gives 1 and "3 of 5" gives 3.
        var match = Regex.Match(input, @"-?\d+(\.\d+)?"); // matches integers and decimals
        if (!match.Success) return false;

        // Parses with the invariant culture because the regex only captures a dot decimal.
        return double.TryParse(match.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

        protected string GetColorByPercentage(string score)
        {
            // A Score with no number gives gray for every type.
            if (!TryParseNumericValue(score, out double percentage))
                return Colors.Gray.ToHex();

            switch (PerformanceMetricType)
            {
                // Five bands: 85 gives Primary, 80 and 70 give orange, 65 gives orange-red and
                // 49.9 gives red.
                case PerformanceMetricTypes.ClassTestSubmissions:
                case PerformanceMetricTypes.SchoolAverage:
                case PerformanceMetricTypes.StudentAverage:
                case PerformanceMetricTypes.TotalBurden:
                case PerformanceMetricTypes.SubjectPerformance:
                    if (percentage > 80)
                        return "Primary";
                    else if (percentage >= 70 && percentage <= 80)
                        return Colors.Orange.ToHex();
                    else if (percentage >= 50 && percentage < 70)
                        return Colors.OrangeRed.ToHex();
                    else
                        return Colors.Red.ToHex();

                // Stricter bands: 96 gives Primary, 80 to 95 gives orange and 79.9 gives red.
                case PerformanceMetricTypes.ClassTestPerformance:
                case PerformanceMetricTypes.BehaviourTrackingAttendance:
                case PerformanceMetricTypes.TimeTabledLessonEngagementPercentage:
                    if (percentage > 95)
                        return "Primary";
                    else if (percentage >= 80 && percentage <= 95)
                        return Colors.Orange.ToHex();
                    else
                        return Colors.Red.ToHex();

                // Read as a rating: exactly 5 gives Primary, 4.5 gives green, 3.2 gives orange, 2
                // gives orange-red and 1.9 gives red.
                case PerformanceMetricTypes.BehaviourTrackingAdminPerformance:
                    if (percentage == 5)
                        return "Primary";
                    else if (percentage >= 4)
                        return Colors.Green.ToHex();
                    else if (percentage >= 3)
                        return Colors.Orange.ToHex();
                    else if (percentage >= 2)
                        return Colors.OrangeRed.ToHex();
                    else
                        return Colors.Red.ToHex();

                // Any count above 1 gives Primary, so both 1 and 0 give red.
                case PerformanceMetricTypes.TimetabledLessonsCount:

                    if (percentage > 1)
                        return "Primary";
                    else
                        return Colors.Red.ToHex();

                // Zero or a negative amount gives Primary and any positive amount gives red. For
                // example, "1,500" parses as 1 and is red.
                case PerformanceMetricTypes.TotalOutstanding:
                    if (percentage <= 0)
                        return "Primary";
                    else
                        return Colors.Red.ToHex();

                // Low values are good here: 9 gives Primary, 10 to 20 gives orange and 20.5 gives
                // red.
                case PerformanceMetricTypes.AverageAttendance:
                    if (percentage<10)
                        return "Primary";
                    else if (percentage >= 10 &&  percentage <= 20)
                        return Colors.Orange.ToHex();
                    else
                        return Colors.Red.ToHex();
                // Gives black for types not listed above. Every type SetTextColour sends here is
                // listed, so it never falls through.
                default:
                    return Colors.Black.ToHex();
            }
        }
    }
}
