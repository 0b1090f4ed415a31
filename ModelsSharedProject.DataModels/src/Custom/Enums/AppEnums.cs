using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Display names of enum values and properties, from their [Display(Name)] attributes, and the
    /// way back from a display name to the value.
    /// </summary>
    public static class AppEnums
    {
        /// <summary>
        /// The [Display(Name)] of the value's member, else the member's own name; "" for null.
        /// </summary>
        public static string GetDisplayNameFromEnumValue(this Enum value)
        {
            if (value == null)
                return "";
            var member = value.GetType().GetField(value.ToString());
            return member?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? value.ToString();
        }

        public static string GetDisplayNameFromEnumValue(object value)
        {
            return value is Enum e ? e.GetDisplayNameFromEnumValue() : value?.ToString() ?? "";
        }

        /// <summary>
        /// The [Display(Name)] of the named property of the object, else the property name.
        /// </summary>
        public static string GetDisplayName(object model, string propertyName)
        {
            var property = model?.GetType().GetProperty(propertyName ?? "");
            return property?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? propertyName;
        }

        /// <summary>
        /// The value of enumType whose display name (or member name) is displayName; null when none is.
        /// </summary>
        public static Enum GetEnumFromDisplayName(this string displayName, Type enumType)
        {
            return GetEnumDisplayNameDictionary(enumType)
                .Where(p => p.Key == displayName || p.Value.ToString() == displayName)
                .Select(p => p.Value)
                .FirstOrDefault();
        }

        /// <summary>
        /// Each value of enumType keyed by its display name, in declaration order.
        /// </summary>
        public static Dictionary<string, Enum> GetEnumDisplayNameDictionary(Type enumType)
        {
            var values = new Dictionary<string, Enum>();
            foreach (Enum value in Enum.GetValues(enumType))
                values.TryAdd(value.GetDisplayNameFromEnumValue(), value);
            return values;
        }

        public static ClassTestGeneralCategories? GetTestCategoryFromDisplayName(string displayName)
        {
            return (ClassTestGeneralCategories?)GetEnumFromDisplayName(displayName, typeof(ClassTestGeneralCategories));
        }

        /// <summary>
        /// A display name of several words becomes its initials ("Weekly Test" gives "WT"); a single
        /// word stays as it is.
        /// </summary>
        public static string ClassTestCategoryToShorName(ClassTestGeneralCategories category)
        {
            var words = category.GetDisplayNameFromEnumValue().Split(new[] { ' ', '/' }, StringSplitOptions.RemoveEmptyEntries);
            return words.Length > 1 ? string.Concat(words.Select(w => char.ToUpperInvariant(w[0]))) : words.FirstOrDefault() ?? "";
        }
    }
}
