/*
 * Shows a category weight of exactly 1 as the word "Default" and any other weight as its number
 * text. ConvertBack parses edited text back into a weight.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Converters.Results
{
    public class CategoryWeightToTextConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // The value must be a boxed double; null or another numeric type makes this unboxing
            // cast fail.
            if((double)value == 1)
            {
                return "Default";
            }
            return value.ToString();
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (Double.TryParse((string)value, out var result))
            {
                return result;
            }
            // Text that does not parse, including "Default" itself, goes back to a weight of 1.
            return 1;
        }
    }
}
