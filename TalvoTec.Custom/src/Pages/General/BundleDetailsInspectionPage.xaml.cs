/*
 * Lists a bundle's items under its name, rendering them with a data template looked up by key in
 * the application-wide resources, and closes itself from whichever navigation stack holds it when
 * back is tapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalvoTec.Custom.Pages.General;

public partial class BundleDetailsInspectionPage : ContentPage
{
    public BundleDetailsInspectionPage(string bundleName, IEnumerable<object> collection, string DataTemplateKey)
    {
        InitializeComponent();
        TitleLabel.Text = bundleName;
        // The key must name a DataTemplate in the application resources; the template is set
        // before the items so they render with it.
        SubCollectionDisplayCollection.ItemTemplate = (DataTemplate)Microsoft.Maui.Controls.Application.Current!.Resources[DataTemplateKey];
        SubCollectionDisplayCollection.ItemsSource = collection;
    }

    protected void BackLabelTapped(object sender, TappedEventArgs e)
    {
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            // The pop is not awaited, so this handler returns before the page is gone.
            Shell.Current.Navigation.PopModalAsync();
        }
        else
        {
            Shell.Current.Navigation.PopAsync();
        }
    }
}
