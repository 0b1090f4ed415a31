/*
 * Provides the fee voucher list pages: a base page for one model's vouchers, plus edited and
 * deleted variants that change the title and turn creation off. Selecting a voucher fetches its
 * FeeVoucherDetailDTO and picks the deleted or regular detail page by the runtime page type.
 * Creating a voucher takes one of two routes. For a student it opens FeeVoucherOptionsPage modally
 * with a prefilled generation request and returns null; otherwise it fetches a new voucher form.
 * Every request uses the main account's JWT token.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.ViewModels;
using TalvoTec.Custom.ViewModels.FeeVoucher;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Application;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using ModelsSharedProject.DataModels.Custom.Enums;
using TalvoTec.Custom.Pages.SubPages.FeeVouchers;
namespace TalvoTec.Custom.Pages.Registration
{
    /// <summary>
    /// Same list and loading behaviour as the base page, with creation turned off.
    /// </summary>
    public class EditedFeeVoucherRegistrationAndInfoPage : FeeVoucherRegistrationAndInfoPage
    {
        public EditedFeeVoucherRegistrationAndInfoPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
        {
            Title = "Edited Fee Vouchers";
            DisableModelCreationAbility();
        }
    }
    /// <summary>
    /// Derives from the edited page, so creation stays disabled; its runtime type is what makes
    /// selection open DeletedFeeVoucherModelViewPage.
    /// </summary>
    public class DeletedFeeVoucherRegistrationAndInfoPage : EditedFeeVoucherRegistrationAndInfoPage
    {
        public DeletedFeeVoucherRegistrationAndInfoPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
        {
            Title = "Deleted Fee Vouchers";
        }
    }
    public class FeeVoucherRegistrationAndInfoPage : ModelViewHostPage
    {
        public FeeVoucherRegistrationViewModel FeeVoucherRegistrationViewModel => MVHVM as FeeVoucherRegistrationViewModel;
        public FeeVoucherRegistrationAndInfoPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
        {
            Title = "Fee Vouchers";
            // Example: with ModelDisplayName "Grade 5" the title becomes "Fee Vouchers( Grade 5
            // )".
            Title += "( " + FeeVoucherRegistrationViewModel.ModelDisplayName + " )";
            mainCustomListView.ListTitle = "";
            mainAddModelLabel.Text = "New Voucher";
            mainCustomListView.SelectionMode = Microsoft.Maui.Controls.SelectionMode.Single;
            mainCustomListView.DataTemplate = "FeeVoucherDataTemplate";
            // Staff roles may create vouchers only from a student's list, so any other ModelName
            // turns creation off for them; non-staff roles keep creation on.
            if (TalvoTec.Custom.AccountTemplates.StaticReferences.IsCurrentRoleAStaffRole && FeeVoucherRegistrationViewModel.ModelName != "Student")
            {
                DisableModelCreationAbility();
            }
        }

        private async Task<ModelViewPage> GetNewFeeVoucherPage(string url)
        {
            // A student voucher goes through the options page instead of the server form, so the
            // url parameter is unused on this branch.
            if (FeeVoucherRegistrationViewModel.ModelName == "Student")
            {
                FeeVoucherGenerationDto feeVoucherGenerationDto = new()
                {
                    BranchId = FeeVoucherRegistrationViewModel.BranchId,
                    VoucherDate = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, 1),
                    LatePenalty = 0,
                    AdditionalFeeCharges = [],
                    ModelType = "Student",
                    SelectedModels = new List<StudentInfoDTO> { new StudentInfoDTO() { ModelId = FeeVoucherRegistrationViewModel.ModelId, GradeId = FeeVoucherRegistrationViewModel.GradeId,MonthlyFee = FeeVoucherRegistrationViewModel.GradeMonthlyFee } }.Cast<ListItemDTO>().ToList(),
                };
                var page2 = new FeeVoucherOptionsPage(feeVoucherGenerationDto)
                {
                    BackLabel = { IsVisible = true }
                };
                await Shell.Current.Navigation.PushModalAsync(page2);
                // Null is returned because on this path the modal page takes the place of a detail
                // page.
                return null;
            }
            var response = await StaticReferences.HttpCommsObject.GetEntity<FeeVoucherDetailDTO>(url,StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null)
            {
                // New vouchers start with FreezeDueDateAutoAdjustment off.
                response.Object.FreezeDueDateAutoAdjustment = false;
                return new FeeVoucherModelViewPage(response.Object);
            }
            return null;
        }


        /// <summary>
        /// Static, so the calling page's type is passed in. modelId is appended directly, which
        /// means url must end with a slash.
        /// </summary>
        private static async Task<ModelViewPage> GetSelectedFeeVoucherPage(string url, int modelId,Type type)
        {         
            var response = await StaticReferences.HttpCommsObject.GetEntity<FeeVoucherDetailDTO>(url + modelId, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null)
            {
                // This is an exact type match: only DeletedFeeVoucherRegistrationAndInfoPage gets
                // the deleted view, while the edited and base pages get FeeVoucherModelViewPage.
                if(type == typeof(DeletedFeeVoucherRegistrationAndInfoPage))
                {
                    return new DeletedFeeVoucherModelViewPage(response.Object);
                }                
                return new FeeVoucherModelViewPage(response.Object);                
            }
            return null;
        }

        protected override async Task<ModelViewPage> GetSelectedModelViewPage(object model)
        {

            // GetType() returns the runtime subclass, which is how the deleted variant is told
            // apart.
            return await GetSelectedFeeVoucherPage("FeeVouchers/GetFeeVoucherDetail/", (model as FeeVoucherItemDTO).ModelId, GetType());
        }

        protected override async Task<ModelViewPage> GetNewModelViewPage()
        {
            return await GetNewFeeVoucherPage("FeeVouchers/GetNewFeeVoucherForm");
        }
    }
}
