using System.Globalization;

namespace TalvoTec.Custom.Converters.FeeVouchers;

/// <summary>
/// Drops the sign of a voucher's receivable, since the heading beside it already says whether the
/// amount is owed or was received in excess; a null receivable shows as 0.
/// </summary>
public class FeeReceivableToSignConvereter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var receivable = value as double?;
        return Math.Abs(receivable ?? 0);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
