/*
 * Offers a two-button picker for lost and found items. Tapping either button raises a
 * location-picked event with a view name, records whether found or lost items were chosen, and
 * builds a registration view model and page for that type. The picker is popped from the modal
 * stack before the new page is pushed, and the push happens only when the page's data load reports
 * success. ShoppingBundleParameters is a plain holder for a school id and a grade list.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Pages.Registration;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Shopping;

namespace TalvoTec.Custom.Pages.SubPages;

public class LostAndFoundViewSelectionPage : CustomOptionsPickerPage
{
    #region Fields

    /// <summary>
    /// Set by each tap handler right before it is passed to DisplayFinalPage; nothing else in this
    /// class reads it.
    /// </summary>
    private LostAndFoundItemType selectedItemType;

    #endregion


    #region Methods

    protected override async void Image10_Tapped(object sender, EventArgs e)
    {
        RaiseLocationPickedEvent("FoundItemsView");
        selectedItemType = LostAndFoundItemType.Found;
        await DisplayFinalPage(selectedItemType);
    }

    protected override async void Image11_Tapped(object sender, EventArgs e)
    {
        RaiseLocationPickedEvent("LostItemsView");
        selectedItemType = LostAndFoundItemType.Lost;
        await DisplayFinalPage(selectedItemType);
    }

    /// <summary>
    /// The modal is popped whatever LoadHostPageData returns, so a failed load leaves the user on
    /// the underlying page with nothing pushed. branchInfo defaults to null, and neither tap
    /// handler passes it.
    /// </summary>
    static async Task DisplayFinalPage(LostAndFoundItemType lostAndFoundItemType,
                                                                                                    ModelsSharedProject.DataModels.DTOs.AppDTOs.StaffInfoForBranchDTO? branchInfo = null)
    {
        var viewModel = new ViewModels.LostAndFound.LostAndFoundRegistrationViewModel(lostAndFoundItemType,
                                                                                                                                            branchInfo);
        LostAndFoundRegistrationAndInfoPage LostAndFoundPage = new (viewModel);
        bool res = await LostAndFoundPage.LoadHostPageData();
        await Shell.Current.Navigation.PopModalAsync();
        if (res)
        {
            await Shell.Current.Navigation.PushAsync(LostAndFoundPage);
        }
    }

    /// <summary>
    /// Image10 is wired to Found and Image11 to Lost, matching the two tap handlers. Both buttons
    /// are made visible here.
    /// </summary>
    public override void InitializeButtons()
    {
        Image10.IsVisible = true;
        Image10.Source = "found_item_icon.png";
        Image10.LabelTitle = "Found\nItems";

        Image11.IsVisible = true;
        Image11.Source = "lost_item_icon.png";
        Image11.LabelTitle = "Lost\nItems";
    }

    #endregion
}

/// <summary>
/// SchoolSelectionStoryBoardPage writes SchoolId into the single instance it receives, so other
/// holders of that instance see the chosen school.
/// </summary>
public class ShoppingBundleParameters
{
    #region Properties

    public int SchoolId { get; set; }

    public List<GradeBookShoppingInfoDTO>? GradesForBundles { get; set; }

    #endregion

}
