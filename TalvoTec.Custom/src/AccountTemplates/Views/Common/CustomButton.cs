/*
 * A button that carries a bindable BaseInfoViewModel reference, which binds two-way by default and
 * is exposed through a typed CLR property.
 */
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public class CustomButton : Button
{
    /// <summary>
    /// Because the default mode is TwoWay, a binding that gives no mode also writes changes made on
    /// the button back to its source.
    /// </summary>
    public static readonly BindableProperty AttachedViewModelProperty = BindableProperty.Create(
                                                                                       nameof(AttachedViewModel),
                                                                                       typeof(BaseInfoViewModel),
                                                                                       typeof(CustomButton),
                                                                                       defaultValue: null,
                                                                                       BindingMode.TwoWay);

    public BaseInfoViewModel AttachedViewModel
    {
        get => (BaseInfoViewModel)GetValue(AttachedViewModelProperty);
        set
        {
            SetValue(AttachedViewModelProperty, value);
            // This extra notification fires only when the CLR setter is used. Bindings call
            // SetValue directly, so they skip it.
            OnPropertyChanged(nameof(AttachedViewModel));
        }
    }

    public CustomButton()
    {

    }
}
