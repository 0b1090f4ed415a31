/*
 * Picks a timetable cell background from three bound values: a PeriodType and two ints. Every
 * break or custom period is gray, and so is any non-class period whose second value exceeds 5.
 * Other periods alternate between a fixed ARGB color when the third value is even and AliceBlue
 * when it is odd.
 */
using System;
using System.Globalization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Converters.TimeTable
{
    public class PeriodTypeToBackgroundColorConverter : IMultiValueConverter
    {
        public object? Convert(object[] values, Type targetType, object? parameter, CultureInfo culture)
        {
            try
            {
                // All three values are required; if any is null, the converter returns null and
                // sets no color.
                if (values[0] == null || values[1] == null|| values[2] == null)
                {
                    return null;
                }
                var period = (PeriodType)values[0];

                // For example, a second value of 6 with a break period gives gray, while with a
                // class period it goes on to the alternating colors.
                if((int)values[1] > 5 && period != PeriodType.Class)
                {
                    return Colors.Gray;
                }

                if (period == PeriodType.Break)
                {
                    return Colors.Gray;
                }
                else if(period == PeriodType.Custom)
                {
                    return Colors.Gray;
                }

                Color bgColor = Colors.White;
                    

                // For example, 4 gives the fixed color and 3 gives AliceBlue. A negative odd value
                // leaves a remainder of -1, so it also gets AliceBlue.
                if ((int)values[2] % 2 == 0)
                {
                    bgColor = Color.FromArgb("FFb9deff");
                }
                else
                {
                    bgColor = Colors.AliceBlue;
                }

                return bgColor;
            }
            catch (Exception)
            {
                // Fewer than three values, or a non-PeriodType or non-int where a cast expects
                // one, make the code throw, and the result is null.
                return null;
            }

        }

        public object?[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
