/*
 * Converts text to a Color by trying four steps in order. It first tries a "#"-prefixed hex
 * string, then a name from the static Color fields of Colors, then a Color resource in the
 * application's resources, and last the text as hex without "#". Empty or null text gives
 * transparent. ConvertBack turns a Color back into a color name with the same value, or else into
 * an "#AARRGGBB" hex string.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.Converters
{
    public sealed class TextToColorConverter : IValueConverter
    {
        // ---- Named colors map from Microsoft.Maui.Graphics.Colors ----
        private static readonly Dictionary<string, Color> _named
            = typeof(Colors) // <- Generic "Colors" from Microsoft.Maui.Graphics
                .GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.FieldType == typeof(Color))
                .ToDictionary(p => p.Name, p => (Color)p.GetValue(null)!, StringComparer.OrdinalIgnoreCase);

        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is null) return Colors.Transparent;

            var s = value.ToString()?.Trim();
            if (string.IsNullOrWhiteSpace(s))
                return Colors.Transparent;

            // 1) Hex like "#RRGGBB" or "#AARRGGBB"
            if (s.StartsWith("#", StringComparison.Ordinal))
            {
                // Malformed "#" text returns transparent at once and does not go on to the name or
                // resource lookups.
                try { return Color.FromArgb(s); }
                catch { return Colors.Transparent; }
            }

            // 2) Named color like "Red", "Green"
            if (_named.TryGetValue(s, out var named))
                return named;

            // 3) Resource key if defined in App resources
            try
            {
                // Only a resource that is a Color is used; a resource of another type under the
                // same key falls through to the hex attempt.
                if (Application.Current?.Resources != null &&
                    Application.Current.Resources.TryGetValue(s, out var res) &&
                    res is Color c)
                {
                    return c;
                }
            }
            catch { /* ignore and try hex fallback */ }

            // 4) Hex without '#'
            try { return Color.FromArgb("#" + s); }
            catch { }

            return Colors.Transparent;
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is Color c)
            {
                // Equality compares channel values, so a color built from hex still maps back to a
                // name. When several names share one value, the first one enumerated is returned.
                var named = _named.FirstOrDefault(kv => kv.Value == c);
                // A default KeyValuePair has a null key, which means no named color matched.
                if (!string.IsNullOrEmpty(named.Key))
                    return named.Key;

                // Channels are truncated, not rounded; for example, 0.5 gives 127.5, which becomes
                // 127 and is written as 7F.
                int a = (int)(c.Alpha * 255f);
                int r = (int)(c.Red * 255f);
                int g = (int)(c.Green * 255f);
                int b = (int)(c.Blue * 255f);
                return $"#{a:X2}{r:X2}{g:X2}{b:X2}";
            }
            return string.Empty;
        }
    }
}
