/*
 * Code-behind for a MAUI content view whose layout and bindings come from its paired XAML.
 */
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews
{
    public partial class NestedLeafItemSubview : ContentView
    {
        public NestedLeafItemSubview()
        {
            // Generated loader for the XAML; without it the view would render empty.
            InitializeComponent();
        }
    }
}
