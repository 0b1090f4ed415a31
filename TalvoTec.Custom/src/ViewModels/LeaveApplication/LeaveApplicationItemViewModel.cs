/*
 * Wraps a leave application list entry in a bindable item with an animation trigger: the
 * constructor copies the DTO's fields and builds a command that pulses the StartAnimation flag.
 */
using TalvoTec.Custom.AccountTemplates.ViewModels;
using ModelsSharedProject.DataModels.Custom.Interfaces;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Application;
using System.ComponentModel;
using System.Windows.Input;

namespace TalvoTec.Custom.ViewModels.LeaveApplication
{
    public class LeaveApplicationItemViewModel : LeaveApplicationItemDTO, INotifyPropertyChanged, IAnimatableModel
    {
        public ICommand Animate { get; set; }
        private bool _StartAnimation;
        public bool StartAnimation
        {
            get => _StartAnimation; set
            {
                _StartAnimation = value;
                OnPropertyChanged(nameof(StartAnimation));
            }
        }
        public LeaveApplicationItemViewModel(LeaveApplicationItemDTO la)
        {
            // Only these five fields are copied; other DTO properties keep their defaults here.
            ModelId = la.ModelId;
            Name = la.Name;
            DateTime = la.DateTime;
            StudentName = la.StudentName;
            Status = la.Status;
            // The true-then-false pair sends two change notifications, acting as a one-shot signal
            // to the bound view while leaving the flag false.
            Animate = new Command(() =>
            {
                StartAnimation = true;
                StartAnimation = false;
            },
            () => true);
        }
    }
}
