/*
 * Turns the fee voucher options page into a storyboard step, exposing its main grid as RootView;
 * Back always returns true, while Next returns the view model's validation result.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using System;
using System.Threading.Tasks;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;
using TalvoTec.Custom.ViewModels.FeeVoucher;
using Microsoft.Maui.Controls;


namespace TalvoTec.Custom.Pages.SubPages.FeeVouchers;

public class FeeVoucherOptionsStoryBoardPage : FeeVoucherOptionsPage, IStoryBoardPage
{
    public GenericStoryBoardPage StoryBoardHostPage { get; set; }
    public View RootView { get; set; }

    public FeeVoucherOptionsStoryBoardPage(FeeVoucherGenerationDto vm) : base (vm)
    {
        RootView = mainGrid;
    }

    public async Task<bool> Back()
    {
        return true;

    }
    public async Task<bool> Next()
    {
        return await this.ValidateModel();    
    }

    public async Task PreLoadData(Object Model)
    {
        // Model is ignored; clearing first forces bindings to re-read the same view model, since
        // reassigning an identical object would not count as a change.
        this.BindingContext = null;
        this.BindingContext = _ViewModel;
    }

}
