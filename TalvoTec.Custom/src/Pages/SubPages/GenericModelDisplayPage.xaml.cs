/*
 * Shows any list of models through a DataTemplate looked up by key in the application resources,
 * with an optional header view and title. Back closes the page the same way it was opened.
 */
namespace TalvoTec.Custom.Pages.SubPages;

using System.Collections.ObjectModel;

public partial class GenericModelDisplayPage : ContentPage
{
	private ObservableCollection<object> ModelsCollection;

	public GenericModelDisplayPage(List<object> models, object header, string itemsTemplate, string title = null)
	{
		InitializeComponent();

		// A header that is not a ContentView leaves the header content null.
		Header.Content = header as ContentView;

		// A resource under this key that is not a DataTemplate leaves the item template null.
		ModelsCollectionView.ItemTemplate = Microsoft.Maui.Controls.Application.Current.Resources[itemsTemplate] as Microsoft.Maui.Controls.DataTemplate;

		ModelsCollection = new ObservableCollection<object>(models);

		ModelsCollectionView.ItemsSource = ModelsCollection;

		// A null title keeps whatever text the label already has.
		if (title != null)
		{
			TitleLabel.Text = title;
		}
	}

	private async void BackClicked(object sender, EventArgs e)
	{
		if (Shell.Current.Navigation.ModalStack.Contains(this))
		{
			await Shell.Current.Navigation.PopModalAsync();
		}
		else
		{
			await Shell.Current.Navigation.PopAsync();
		}
	}
}
