using System.Globalization;

namespace TalvoTec.Custom.Converters.TimeTable
{
    /// <summary>
    /// Colours a grade's weekly period tally against its weekly limit (values in that order):
    /// green when they match, red otherwise.
    /// </summary>
    public class WeeklyTallyToColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2 || values[0] is not int tally || values[1] is not int limit)
                return Colors.Black;

            return tally == limit ? Colors.Green : Colors.Red;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
