/*
 * Binding converter that colours a fee voucher by its status: Pending is orange, Paid is green,
 * and any other status is red. ConvertBack throws, so it only works in one-way bindings.
 */
using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject.DataModels.Custom.Enums;
using System.Globalization;

namespace TalvoTec.Custom.Converters.FeeVouchers;

public class FeeStatusToColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The passed value should already be a non-null enum.
        var status = (FeeVoucherStatus)value;

        // An unboxing cast like the one above throws on null.
        if (status == FeeVoucherStatus.Pending) return Colors.Orange;
        if (status == FeeVoucherStatus.Paid) return Colors.Green;
       
        // Default for any other status
        return Colors.Red;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
