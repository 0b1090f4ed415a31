/*
 * Turns a two-option picker into a shopping mode choice: InitializeButtons shows two image
 * buttons, and each tap raises the picked event with a page name before navigating. Bundles opens
 * a fresh BundleStoryBoardPage modally, while general shopping pushes a page built once in the
 * constructor.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Pages.eCommerce.Bundles;

namespace TalvoTec.Custom.Pages.eCommerce;

public class ShoppingModeSelectionPage : CustomOptionsPickerPage
{
    private readonly BooksOrderingPage booksOrderingPage;

    public ShoppingModeSelectionPage()
	{
        Title = "Shopping Options";

        // Built once here, so every general shopping tap pushes this same instance and its state.
        booksOrderingPage = new BooksOrderingPage();

        ExitLabel.IsVisible = false;
    }

    protected override async void Image10_Tapped(object? sender, EventArgs e)
    {
        RaiseLocationPickedEvent("BundlesPage");
        await DisplayFinalPage(1);

    }

    protected override async void Image11_Tapped(object? sender, EventArgs e)
    {
        RaiseLocationPickedEvent("GeneralShoppingPage");
        await DisplayFinalPage(2);
    }

    /// <summary>
    /// Option 1 opens bundles; any other value, such as 2, falls through to the ordering page.
    /// </summary>
    private async Task DisplayFinalPage(int option)
    {
        // 1 = BundleStoryBoardPage
        // otherwise = BooksOrderingPage

        if (option == 1)
        {
            await Shell.Current.Navigation.PushModalAsync(new BundleStoryBoardPage());
        }
        else
        {
            await Shell.Current.Navigation.PushAsync(booksOrderingPage);

        }
    }

    public override void InitializeButtons()
    {
        Image10.IsVisible = true;
        Image10.Source = "book_bundles.png";
        Image10.LabelTitle = "Complete sets of\nBooks/Notebooks";
        Image11.IsVisible = true;
        Image11.Source = "basket_icon.png";
        Image11.LabelTitle = "General\nShopping";
    }

}
