/*
 * Binding converter that maps a student attendance status to a colour: A gives red, L gives
 * orange, and every other status falls back to the app's Primary colour. ConvertBack throws, so it
 * only works in one-way bindings.
 */
using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject.DataModels.Custom.Enums;
using System;
using System.Globalization;

namespace TalvoTec.Custom.Converters.Attendances
{
    public class AttendanceStatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //should already be a non-null enum
            var status = (StudentAttendanceStatus)value;

            if(status == StudentAttendanceStatus.A) return Colors.Red;
            if(status == StudentAttendanceStatus.L) return Colors.Orange;

            // The Primary colour comes from the first merged resource dictionary, not from the
            // top-level application resources.
            return StaticReferences.GetTargetColor("Primary");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
