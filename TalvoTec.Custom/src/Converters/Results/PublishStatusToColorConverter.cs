/*
 * One-way converter that turns a result's visibility text into green or red for display.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.Converters.Results
{
    /// <summary>
    /// Colour of a result's visibility text (ResultModelDTO.VisibilityStatus): "Published" green,
    /// "Hidden" red.
    /// </summary>
    public class PublishStatusToColorConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // The 'as string' cast turns any non-string value, null included, into null. That
            // value, and every string other than exactly "Published", gives red.
            return value as string == "Published" ? Colors.Green : Colors.Red;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Only Convert is usable; a binding that writes back through this converter throws.
            throw new NotImplementedException();
        }
    }
}
