/*
 * Builds an absolute URL by joining StaticReferences.RemoteServerUrl and the bound relative path
 * with one slash. For example, "img/a.png" becomes RemoteServerUrl + "/img/a.png"; a null value
 * gives the base URL followed by a slash.
 */
using System.Globalization;
using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Converters
{

    public class RelativeToAbsoluteUrlConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Combine the base URL with the relative path
            return StaticReferences.RemoteServerUrl + "/" + value?.ToString();
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
