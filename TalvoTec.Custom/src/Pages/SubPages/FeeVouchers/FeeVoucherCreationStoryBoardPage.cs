/*
 * Builds a two-step story board for generating fee vouchers for one branch. The first step is a
 * selection page for type T and the second is an options page, and both hold the same
 * FeeVoucherGenerationDto, so what is chosen on the first step is seen by the second. Pressing
 * back closes the whole page, by modal or normal pop depending on how it was shown.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;
using TalvoTec.Custom.ViewModels.FeeVoucher;
using System.Collections.ObjectModel;

namespace TalvoTec.Custom.Pages.SubPages.FeeVouchers;

public class FeeVoucherCreationStoryBoardPage<T> : GenericStoryBoardPage
{
    public FeeVoucherCreationStoryBoardPage(int branchId)
    {
        Title="Fee Voucher(s) Generation";
        RootPageRoute=null;
        SetMainView(2);
        SetExitLabelStatus(true);
        FirstBackButtonVisible=false;
        LastNextButtonVisible=false;

        var FormData = new FeeVoucherGenerationDto()
        {
            BranchId=branchId,
            VoucherDate=new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, 1),
            LatePenalty=0,
            AdditionalFeeCharges=new ObservableCollection<ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee.AdditionalFeeCharge>()
        };

        PageCollection=new ObservableCollection<IStoryBoardPage>
        {
            new FeeVoucherModelSelectionStoryBoardPage<T>(FormData),
            new FeeVoucherOptionsStoryBoardPage(FormData),
        };
    }

    protected override bool OnBackButtonPressed()
    {
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            _=Shell.Current.Navigation.PopModalAsync();
        }
        else
        {
            _=Shell.Current.Navigation.PopAsync();
        }
        // Returning true stops the default back handling; the pop task is discarded rather than
        // awaited.
        return true;
    }
}
