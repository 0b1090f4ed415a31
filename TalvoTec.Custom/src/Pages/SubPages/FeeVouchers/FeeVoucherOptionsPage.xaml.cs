/*
 * Collects the options for a fee voucher generation request, lets the user add or remove
 * additional charges, and posts the whole view model to the server to create the vouchers. The DTO
 * passed in is the binding context, so the page's bound inputs edit the same object that the
 * submit handler posts. Submission validates the selection first, sends the request, reports the
 * outcome in an alert, and on success leaves the page. IsBusy is set while a submission runs and
 * cleared on each way out of it.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;




using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.ViewModels.FeeVoucher;

namespace TalvoTec.Custom.Pages.SubPages.FeeVouchers;

public partial class FeeVoucherOptionsPage : ContentPage, TalvoTec.Custom.Interfaces.IFreezableView
{
    /// <summary>
    /// Shared by every handler and is the object sent in the post, so a charge added or removed
    /// here is part of the request.
    /// </summary>
    protected FeeVoucherGenerationDto _ViewModel;
    private bool internalOp;

    public FeeVoucherOptionsPage(FeeVoucherGenerationDto vm)
    {
        InitializeComponent();
        _ViewModel = vm;
        BindingContext = _ViewModel;
    }

    private async void SubmitButton_Tapped(object sender, TappedEventArgs e)
    {
        _ViewModel.IsBusy = true;
        // Selection is only checked when a model type is set; with no model type the request is
        // posted without checking selected models.
        if (_ViewModel.ModelType != null)
        {
            if (!await ValidateModel())
            {
                _ViewModel.IsBusy = false;
                return;
            }
        }

        // The post is awaited, so the success alert and the page pop only follow once the server
        // has answered.
        // Set before posting so the value sent to the server carries the frozen flag.
        _ViewModel.FreezeDueDateAutoAdjustment = true;
        var response = await StaticReferences.HttpCommsObject.PostEntity(_ViewModel, "FeeVouchers/CreateFeeVouchers", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        // PostEntity answers null instead of throwing when the request fails.
        if (response == null || !response.IsSuccessStatusCode)
        {
            await Shell.Current.DisplayAlert("System Error", "Please try again later.", "Ok");
            _ViewModel.IsBusy = false;
            return;
        }

        await Shell.Current.DisplayAlert("Success", "Request submited successfully.", "Ok");
        _ViewModel.IsBusy = false;

        // Success leaves the page with a normal pop, and if that throws it falls back to popping a
        // modal, since the page may have been opened either way.
        try
        {
            await Shell.Current.Navigation.PopAsync();
        }
        catch (Exception)
        {
            try
            {
                await Shell.Current.Navigation.PopModalAsync();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Needs at least one selected model and shows an alert naming the model type otherwise;
    /// SubmitButton_Tapped stops and clears IsBusy when this returns false.
    /// </summary>
    protected async Task<bool> ValidateModel()
    {
        if (!(_ViewModel.SelectedModels.Count > 0))
        {
            await Shell.Current.DisplayAlert("Input Required", "No " + _ViewModel.ModelType + " selected yet.", "Ok");
            return false;
        }

        return true;

    }
    private void dueDatePicker_DateSelected(object sender, DateChangedEventArgs e)
    {
    }
    private void voucherDatePicker_DateSelected(object sender, DateChangedEventArgs e)
    {
    }

    /// <summary>
    /// Shows the blocking layer with a running indicator and disables submit; UnFreezeUI undoes
    /// each of these three changes.
    /// </summary>
    public void FreezeUI()
    {
        mainActivityIndicator.IsRunning = true;
        BlockerVerticalLayout.IsVisible = true;
        SubmitButton.IsEnabled = false;
    }

    public void UnFreezeUI()
    {
        mainActivityIndicator.IsRunning = false;
        BlockerVerticalLayout.IsVisible = false;
        SubmitButton.IsEnabled = true;
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }

    private async void AddAdditionalChargeTapped(object sender, TappedEventArgs e)
    {
        List<string> choices = new List<string>();
        List<AdditionalFeeChargeTypes> choicesValues = new();

        // Each charge type already on the voucher is left out of the choices, so a type can be
        // added at most once.
        var existAdditionalFeeChargeTypes = _ViewModel.AdditionalFeeCharges.Select(a => a.AdditionalFeeChargeType).ToList();


        //Get the filterred enum names.
        foreach (AdditionalFeeChargeTypes item in Enum.GetValues(typeof(AdditionalFeeChargeTypes)))
        {
            if (!existAdditionalFeeChargeTypes.Contains(item))
            {
                choices.Add(item.GetDisplayNameFromEnumValue());
                choicesValues.Add(item);
            }
        }

        //Prompt him to select one of them.
        var promptResult = await Shell.Current.DisplayActionSheet("Choose Charge Type", "Cancel", null, choices.ToArray());
        // A null result or the cancel label means no choice, and nothing is added.
        if (promptResult == null || promptResult == "Cancel")
        {
            return;
        }

        //Create a new Additional Charge of type selected and add to the Voucher Additional Charges.
        var selectedAdditionalChargeType = choicesValues[choices.IndexOf(promptResult)];
        _ViewModel.AdditionalFeeCharges.Add(new AdditionalFeeCharge
        {
            AdditionalFeeChargeType = selectedAdditionalChargeType
        });
    }

    private void DeleteTapped(object sender, TappedEventArgs e)
    {
        Image? matchingEventHandler = sender as Image;
        AdditionalFeeCharge? context = matchingEventHandler.BindingContext as AdditionalFeeCharge;
        // Matches on charge type rather than on the object, which works because the add handler
        // keeps each type unique on the voucher.
        var condition = _ViewModel.AdditionalFeeCharges.Where(a => a.AdditionalFeeChargeType == context.AdditionalFeeChargeType).FirstOrDefault();
        if(condition is not null)
        {
            _ViewModel.AdditionalFeeCharges.Remove(condition);
        }
    }

    private void BackTapped(object sender, TappedEventArgs e)
    {
        // Chooses a modal or a normal pop by whether this page is on the modal stack.
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            Shell.Current.Navigation.PopModalAsync();
        }
        else
        {
            Shell.Current.Navigation.PopAsync();
        }
    }
}
