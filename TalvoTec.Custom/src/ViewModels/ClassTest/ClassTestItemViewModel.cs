/*
 * Wraps a class test DTO as a bindable list item. The constructor copies the DTO's id, name, date,
 * status, recurrence and enum info into this instance. It also builds an Animate command that
 * pulses StartAnimation, so a bound view sees two change notifications and can play an animation.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using ModelsSharedProject.DataModels.ViewModels;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using ModelsSharedProject.DataModels.Custom.Interfaces;
using System.Windows.Input;

namespace TalvoTec.Custom.ViewModels.ClassTest
{
    public class ClassTestItemViewModel : ClassTestItemDTO, INotifyPropertyChanged, IAnimatableModel
    {
        public ICommand Animate { get; set; }

        private bool _StartAnimation;
        public bool StartAnimation
        {
            get => _StartAnimation;
            set
            {
                _StartAnimation = value;
                OnPropertyChanged(nameof(StartAnimation));
            }
        }
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. CallerMemberName fills in the
        /// calling member's name when no name is given.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #region IAnimatableModel
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        public ClassTestItemViewModel(ClassTestItemDTO la)
        {
            ModelId = la.ModelId;
            Name = la.Name;
            DateTime = la.DateTime;
            Status = la.Status;
            RecurrencePattern = la.RecurrencePattern;
            EnumInfo = la.EnumInfo;

            // Setting true then false in one call leaves the value false, so only the two
            // notifications carry the signal. The can-execute delegate always returns true.
            Animate = new Command(() =>
            {
                StartAnimation = true;
                StartAnimation = false;
            },
                () => true);
        }
    }
}
