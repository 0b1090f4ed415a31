/*
 * One-way binding converter that turns a status enum into its display text through AppEnums. A
 * null value is returned as null, and converting back throws.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using System.Globalization;

namespace TalvoTec.Custom.Converters.FeeVouchers;

public class FeeStatusToTextConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return null;
        }
        // The value goes to the helper uncast, not as a FeeVoucherStatus.
        var inputEnumValue = value;
        // Use the static helper function from AppEnums
        return AppEnums.GetDisplayNameFromEnumValue(inputEnumValue);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
