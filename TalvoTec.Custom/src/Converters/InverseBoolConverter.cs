using System.Globalization;
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.Converters
{
    /// <summary>
    /// The opposite of a boolean, both ways (a tutor's view hides what a student's shows).
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return value is not true;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return value is not true;
        }
    }
}
