using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.Converters
{
    /// <summary>
    /// Shortens text for list items: the parameter is the number of characters kept, and a
    /// shortened text ends with "...". Text no longer than that is returned as it is.
    /// </summary>
    public class FullTextToShortTextConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            var text = value as string;
            if (text == null || !int.TryParse(parameter?.ToString(), out int maxLength) || text.Length <= maxLength)
            {
                return text;
            }

            return text.Substring(0, maxLength) + "...";
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
