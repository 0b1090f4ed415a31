using System.Globalization;

namespace TalvoTec.Custom.Converters.FeeVouchers;

/// <summary>
/// Colours a voucher's receivable: red while an amount is still owed, green when nothing is owed
/// or more than the voucher was received.
/// </summary>
public class FeeReceivableToTextColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var receivable = value as double?;
        return receivable > 0 ? Colors.Red : Colors.Green;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
