using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.Converters.Results
{
    /// <summary>
    /// Text of one subject cell in a class result row, bound to IsManuallyGradedResult,
    /// PercentageFraction and MarksAttained in that order: a manually graded subject shows its
    /// entered marks, any other its percentage fraction (as StudentTermResultViewModel prints it).
    /// </summary>
    public class PercentageFractionToOutputConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 3)
            {
                return null;
            }
            return values[0] is true ? values[2] : values[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
