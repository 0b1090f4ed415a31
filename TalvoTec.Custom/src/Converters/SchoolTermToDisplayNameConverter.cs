/*
 * Translates between school term numbers and their display names using the policy currently
 * selected in StaticReferences. The names shown therefore depend on which policy is selected when
 * the binding updates.
 */
using System.Globalization;
using Microsoft.Maui.Controls;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Converters
{
    public class SchoolTermToDisplayNameConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // The value must be a SchoolTermNumber; the unboxing cast fails on null or on any
            // other type.
            return TalvoTec.Custom.AccountTemplates.StaticReferences.CurrentlySelectedAppPolicy.GetDisplayNameForGivenSchoolTerm((SchoolTermNumber)value);
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return TalvoTec.Custom.AccountTemplates.StaticReferences.CurrentlySelectedAppPolicy.GetSchoolTermFromGivenDisplayName((string)value);
        }
    }
}
