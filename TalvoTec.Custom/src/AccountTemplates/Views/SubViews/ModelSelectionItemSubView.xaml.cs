/*
 * Code-behind for a MAUI content view that adds no logic of its own beyond loading its XAML.
 */
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews
{
    public partial class ModelSelectionItemSubView : ContentView
    {
        public ModelSelectionItemSubView()
        {
            // Builds the XAML-declared content, so it must run before any child is used.
            InitializeComponent();
        }
    }
}
