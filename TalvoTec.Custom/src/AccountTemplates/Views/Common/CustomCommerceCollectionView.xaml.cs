/*
 * Lists e-commerce view models in a collection view and filters them through a search entry. The
 * view and the search helper share one ObservableCollection, so whatever PopulateCollection loads
 * shows up in the list and is also seen by the search.
 */
using ModelsSharedProject.DataModels.Custom.Helpers;
using System.Collections.ObjectModel;
using TalvoTec.Custom.AccountTemplates.ViewModels;

namespace TalvoTec.Custom.AccountTemplates.Views.Common
{
    public partial class CustomCommerceCollectionView : ContentView
    {
        /// <summary>
        /// This one instance is bound once in the constructor. Its contents are replaced in place,
        /// never the reference, so both the list binding and the search helper stay attached.
        /// </summary>
        ObservableCollection<eCommerceObjectViewModel> eCommerceObjectsCollection = new ObservableCollection<AccountTemplates.ViewModels.eCommerceObjectViewModel>();
        CustomSearchEntry<AccountTemplates.ViewModels.eCommerceObjectViewModel> customSearchEntry;

        public CustomCommerceCollectionView()
        {
            InitializeComponent();
            this.mainCollectionView.ItemsSource = eCommerceObjectsCollection;
            this.customSearchEntry = new(this.mainSearchEntry, this.eCommerceObjectsCollection);
        }

        /// <summary>
        /// The method is async void, so callers cannot await it. The entry is read-only during the
        /// refresh, and if RefreshCollection throws, the line that re-enables it is not reached.
        /// </summary>
        public async void PopulateCollection(List<AccountTemplates.ViewModels.eCommerceObjectViewModel> eCommerceObjects)
        {
            mainSearchEntry.IsReadOnly = true;
            await AppHelper.RefreshCollection(this.eCommerceObjectsCollection, eCommerceObjects);
            mainSearchEntry.IsReadOnly = false;
        }
    }
}
