/*
 * Colors a payment status red when its text contains "pending" or "due" in any letter case, and
 * green otherwise. For example, "Overdue" contains "due" and is red, while "Paid" is green.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.Converters.Payments
{
    public class PaymentStatusToColorConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // The value must be a non-null string, because both the cast and ToLowerInvariant
            // depend on it.
            var status = (string)value;

            if (status.ToLowerInvariant().Contains("pending") || status.ToLowerInvariant().Contains("due"))
            {
                return Colors.Red;
            }
            else
            {
                return Colors.Green;
            }
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
