/*
 * Formats a DateTime as text using the app's shared format strings and the invariant culture, so
 * the output does not change with the device locale. A converter parameter whose string form is
 * exactly "True" selects the date-and-time format; any other parameter selects the date-only
 * format.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ModelsSharedProject;

namespace TalvoTec.Custom.Converters
{
    public class DateTimeToTextConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // A null input gives null, so the bound text stays empty instead of showing a default
            // date.
            if (value == null) 
            { 
                return null; 
            }

            var type= value.GetType();

            // A value that is not a date falls through to the final return null.
            if (type == typeof(DateTime)) 
            {
                var dateTime = (DateTime)value;
                // A missing parameter selects the date-only format.
                return dateTime.ToString(parameter?.ToString() == "True" ? AppConfig.DateTimeStringFormat : AppConfig.DateStringFormat, CultureInfo.InvariantCulture);
            }
            else if (type == typeof(DateTime?))
            {
                var dateTime = (DateTime?)value;
                if (dateTime == null)
                {
                    return null;
                }
                return dateTime.Value.ToString(parameter?.ToString() == "True" ? AppConfig.DateTimeStringFormat : AppConfig.DateStringFormat, CultureInfo.InvariantCulture);
            }

            return null;

        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
