using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Converters.TimeTable
{
    /// <summary>
    /// One binding, the period type: white text on the grey cells PeriodTypeToBackgroundColorConverter
    /// gives breaks and custom periods, black on the others.
    /// </summary>
    public class PeriodTypeToTextColorConverter : IMultiValueConverter
    {
        public object? Convert(object[] values, Type targetType, object? parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0 || values[0] is not PeriodType period) return null;
            return period is PeriodType.Recess or PeriodType.Custom ? Colors.White : Colors.Black;
        }

        public object?[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
