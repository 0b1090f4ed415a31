/*
 * Turns a grade's color name into a Color. The four names in the dictionary map to their colors,
 * an empty or null value falls back to the "Primary" entry of the app's first merged resource
 * dictionary, and any other name gives black.
 */
using System.Globalization;
using Microsoft.Maui.Graphics.Converters;

namespace TalvoTec.Custom.Converters
{
    public class GradeNameToColorConverter : IValueConverter
    {
        /// <summary>
        /// Keys use the default case-sensitive comparer, so "red" does not match "Red" and comes
        /// out black.
        /// </summary>
        public static Dictionary<string, Microsoft.Maui.Graphics.Color> ColorsNameDictionary = new Dictionary<string, Microsoft.Maui.Graphics.Color>()
        {
             { "Red", Colors.Red},
             { "Blue",Colors.Blue},
             { "Green",Colors.Green},
             { "Yellow",Colors.Yellow}
        };
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (String.IsNullOrEmpty(value?.ToString()))
            {
                // If that entry is not a Color, the as-cast yields null.
                return App.Current.Resources.MergedDictionaries.First()["Primary"] as Microsoft.Maui.Graphics.Color;
            }
            if (ColorsNameDictionary.Keys.Contains(value.ToString()))
            {
                return ColorsNameDictionary[value.ToString()];
            }
            return Colors.Black;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
