/*
 * A view that binds to one commerce item's view model, links that model back to itself, and adds
 * the clicked button's attached model to the checkout cart.
 */
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Pages.eCommerce;

namespace TalvoTec.Custom.AccountTemplates.Views.Common
{
    public partial class CustomCommerceObject : ContentView
    {
        public CustomCommerceObject()
        {
            InitializeComponent();
        }

        public CustomCommerceObject(eCommerceObjectViewModel model)
        {
            InitializeComponent();
            BindingContext = model;
            model.View = this;
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // The item comes from the button's attached view model, not from this view's binding
            // context.
            CheckoutPage.AddToCart((sender as CustomButton).AttachedViewModel as eCommerceObjectViewModel);
        }
    }
}
