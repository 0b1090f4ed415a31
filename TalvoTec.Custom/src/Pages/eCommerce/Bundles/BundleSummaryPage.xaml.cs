/*
 * Shows a list of books in a nested collection under Grade, Item and Id headings, each with a
 * remove command. Books come from the constructor or from a later call to
 * GenerateViewAndSetBindingContext, which also stores them in BooksList. Adding to the cart groups
 * the remaining books by grade into one bundle per grade, passes each bundle to
 * CheckoutPage.AddToCart, shows a confirmation and pops this page from its stack.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Interfaces;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Shopping;
using ModelsSharedProject.DataModels.Interfaces;

namespace TalvoTec.Custom.Pages.eCommerce.Bundles;

[XamlCompilation(XamlCompilationOptions.Skip)]
public partial class BundleSummaryPage : ContentPage, IStandAloneAndStoryBoardPage
{
    /// <summary>
    /// The same list object that is bound to the view, so removals through the item commands affect
    /// what gets added to the cart.
    /// </summary>
    protected List<BookDTO> BooksList { get; set; }
    public Page DisplayHelper { get; set; }
    public ActivityIndicator ActivityIndicatorHelper { get; set; }
    public BundleSummaryPage()
    {
        InitializeComponent();
        this.DisplayHelper = this;
    }

    public BundleSummaryPage(List<BookDTO> books) : this()
    {
        this.GenerateViewAndSetBindingContext(books);
    }

    /// <summary>
    /// The books are changed in place, so passing the same objects twice prefixes the server URL
    /// twice.
    /// </summary>
    protected void GenerateViewAndSetBindingContext(List<BookDTO> books)
    {
        foreach (var book in books)
        {
            book.ImageURL = StaticReferences.RemoteServerUrl + "/" + book.ImageURL;
            // The lambda parameter shadows the loop variable, so the command removes whatever
            // object is passed to it when it runs, and it can always run.
            book.RemoveItemCommand = new Microsoft.Maui.Controls.Command
                     (
                      (book) =>
                      {
                          if (BooksList != null)
                              BooksList.Remove((BookDTO)book);
                      },
                      (book) => true
                       );
        }

        mainNestedCollection.BindData(books.Cast<INestableViewModel>().ToList(), new()
            {
                new TalvoTec.Custom.ViewModels.NestedPropData{Name ="GradeName", Heading = ("Grade"),},
                new TalvoTec.Custom.ViewModels.NestedPropData{Name ="Name", Heading =("Item"),},
                new TalvoTec.Custom.ViewModels.NestedPropData{Name ="ModelId", Heading =("Id"),},
            });

        // Stored after binding. Until this runs, remove commands do nothing because of the null
        // check.
        BooksList = books;
    }

    protected async void AddToCartButton_Clicked(object sender, EventArgs e)
    {
        var numBundlesAdded = 0;
        // Null when the page was built without books and none have been loaded.
        if (BooksList == null)
            return;
        // One bundle per distinct GradeName. For example, books in grades 1, 1 and 2 give two
        // bundles.
        var groups = BooksList.GroupBy(b => b.GradeName);
        foreach (var grade in groups)
        {

            // The bundle title comes from the first book in the group, formatted for the GradeName
            // property.
            var title = grade.FirstOrDefault()?.GetTitle(nameof(BookDTO.GradeName));

            var Bundle = new eCommerceObjectBundleViewModel()
            {
                Title = title,
                ImageUrl = "bundles_icon.png",
                IsQtyOptionVisible = false,
                eCommerceObjectCollection = new System.Collections.ObjectModel.ObservableCollection<eCommerceObjectViewModel>(grade.Where(book => book.UnitPrice is not null).Select(
                                                                                            book =>
                                                                                            new eCommerceObjectViewModel
                                                                                            {
                                                                                                Id = book.ModelId,
                                                                                                Title = book.Name,
                                                                                                UnitPrice = (double)book.UnitPrice.Value,
                                                                                                PurchasableItemType = Book.GetPurchasableItemType(book.BookType),
                                                                                                ImageUrl = book.ImageURL,
                                                                                                IsQtyOptionVisible = false,
                                                                                            }
                    ).ToList())
            };

            CheckoutPage.AddToCart(Bundle);

            numBundlesAdded ++;
        }

        // With 2 bundles the alert reads "Bundles Added" and "Your bundles have been added to
        // cart." With 0 or 1 it uses the singular.
        var s = numBundlesAdded > 1 ? "s" : "";
        var h = numBundlesAdded > 1 ? "have" : "has";
        var BundleS = "Bundle" + s;

        await DisplayHelper.DisplayAlert(BundleS + " Added", "Your " + BundleS.ToLower() + " " + h + " been added to cart.", "Ok");

        // DisplayHelper may be a storyboard host rather than this page, so the stack check uses
        // it.
        if (Shell.Current.Navigation.ModalStack.Contains(DisplayHelper))
            await Shell.Current.Navigation.PopModalAsync();
        else
            await Shell.Current.Navigation.PopAsync();
    }
}
