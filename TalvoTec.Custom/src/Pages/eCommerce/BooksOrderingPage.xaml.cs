/*
 * Loads the book catalogue from the server once, turns each priced book into a view model for the
 * on-screen table, and keeps the cart up to date when checkout line items change. The constructor
 * wires both events. Each navigation to the page calls PreLoadData, which returns early when books
 * are already loaded.
 */
using ModelsSharedProject.DataModels.DTOs;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using System.Collections.Specialized;

namespace TalvoTec.Custom.Pages.eCommerce;
public partial class BooksOrderingPage : ContentPage
{
    /// <summary>
    /// Cached catalogue for this page instance. It stays null until a request returns data, so
    /// later navigations skip the network call.
    /// </summary>
    private List<eCommerceObjectViewModel> booksList;
    public BooksOrderingPage()
    {
        InitializeComponent();
        NavigatedTo += BooksOrderingPage_NavigatedTo;
        // Any change to the shared checkout line items, from whatever page, triggers a cart
        // recalculation through this page's handler.
        CheckoutPage.LineItems.CollectionChanged += LineItems_CollectionChanged;
    }

    private void LineItems_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        CheckoutPage.UpdateCart();
    }

    private async void BooksOrderingPage_NavigatedTo(object? sender, NavigatedToEventArgs e)
    {
        await PreLoadData();
    }
    public async Task<bool> PreLoadData()
    {
        // An empty list does not count as loaded, so a request that returned no books is tried
        // again on the next navigation.
        if (booksList is not null && booksList.Count > 0) { return true; }
        mainActivityIndicator.IsRunning = true;
        GenericEntityDto<List<Book>> result = await StaticReferences.HttpCommsObject.
             GetEntity<List<Book>>("Products/Books",
                                   StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        // A null Object means no usable response. The spinner stops, false is returned and
        // booksList stays as it was. Image paths containing the server's Books image folder get
        // RemoteServerUrl prepended, and other URLs are used as given.
        if (result.Object is not null)
        {
            // Books without a price are skipped so the rest of the list still loads.
            booksList = result.Object.Where(b => b.UnitPrice is not null).Select(b => new eCommerceObjectViewModel()
                                                            {
                                                                Id = b.Id,
                                                                Title = b.Title,
                                                                UnitPrice = (double)b.UnitPrice.Value,
                                                                PurchasableItemType = Book.GetPurchasableItemType(b.BookType),
                                                                ImageUrl = b.ImageURL.Contains("Images/" + AppConfig.ImageFolderGUID + "/Books") ?
                                                                                     $"{StaticReferences.RemoteServerUrl}/{b.ImageURL}" : b.ImageURL
                                                            }).ToList();
            mainCommerceTable.PopulateCollection(booksList);
            mainActivityIndicator.IsRunning = false;
            return true;
        }
        mainActivityIndicator.IsRunning = false;
        return false;
    }
}
