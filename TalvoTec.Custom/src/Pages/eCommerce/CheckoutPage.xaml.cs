/*
 * Keeps one shopping cart, shared by every checkout page, in a static observable collection and
 * turns it into an order posted to the server. AddToCart either merges a plain item into an
 * existing line with the same Id and PurchasableItemType, or adds a new line and subscribes to
 * that line's PropertyChanged and ItemRemovedEvent. Quantity or total changes recompute the static
 * TotalBill and raise the static CartUpdated event. Each page instance listens to that event to
 * refresh its total label and Place Order button. Placing an order needs delivery details loaded
 * through DeliveryImageTapped, then a confirmation, before the post.
 */
using System.Collections.ObjectModel;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.AccountTemplates;
using Newtonsoft.Json;
using ModelsSharedProject.DataModels.Custom.Concrete.eCommerce;
using ModelsSharedProject.DataModels.DTOs;
using TalvoTec.Custom.Pages.General;
using Newtonsoft.Json.Linq;

namespace TalvoTec.Custom.Pages.eCommerce;

public partial class CheckoutPage : ContentPage
{
    /// <summary>
    /// Static, so the cart outlives any single page; every instance's list view binds to this same
    /// collection.
    /// </summary>
    public static ObservableCollection<eCommerceObjectViewModel> LineItems { get; set; } = new ObservableCollection<eCommerceObjectViewModel>();
    private UserDetailsDto UserDetailsDto;
    public CheckoutPage()
    {
        InitializeComponent();

        mainListView.ItemsSource = LineItems;

        // Each instance subscribes so that notifications raised from the static handlers reach its
        // own controls.
        CartUpdated += CheckoutPage_CartUpdated;

        // Shows the current total and button state at once, for a cart already filled before this
        // page was built.
        this.CheckoutPage_CartUpdated(null, null);
    }

    /* Static visibility methods and event subscription */

    static double TotalBill { get; set; }
    /// <summary>
    /// Only displays TotalBill as last computed by UpdateTotalBill; it never sums the lines itself,
    /// and it disables ordering on an empty cart.
    /// </summary>
    void CheckoutPage_CartUpdated(object sender, EventArgs e)
    {
        TotalsLabel.Text = "Rs " + TotalBill.ToString();


        if(LineItems.Count == 0)
        {
            this.PlaceOrderButton.IsEnabled = false;
        }
        else
        {
            this.PlaceOrderButton.IsEnabled = true;
        }
        
    }

    static event EventHandler<EventArgs> CartUpdated;
    /// <summary>
    /// Refreshes the shell cart icon (true when lines exist), then the total, then notifies pages;
    /// the total must be computed before the event so handlers show the new value.
    /// </summary>
    public static void UpdateCart()
    {
        if (LineItems.Count == 0)
        {
            StaticReferences.MainAppShell.UpdateCartIcon(false);
        }
        else
        {
            StaticReferences.MainAppShell.UpdateCartIcon(true);
        }

        CheckoutPage.UpdateTotalBill();

        if (CartUpdated != null)
        {
            CartUpdated.Invoke(null, null);
        }

    }

