using System.Globalization;
using Microsoft.Maui.Controls;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Converters.TimeTable
{
    /// <summary>
    /// Two bindings, a period's short subject name and its type: a class period shows its subject,
    /// any other period the type's display name ("Break", "Free", ...).
    /// </summary>
    public class SubjectNameToDisplayConverter : IMultiValueConverter
    {
        public object? Convert(object[] values, Type targetType, object? parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2) return null;
            if (values[1] is PeriodType period && period != PeriodType.Regular)
                return AppEnums.GetDisplayNameFromEnumValue(period);
            return values[0] as string;
        }

        public object?[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
