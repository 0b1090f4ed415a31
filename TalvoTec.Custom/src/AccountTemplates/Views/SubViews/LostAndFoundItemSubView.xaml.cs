/*
 * Shows one lost-and-found item by setting the DTO passed to the constructor as the binding
 * context that the view's XAML bindings read.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.LostAndFound;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class LostAndFoundItemSubView : ContentView
{
    public LostAndFoundItemSubView(LostAndFoundItemDTO LostAndFoundItem)
	{
		InitializeComponent();
        BindingContext = LostAndFoundItem;
	}

    private void TapGestureRecognizer_Tapped(object? sender, TappedEventArgs e)
    {
        return;
    }
}
