/*
 * Shows an attendance detail record by binding this view's XAML controls to the DTO passed in at
 * construction.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance;

namespace TalvoTec.Custom.Pages.SubViews.Attendances
{

    public partial class AttendanceViewReadOnly : ContentView
    {

        /// <summary>
        /// The DTO itself is the binding source; the view keeps no other reference to it.
        /// </summary>
        public AttendanceViewReadOnly(AttendanceDetailDTO vm)
        {
            InitializeComponent();
   
            // Set the BindingContext of your ChildView explicitly
            BindingContext = vm;
        }

        private void OnEditorTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void OnEditorCompleted(object sender, EventArgs e)
        { 
        }
    }
}
