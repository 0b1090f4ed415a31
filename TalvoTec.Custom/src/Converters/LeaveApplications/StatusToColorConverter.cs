/*
 * Turns a leave application status into a colour for one-way bindings; converting a colour back to
 * a status is not supported.
 */
using System;
using System.Globalization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Converters.LeaveApplications
{
    /// <summary>
    /// Pending is orange and approved green; every other status value, not only rejected, is red.
    /// </summary>
    public class StatusToColorConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // A null value throws here when unboxed, so the binding must always supply a status.
            var status = (LeaveApplicationStatus)value;    
            if(status == LeaveApplicationStatus.Pending) 
            {
                return Colors.Orange;
            }
            else if (status == LeaveApplicationStatus.Approved)
            {
                return Colors.Green;
            }
            else // rejected
            {
                return Colors.Red;
            }
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Always throws, so bindings using this converter must not be TwoWay or
            // OneWayToSource.
            throw new NotImplementedException();
        }
    }
}
