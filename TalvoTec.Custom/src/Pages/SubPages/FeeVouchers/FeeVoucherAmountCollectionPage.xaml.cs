/*
 * Lets the user enter a received amount and choose a parent for a PaymentCollectionDTO, then posts
 * it to FeeVouchers/CollectPayment with the main account's JWT token. The DTO is both the page's
 * BindingContext and the object sent, so picker and entry handlers write straight into it. The
 * confirm handler validates it, freezes the page while the request runs, and on success closes the
 * modal and raises AmountConfirmed.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views;
using TalvoTec.Custom.Interfaces;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Application;

namespace TalvoTec.Custom.Pages.SubPages.FeeVouchers;

public partial class FeeVoucherAmountCollectionPage : ContentPage, IFreezableView
{
    public event EventHandler AmountConfirmed;
    private PaymentCollectionDTO ViewModel;

    public FeeVoucherAmountCollectionPage(PaymentCollectionDTO viewModel)
    {
        InitializeComponent();
        ViewModel = viewModel;
        InitializePickers(ViewModel);
        BindingContext = ViewModel;
    }
    
    private void InitializePickers(PaymentCollectionDTO viewModel)
    {
        ParentPicker.ItemsSource = viewModel.ParentNames;
        // The picker opens on its first parent (SelectedIndex 0), which raises no change event.
        ParentSelectionChanged(ParentPicker, EventArgs.Empty);
    }

    private async void AmountCollectionConfirmed(object sender, EventArgs e)
    {
        // A zero amount is rejected the same way as an empty one.
        if (ViewModel.AmountReceived == null || ViewModel.AmountReceived == 0)
        {
            await Shell.Current.DisplayAlert("Amount Missing", "Please enter a valid amount before proceeding.", "Ok");
            return;
        }
        if (!ViewModel.ParentId.HasValue)
        {
            await Shell.Current.DisplayAlert("Parent Missing", "Please choose a parent before proceeding.", "Ok");
            return;
        }
        
        // Either an accountant or an auditor is enough; only both being empty stops the request.
        if (!ViewModel.AccountantId.HasValue && !ViewModel.AuditorId.HasValue)
        {
            await Shell.Current.DisplayAlert("Accountant/Auditor Missing", "Please choose an auditor or accountant before proceeding.", "Ok");
            return;
        }
        
        // Freezing disables ConfirmButton, so a second tap cannot post the same payment again
        // while the request is in flight.
        FreezeUI();
        var response = await StaticReferences.HttpCommsObject.PostEntity(ViewModel, 
            "FeeVouchers/CollectPayment", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        if (response.IsSuccessStatusCode)
        {
            await Shell.Current.DisplayAlert("Success", "Record updated successfully.", "Ok");
            UnFreezeUI();
            // The modal is popped before AmountConfirmed fires, so listeners run after this page
            // has left the stack; the event carries null sender and args.
            await Shell.Current.Navigation.PopModalAsync();
            AmountConfirmed?.Invoke(null, null);
        }
        else
        {
            await Shell.Current.DisplayAlert("System Error", "Record cannot be updated at this time. Please try again later", "Ok");
            UnFreezeUI();
        }
    }

    private void ParentSelectionChanged(object sender, EventArgs e)
    {
        // SelectedIndex is -1 when nothing is chosen, for example with an empty ParentNames list;
        // ParentId then keeps its previous value.
        if (ParentPicker.SelectedIndex != -1)
        {
            // Picker items are int and string pairs, and Item1 is taken as the parent id.
            var selectedItem = ParentPicker.SelectedItem as Tuple<int,string>;
            ViewModel.ParentId = selectedItem.Item1;
        }
    }
    
    public void FreezeUI()
    {
        mainActivityIndicator.IsRunning = true;
        BlockerVerticalLayout.IsVisible = true;
        ConfirmButton.IsEnabled = false;
    }

    public void UnFreezeUI()
    {
        mainActivityIndicator.IsRunning = false;
        BlockerVerticalLayout.IsVisible = false;
        ConfirmButton.IsEnabled = true;
    }

    private void BackLabelTapped(object sender, TappedEventArgs e)
    {
        // The page may be shown modally or pushed, so it is closed from whichever stack holds it.
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            Shell.Current.Navigation.PopModalAsync();
        }
        else
        {
            Shell.Current.Navigation.PopAsync();
        }
    }

    private void Entry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Clearing the entry sets AmountReceived to null, so confirming afterwards shows the
        // missing-amount alert.
        if(string.IsNullOrEmpty((sender as Entry).Text))
        {
            ViewModel.AmountReceived = null;
        }
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        
    }
}
