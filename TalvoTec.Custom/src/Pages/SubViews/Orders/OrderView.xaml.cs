using ModelsSharedProject.DataModels.DTOs.AppDTOs.Order;

namespace TalvoTec.Custom.Pages.SubViews.Orders;

/// <summary>
/// The editable form of an order; submitting hands over to the order's view model through
/// UploadTapped.
/// </summary>
public partial class OrderView : ContentView
{
    public event EventHandler UploadTapped;

    public OrderView(OrderDetailDTO vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }

    private void UploadOrderButton_Clicked(object sender, EventArgs e)
    {
        UploadTapped?.Invoke(this, EventArgs.Empty);
    }
}
