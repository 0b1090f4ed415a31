/*
 * Holds a bindable collection of list item view models in model, raising a change notification on
 * every assignment, even when the same collection is set again.
 */
using System.Collections.ObjectModel;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.AccountTemplates.ViewModels;

public class CollectionContainerViewModel: BaseInfoViewModel
{
    private ObservableCollection<ListInfoAppViewModel> _Model = null!;
    public ObservableCollection<ListInfoAppViewModel> model { get => this._Model; set
    {
        this._Model = value;
        this.OnPropertyChanged("model");
    } }
}
