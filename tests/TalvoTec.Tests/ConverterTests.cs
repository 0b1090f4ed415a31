/*
 * Calls the two custom value converters directly with the invariant culture. It checks the colours
 * TextToColorConverter gives for hex codes, colour names and bad input, and how
 * CurrencyHighlighterConverter cuts text into a FormattedString.
 */
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using TalvoTec.Custom.Converters;
using TalvoTec.Custom.Converters.FeeVouchers;

namespace TalvoTec.Tests;

public class ConverterTests
{
    [Fact]
    public void TextToColor_ReadsHexNamesAndFallsBackToTransparent()
    {
        var converter = new TextToColorConverter();
        Assert.Equal(Color.FromArgb("#FF0000"), converter.Convert("#FF0000", typeof(Color), null, CultureInfo.InvariantCulture));
        Assert.Equal(Colors.Green, converter.Convert("green", typeof(Color), null, CultureInfo.InvariantCulture));
        // A hex code without the leading # is still read; anything unreadable, and null, falls
        // back to Transparent.
        Assert.Equal(Color.FromArgb("#00FF00"), converter.Convert("00FF00", typeof(Color), null, CultureInfo.InvariantCulture));
        Assert.Equal(Colors.Transparent, converter.Convert("#nothex", typeof(Color), null, CultureInfo.InvariantCulture));
        Assert.Equal(Colors.Transparent, converter.Convert(null, typeof(Color), null, CultureInfo.InvariantCulture));
    }

    [Fact]
    public void CurrencyHighlighter_BoldsEachAmountAndKeepsTheTextBetween()
    {
        var spans = ((FormattedString)new CurrencyHighlighterConverter().Convert("Fee Rs.1500 due, fine Rs.200.", typeof(FormattedString), null, CultureInfo.InvariantCulture)).Spans;
        // Traced on the input: each amount is "Rs." plus its digits, so the full stop after 200
        // stays outside the bold span. That gives five spans that alternate plain and bold,
        // starting with plain.
        Assert.Equal(new[] { "Fee ", "Rs.1500", " due, fine ", "Rs.200", "." }, spans.Select(s => s.Text));
        Assert.Equal(new[] { false, true, false, true, false }, spans.Select(s => s.FontAttributes == FontAttributes.Bold));
    }
}
