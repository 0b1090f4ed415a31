/*
 * Maps enum values to their display names and back through the shared AppEnums helpers.
 * ConvertBack casts the incoming value to string and passes the binding's target type so the
 * helper knows which enum to parse.
 */
using System.Globalization;
using Microsoft.Maui.Controls;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Converters
{
    public class EnumToDisplayNameConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return AppEnums.GetDisplayNameFromEnumValue(value as Enum);
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return AppEnums.GetEnumFromDisplayName((string)value, targetType);
        }
    }
}
