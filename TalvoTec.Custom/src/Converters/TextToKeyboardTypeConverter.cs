/*
 * Chooses an entry keyboard from text. Exactly "Numeric" or "Text" (case-sensitive) give those
 * keyboards; anything else, including null, gives the default keyboard.
 */
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.Converters
{
    public class TextToKeyboardTypeConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value?.ToString() == "Numeric")
            {
                return Keyboard.Numeric;
            }
            else if (value?.ToString() == "Text")
            {
                return Keyboard.Text;
            }

            return Keyboard.Default;
        }

        public object? ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            // A value that is not a Keyboard gives null.
            return (value as Keyboard)?.ToString();
        }
    }
}
