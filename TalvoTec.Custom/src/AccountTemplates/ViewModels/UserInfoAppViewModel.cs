/*
 * Exposes a User as the bindable model property and notifies on every set, even when the value is
 * unchanged.
 */
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.AccountTemplates.ViewModels;

public class UserInfoAppViewModel: BaseInfoViewModel
{
    private User _Model = null!;
    public User model { get => _Model; set
        {
            _Model = value;
            OnPropertyChanged(nameof(model));
        } }
}
