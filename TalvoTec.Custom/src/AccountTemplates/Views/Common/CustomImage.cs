/*
 * An Image with an AttachedViewModel bindable property that defaults to null and binds two-way.
 */
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;
public class CustomImage : Image
{
    public static readonly BindableProperty AttachedViewModelProperty = BindableProperty.Create(nameof(AttachedViewModel), typeof(BaseInfoViewModel), typeof(CustomImage), null, BindingMode.TwoWay, null, null, null);

    /// <summary>
    /// Setting through this property raises PropertyChanged after SetValue, even for an unchanged
    /// value.
    /// </summary>
    public BaseInfoViewModel AttachedViewModel
    {
        get => (BaseInfoViewModel)GetValue(AttachedViewModelProperty);
        set
        {
            SetValue(AttachedViewModelProperty, value);

            OnPropertyChanged(nameof(AttachedViewModel));
        }
    }
}