    static void UpdateTotalBill()
    {
        // Sums each line's Total, e.g. lines of 150 and 200 give 350, shown as "Rs 350"; an empty
        // cart gives 0.
        CheckoutPage.TotalBill = LineItems.Select((l) => { return l.Total; }).Sum();
    }
    public static void AddToCart(eCommerceObjectViewModel item)
    {
        eCommerceObjectViewModel itemCopy = null;

        // Exact type match, so a bundle view model never merges with an existing line and always
        // gets its own line.
        if (item.GetType() == typeof(eCommerceObjectViewModel))
        {
            eCommerceObjectViewModel lineItem = LineItems.Where(l => (l.Id == item.Id && l.PurchasableItemType == item.PurchasableItemType)).FirstOrDefault();
            if (lineItem != null)
            {
                lineItem.SelectedQty += item.SelectedQty;
                // Caps at the largest offered quantity: an existing 3 plus an added 4 with QtyList
                // ending at 5 gives 7, cut to 5.
                if (lineItem.SelectedQty > lineItem.QtyList.Last())
                {
                    lineItem.SelectedQty = lineItem.QtyList.Last();
                }
                // The merged line already has its handlers attached, so nothing more is wired.
                return;
            }

            // A JSON round trip gives the cart its own object, so later edits to the line leave
            // the caller's item unchanged.
            itemCopy = JsonConvert.DeserializeObject<eCommerceObjectViewModel>(JsonConvert.SerializeObject(item));

        }
        else
        {
            // Items of other types, such as bundles, are added as the same instance the caller
            // passed.
            itemCopy = item;
        }

        itemCopy.ExplicitInit();

        itemCopy.PropertyChanged += ItemCopy_PropertyChanged;
        itemCopy.ItemRemovedEvent += ItemCopy_ItemRemovedEvent;

        // Adding does not call UpdateCart; the icon and total refresh only through UpdateCart or
        // the line's property events.
        LineItems.Add(itemCopy);
    }

    /// <summary>
    /// Removes the sender only when it is still in the cart, detaching its quantity listener first.
    /// </summary>
    static private void ItemCopy_ItemRemovedEvent(object sender, EventArgs e)
    {
        eCommerceObjectViewModel item = sender as eCommerceObjectViewModel;
        if (LineItems.Contains(item))
        {
            item.PropertyChanged -= ItemCopy_PropertyChanged;
            LineItems.Remove(item);
        }
    }

