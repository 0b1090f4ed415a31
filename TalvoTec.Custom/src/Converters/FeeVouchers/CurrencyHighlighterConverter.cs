/*
 * Splits a string into a FormattedString in which each amount written as "Rs." followed by digits
 * is shown bold and black. The surrounding text is left in plain spans that keep the label's own
 * styling.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.Converters.FeeVouchers
{
    public class CurrencyHighlighterConverter : IValueConverter
    {
        /// <summary>
        /// The pattern matches only an unbroken run of digits, so in "Rs.1,500" only "Rs.1" is
        /// bolded. Matching ignores case, so "rs.20" is also highlighted.
        /// </summary>
        private static readonly Regex currencyRegex = new Regex(@"Rs\.\d+", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            string? text = value as string ?? string.Empty;
            FormattedString formatted = new FormattedString();
            // Holds the end of the previous match; the text between it and the next match becomes
            // a plain span. For example, "Pay Rs.500 now" gives "Pay ", then a bold "Rs.500", then
            // " now".
            int currentIndex = 0;

            foreach (Match match in currencyRegex.Matches(text))
            {
                if (match.Index > currentIndex)
                {
                    string before = text.Substring(currentIndex, match.Index - currentIndex);
                    formatted.Spans.Add(new Span { Text = before});
                }

                formatted.Spans.Add(new Span { Text = match.Value, FontAttributes = FontAttributes.Bold, TextColor = Colors.Black });
                currentIndex = match.Index + match.Length;
            }

            // Adds the text after the last match, or the whole string when nothing matched. A null
            // value gives an empty FormattedString.
            if (currentIndex < text.Length)
            {
                formatted.Spans.Add(new Span { Text = text.Substring(currentIndex) });
            }

            return formatted;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
