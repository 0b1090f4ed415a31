/*
 * Upload page variant that shows the confirmation button and raises SelectionConfirmed after the
 * base click handling.
 */
using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;
using TalvoTec.Custom.ViewModels;
using System;

namespace TalvoTec.Custom.Helpers.SubPages;

public class UploadsSelectionPage: UploadsHandlerPage {
    public event EventHandler SelectionConfirmed;
    public UploadsSelectionPage(ObservableCollection<UploadItemViewModel> uploadsCollection) : base(uploadsCollection) {
        ConfirmationButton.IsVisible = true;
    }

    protected override void ConfirmationButtonClicked(object sender, EventArgs e) {
        base.ConfirmationButtonClicked(sender, e);
        // Raised with a null sender and null args, so handlers must not rely on either.
        SelectionConfirmed?.Invoke(null, null);
    }

}
