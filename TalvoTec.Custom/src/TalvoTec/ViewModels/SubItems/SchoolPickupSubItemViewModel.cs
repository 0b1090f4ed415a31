/*
 * Holds the bindable state for one sub-item row: name text and color, main and cancel icons with
 * their size limits, a status label, a busy indicator and a flicker flag. Each property setter
 * stores the value and then raises a change notification, so bound controls refresh. Two commands
 * send icon taps to virtual handlers that are empty here. Derived types override those handlers
 * and can use the stored HubComms connection.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Graphics.Platform;
using System.Windows.Input;
using ClientLibrariesNET;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.ViewModels.SubItems
{
    public class SchoolPickupSubItemViewModel : BaseInfoViewModel
    {
        /// <summary>
        /// The setter raises a notification even when the new value equals the old one, so bindings
        /// refresh on every assignment.
        /// </summary>
        private bool _StartFlicker = false;
        public bool StartFlicker
        {
            get { return _StartFlicker; }
            set
            {
                _StartFlicker = value;
                // The notification names are string literals. If a property is renamed, its string
                // must be changed too, or bindings will stop updating.
                OnPropertyChanged("StartFlicker");
            }
        }


        private string _NameLabelText;
        public string NameLabelText
        {
            get { return _NameLabelText; }
            set
            {
                _NameLabelText = value;
                OnPropertyChanged("NameLabelText");
            }
        }

        protected Color defaultNameTextColor;

        private Color _NameTextColor = Colors.Black;
        /// <summary>
        /// `new` hides the NameTextColor member of BaseInfoViewModel. Bindings against this type
        /// see this property. Code that holds the object as BaseInfoViewModel reaches the base
        /// member instead.
        /// </summary>
        public new Color NameTextColor
        {
            get { return _NameTextColor; }
            set
            {
                _NameTextColor = value;
                OnPropertyChanged("NameTextColor");
            }
        }

        private double _MainImageMaxHeight;
        public double MainImageMaxHeight
        {
            get { return _MainImageMaxHeight; }
            set
            {
                _MainImageMaxHeight = value;
                OnPropertyChanged("MainImageMaxHeight");
            }
        }


        private double _MainImageMaxWidth;
        public double MainImageMaxWidth
        {
            get { return _MainImageMaxWidth; }
            set
            {
                _MainImageMaxWidth = value;
                OnPropertyChanged("MainImageMaxWidth");
            }
        }

        /// <summary>
        /// The main icon starts visible. The cancel icon below starts hidden because its bool
        /// defaults to false.
        /// </summary>
        private bool _IsMainImageIconVisible = true;
        public bool IsMainImageIconVisible
        {
            get { return _IsMainImageIconVisible; }
            set
            {
                _IsMainImageIconVisible = value;
                OnPropertyChanged("IsMainImageIconVisible");
            }
        }


        private ImageSource _MainImageIcon;
        public ImageSource MainImageIcon
        {
            get { return _MainImageIcon; }
            set
            {
                _MainImageIcon = value;
                OnPropertyChanged("MainImageIcon");
            }
        }

        /// <summary>
        /// This is a plain auto-property that raises no notification. Replacing the command after a
        /// control has bound to it will not reach that control.
        /// </summary>
        public ICommand MainImageIconTapCommand { get; set; }


        private double _MainCancelImageMaxWidth;
        public double MainCancelImageMaxWidth
        {
            get { return _MainCancelImageMaxWidth; }
            set
            {
                _MainCancelImageMaxWidth = value;
                OnPropertyChanged("MainCancelImageMaxWidth");
            }
        }


        private double _MainCancelImageMaxHeight;
        public double MainCancelImageMaxHeight
        {
            get { return _MainCancelImageMaxHeight; }
            set
            {
                _MainCancelImageMaxHeight = value;
                OnPropertyChanged("MainCancelImageMaxHeight");
            }
        }

        private bool _IsCancelIconVisible;
        public bool IsCancelIconVisible
        {
            get { return _IsCancelIconVisible; }
            set
            {
                _IsCancelIconVisible = value;
                OnPropertyChanged("IsCancelIconVisible");
            }
        }


        private ImageSource _MainCancelImageIcon;
        public ImageSource MainCancelImageIcon
        {
            get { return _MainCancelImageIcon; }
            set
            {
                _MainCancelImageIcon = value;
                OnPropertyChanged("MainCancelImageIcon");
            }
        }

        public ICommand CancelImageIconTapCommand { get; set; }


        private bool _IsStatusLabelVisible;
        public bool IsStatusLabelVisible
        {
            get { return _IsStatusLabelVisible; }
            set
            {
                _IsStatusLabelVisible = value;
                OnPropertyChanged("IsStatusLabelVisible");
            }
        }

        private string _StatusLabelText;
        public string StatusLabelText
        {
            get { return _StatusLabelText; }
            set
            {
                _StatusLabelText = value;
                OnPropertyChanged("StatusLabelText");
            }
        }

        private bool _IsActivityIndicatorRunning;
        public bool IsActivityIndicatorRunning
        {
            get { return _IsActivityIndicatorRunning; }
            set
            {
                _IsActivityIndicatorRunning = value;
                OnPropertyChanged("IsActivityIndicatorRunning");
            }
        }




        /// <summary>
        /// Until it is set, this is FontAttributes.None, the enum's zero value.
        /// </summary>
        private FontAttributes _MainNameLabelFontAttributes;
        public FontAttributes MainNameLabelFontAttributes
        {
            get { return _MainNameLabelFontAttributes; }
            set
            {
                _MainNameLabelFontAttributes = value;
                OnPropertyChanged("MainNameLabelFontAttributes");
            }
        }


        /// <summary>
        /// This is kept only for derived types; nothing in this class calls into it.
        /// </summary>
        protected HubComms mainHub;

        public SchoolPickupSubItemViewModel(HubComms extHubComms)
        {
            mainHub = extHubComms;

            // Both commands call their handlers with null sender and null arguments. Overrides
            // must not dereference either of them.
            CancelImageIconTapCommand = new Command(
                execute: () =>
                {
                    mainCancelImageIcon_Tapped(null, null);
                },
                canExecute: () =>
                {
                    return true;
                });


            MainImageIconTapCommand = new Command(
                execute: () =>
                {
                    mainImageIcon_Tapped(null, null);
                },
                canExecute: () =>
                {
                    return true;
                });
        }


        /// <summary>
        /// This handler is public, while the cancel handler is protected. Outside code can
        /// therefore call the main-icon handler directly, not only through the command.
        /// </summary>
        public virtual void mainImageIcon_Tapped(object sender, EventArgs e)
        {
        }


        protected virtual void mainCancelImageIcon_Tapped(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// This returns NameLabelText, so it is null until a name is set and changes whenever the
        /// name changes.
        /// </summary>
        protected string ParentListener
        {
            get
            {
                return NameLabelText;
            }
        }

    }
}
