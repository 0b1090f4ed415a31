using System.Collections.ObjectModel;
using System.Windows.Input;
using ModelsSharedProject.DataModels.Custom.Concrete.eCommerce;
using ModelsSharedProject.DataModels.ViewModels;
using Newtonsoft.Json;
using TalvoTec.Custom.Pages.eCommerce;

namespace TalvoTec.Custom.AccountTemplates.ViewModels;

/// <summary>
/// One purchasable item as shown in the shop (CustomCommerceObject) and as a cart line
/// (CheckoutItemSubview); Total is UnitPrice times SelectedQty.
/// </summary>
public class eCommerceObjectViewModel : BaseInfoViewModel
{
    private string _Title;
    private double _UnitPrice;
    private int _SelectedQty = 1;
    private bool _IsHidden;
    private bool _CanDelete;
    private bool _IsQtyOptionVisible = true;
    private bool _IsQtyOptionReadOnly;
    private PurchasableItemType _PurchasableItemType;

    /// <summary>
    /// The item's id in its own table; PurchasableItemType says which table that is.
    /// </summary>
    public int Id { get; set; }

    public string Title
    {
        get => _Title;
        set
        {
            _Title = value;
            OnPropertyChanged();
        }
    }

    public PurchasableItemType PurchasableItemType
    {
        get => _PurchasableItemType;
        set
        {
            _PurchasableItemType = value;
            OnPropertyChanged();
        }
    }

    public string ImageUrl { get; set; }

    public double UnitPrice
    {
        get => _UnitPrice;
        set
        {
            _UnitPrice = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(Total));
        }
    }

    // Replaced, not appended to, when a cart copy is deserialized (AddToCart).
    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public List<int> QtyList { get; set; } = Enumerable.Range(1, 10).ToList();

    public int SelectedQty
    {
        get => _SelectedQty;
        set
        {
            _SelectedQty = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(Total));
        }
    }

    public double Total => UnitPrice * SelectedQty;

    public bool IsHidden
    {
        get => _IsHidden;
        set
        {
            _IsHidden = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// True on cart lines, which show the trash icon.
    /// </summary>
    public bool CanDelete
    {
        get => _CanDelete;
        set
        {
            _CanDelete = value;
            OnPropertyChanged();
        }
    }

    public bool IsQtyOptionVisible
    {
        get => _IsQtyOptionVisible;
        set
        {
            _IsQtyOptionVisible = value;
            OnPropertyChanged();
        }
    }

    public bool IsQtyOptionReadOnly
    {
        get => _IsQtyOptionReadOnly;
        set
        {
            _IsQtyOptionReadOnly = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The shop card showing this item, when it was built with one.
    /// </summary>
    [JsonIgnore]
    public ContentView View { get; set; }

    [JsonIgnore]
    public ICommand AddToCartCommand { get; set; }

    [JsonIgnore]
    public ICommand RemoveFromCartCommand { get; set; }

    /// <summary>
    /// Raised by RemoveFromCartCommand; the cart removes the line.
    /// </summary>
    public event EventHandler ItemRemovedEvent;

    public eCommerceObjectViewModel()
    {
        // The shop's search matches on these.
        TagProperties = new List<string> { nameof(Title), nameof(PurchasableItemType) };
        AddToCartCommand = new Command(() => CheckoutPage.AddToCart(this));
    }

    /// <summary>
    /// Makes this object a cart line: it can be deleted from the cart.
    /// </summary>
    public virtual void ExplicitInit()
    {
        CanDelete = true;
        RemoveFromCartCommand = new Command(() => ItemRemovedEvent?.Invoke(this, EventArgs.Empty));
    }

    /// <summary>
    /// The image address without the server's address in front, as the server stores it.
    /// </summary>
    public string GetServerRelativeUrl()
    {
        var prefix = StaticReferences.RemoteServerUrl + "/";
        if (ImageUrl != null && ImageUrl.StartsWith(prefix))
            return ImageUrl.Substring(prefix.Length);
        return ImageUrl;
    }
}

/// <summary>
/// A set of items bought together as one cart line (a grade's books); its price is the sum of its
/// items' totals.
/// </summary>
public class eCommerceObjectBundleViewModel : eCommerceObjectViewModel
{
    private bool _IsSubCollectionVisible;

    public ObservableCollection<eCommerceObjectViewModel> eCommerceObjectCollection { get; set; } = new ObservableCollection<eCommerceObjectViewModel>();

    public bool IsSubCollectionVisible
    {
        get => _IsSubCollectionVisible;
        set
        {
            _IsSubCollectionVisible = value;
            OnPropertyChanged();
        }
    }

    [JsonIgnore]
    public ICommand HeaderTappedCommand { get; set; }

    public eCommerceObjectBundleViewModel()
    {
        HeaderTappedCommand = new Command(() => IsSubCollectionVisible = !IsSubCollectionVisible);
    }

    public override void ExplicitInit()
    {
        base.ExplicitInit();
        SelectedQty = 1;
        UnitPrice = eCommerceObjectCollection.Sum(i => i.Total);
    }
}
