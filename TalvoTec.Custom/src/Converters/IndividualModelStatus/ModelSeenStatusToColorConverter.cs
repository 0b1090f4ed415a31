/*
 * Colors a model's read status green when its text maps, through the AppEnums display names, to
 * ModelReadStatusTypes.Seen, and red for every other status.
 */
using System.Globalization;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Converters.IndividualModelStatus
{
    public class ModelSeenStatusToColorConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // The value must not be null, because ToString is called on it directly before the
            // lookup.
            var status = (ModelReadStatusTypes)AppEnums.GetEnumFromDisplayName(value.ToString(), typeof(ModelReadStatusTypes));
               
            if (status== ModelReadStatusTypes.Seen)
            {
                return Colors.Green;
            }
            else
            {
                return Colors.Red;
            }
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