    /// <summary>
    /// SelectedQty and Total lead to the same recompute and notify, so a change that raises both
    /// runs it twice.
    /// </summary>
    static private void ItemCopy_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "SelectedQty")
        {
            CheckoutPage.UpdateTotalBill();

            if (CartUpdated != null)
            {
                CartUpdated.Invoke(null, null);
            }
        }
        else if (e.PropertyName == "Total")
        {
            CheckoutPage.UpdateTotalBill();
            if (CartUpdated != null)
            {
                CartUpdated.Invoke(null, null);
            }
        }
    }
    /* End of Static visibility methods and event subscription */

    /* Client UI/UX Related methods */



    protected async virtual void DeliveryImageTapped(object sender, TappedEventArgs e)
    {
        // Details are cached per page instance and fetched with the user's JWT only on first use.
        if(UserDetailsDto == null)
        {
            this.mainActivityIndicator.IsRunning = true;
            this.UserDetailsDto = (await StaticReferences.HttpCommsObject.GetEntity<UserDetailsDto>("Users/GetUserPersonalDetails", StaticReferences.DataBase.MainUserInfoAccount.JWTToken)).Object;
        }

        if(UserDetailsDto == null)
        {
            
            await DisplayAlert("User Missing", "User Not found", "Ok");
            return;
        }

        // Exact type check: only that subclass marks the details read-only before opening the
        // delivery page.
        if (this.GetType() == typeof(TalvoTec.Custom.Pages.SubViews.Orders.OrderViewReadOnly))
        {
            this.UserDetailsDto.IsReadOnly = true;
        }

        await Shell.Current.Navigation.PushAsync(new DeliveryInformationPage(UserDetailsDto));
        this.mainActivityIndicator.IsRunning = false;
    }


    protected async void Place_OrderButton_Clicked(object sender, EventArgs e)
    {
        // Without details, the click only starts the delivery flow, which is not awaited; the user
        // must press the button again to order.
        if(UserDetailsDto == null)
        {
            this.DeliveryImageTapped(null, null);
            return;
        }


        if (UserDetailsDto == null || UserDetailsDto.IsModelValid() == false)
        {
            await DisplayAlert("Delivery Info", "Please ensure that all fields are correctly filled before placing the order.", "Ok");
            return;
        }

        bool status = await this.DisplayAlert("Confirm Order", "Press ok to confirm order", "OK", "Cancel");

        if (status == true)
        {
            // Disabled so a second tap cannot submit during the post; it is re-enabled only on
            // failure.
            PlaceOrderButton.IsEnabled = false;
            int userId = Convert.ToInt32(StaticReferences.DataBase.MainUserInfoAccount.UserTablePK);
            // Lines are split by exact type into plain items and bundles; a line of any other
            // subclass would fall into neither list.
            List<PurchasedItem> purchasedItemsList = LineItems.Where((l) => l.GetType() == typeof(eCommerceObjectViewModel)).Select((l) =>
            {
                return new PurchasedItem()
                {
                    Title = l.Title,
                    ImageUrl = l.GetServerRelativeUrl(),
                    Quantity = l.SelectedQty,
                    UnitPrice = l.UnitPrice,
                    LineTotal = l.Total,
                    PurchasableItemType = l.PurchasableItemType,
                    ItemIdInNativeTable = l.Id
                };
            }).ToList();

            // Each bundle keeps its member items' own quantities and totals, under a fixed bundle
            // icon.
            List<PurchasedItemsBundle> purchasedItemsBundleList = LineItems.Where((l) => l.GetType() == typeof(eCommerceObjectBundleViewModel)).Cast<eCommerceObjectBundleViewModel>().Select((l) =>
            {
                return new PurchasedItemsBundle()
                {
                    Title = l.Title,
                    ImageUrl = "bundles_icon.png",
                    PurchasedItems = l.eCommerceObjectCollection.Select((le) =>
                    {
                        return new PurchasedItem()
                        {
                            Title = le.Title,
                            ImageUrl = le.GetServerRelativeUrl(),
                            Quantity = le.SelectedQty,
                            UnitPrice = le.UnitPrice,
                            LineTotal = le.Total,
                            PurchasableItemType = le.PurchasableItemType,
                            ItemIdInNativeTable = le.Id
                        };
                    }).ToList()
                };
            }).ToList();

            Order order = new Order()
            {
                UserId = userId,
                PurchasedItems = purchasedItemsList,
                PurchasableItemsBundle = purchasedItemsBundleList,
                DeliveryInformation = UserDetailsDto.GetSummary()
            };

            this.mainActivityIndicator.IsRunning = true;
            var result = await StaticReferences.HttpCommsObject.PostEntity<Order>(order, "Orders/AddOrder", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            this.mainActivityIndicator.IsRunning = false;
            if (result.IsSuccessStatusCode == true)
            {
                await this.DisplayAlert("Order Success", "Order placed successfully.\nYou can track the status of the order at the orders page of this App.", "OK");
                // Clearing the shared collection empties the list view of every page bound to it.
                CheckoutPage.LineItems.Clear();
            }
            else
            {
                await this.DisplayAlert("Order Failed", "Order could not be placed.\nPlease try again.", "OK");
                PlaceOrderButton.IsEnabled = true;
            }
        }


    }


    protected async void HeaderTapped(object sender, TappedEventArgs e)
    {
        this.mainActivityIndicator.IsRunning = true;

        // The tapped grid carries its line's view model; only bundles open an inspection modal.
        var item = ((sender as CustomGrid).AttachedListAppViewModel as eCommerceObjectViewModel);
        if (item.GetType() == typeof(eCommerceObjectBundleViewModel))
        {
            var bundle = item as eCommerceObjectBundleViewModel;
            await Shell.Current.Navigation.PushModalAsync(new BundleDetailsInspectionPage(bundle.Title, bundle.eCommerceObjectCollection, "BundleCheckoutSummaryItemDataTemplate"));
        }

        // The fixed 1.5 second delay keeps the indicator visible even when nothing is opened.
        await Task.Delay(1500);
        this.mainActivityIndicator.IsRunning = false;
    }

    /// <summary>
    /// Empty here; subclasses can override it to react to status taps.
    /// </summary>
    protected virtual void StatusLabelTapped(object sender, TappedEventArgs e)
    {

    }
}
