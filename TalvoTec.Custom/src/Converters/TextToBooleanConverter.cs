using System.Globalization;
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.Converters
{
    /// <summary>
    /// True for a text that is not null or empty, so an entry without text is hidden.
    /// </summary>
    public class TextToBooleanConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value?.ToString());
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Visibility gives no text back.
            return Binding.DoNothing;
        }
    }
}
