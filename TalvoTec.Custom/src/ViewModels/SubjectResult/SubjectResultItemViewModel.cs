/*
 * Turns a subject result DTO into a bindable list item that raises property change events and can
 * be told to play an animation. The animate command drives this through the StartAnimation
 * property.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace TalvoTec.Custom.ViewModels.SubjectResult
{
	public class SubjectResultItemViewModel : ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult.SubjectResultItemDTO, INotifyPropertyChanged, ModelsSharedProject.DataModels.Custom.Interfaces.IAnimatableModel
	{
        public ICommand Animate { get; set;}

		private bool _StartAnimation;

		public bool StartAnimation
        {
            get { return _StartAnimation; }
            set
            {
                _StartAnimation = value;
                OnPropertyChanged(nameof(StartAnimation));
            }
        }

        /// <summary>
        /// Hides the base type's event; because this class re-declares INotifyPropertyChanged,
        /// subscribers reached through that interface get this event.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public SubjectResultItemViewModel(ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult.SubjectResultItemDTO la)
        {
            // Only these five values are copied from the DTO; any other DTO properties keep their
            // defaults on the new item.
            ModelId = la.ModelId;
            Name = la.Name;
            ImageURL = la.ImageURL;
            DateTime = la.DateTime;
            IsHidden = la.IsHidden;
            // Setting true then false raises two change notifications in a row, giving bound views
            // a pulse to start the animation; the flag ends as false. The second lambda lets the
            // command run at any time.
            Animate = new Command( () =>
			{
				StartAnimation = true;
				StartAnimation = false;
            }, ()=> true);
        }
    }
}
