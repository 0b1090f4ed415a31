using System.Globalization;

namespace TalvoTec.Custom.Converters.FeeVouchers;

/// <summary>
/// Heading shown above a voucher's receivable: an amount still owed, nothing owed, or an amount
/// received beyond the voucher.
/// </summary>
public class FeeReceivableToDisplayMessageConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var receivable = value as double?;
        if (receivable > 0)
            return "Amount Receivable";
        if (receivable < 0)
            return "Excess Amount Received";
        return "Nothing Receivable";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
