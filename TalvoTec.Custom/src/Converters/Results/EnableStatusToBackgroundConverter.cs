using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.Converters.Results
{
    /// <summary>
    /// Background of a tappable tile: the colour given as parameter while enabled, light grey while
    /// disabled.
    /// </summary>
    public class EnableStatusToBackgroundConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is true)
            {
                return parameter as Color ?? Colors.Transparent;
            }
            return Colors.LightGray;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
