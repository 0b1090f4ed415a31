using System.Globalization;

namespace TalvoTec.Custom.Converters
{
    /// <summary>
    /// Colours a staff member by registration status, from the StaffDTO's UserId: green once the
    /// member has claimed the role code with an account (a UserId), red while nobody has.
    /// </summary>
    public class StaffRegistrationStatusToColorConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return value is int ? Colors.Green : Colors.Red;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
