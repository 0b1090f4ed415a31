/*
 * A CheckBox that can carry a BaseInfoViewModel through a bindable property, so bindings or
 * handlers can reach the model it belongs to.
 */
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.AccountTemplates.Views.Common
{
    public class CustomCheckBox : CheckBox
    {
        public static readonly BindableProperty AttachedViewModelProperty = BindableProperty.Create(nameof(AttachedViewModel), typeof(BaseInfoViewModel), typeof(CustomCheckBox));
        public BaseInfoViewModel AttachedViewModel
        {
            get => (BaseInfoViewModel)GetValue(AttachedViewModelProperty);
            set
            {
                // The explicit OnPropertyChanged call raises change notification again for direct
                // assignment.
                SetValue(AttachedViewModelProperty, value);
                OnPropertyChanged(nameof(AttachedViewModel));
            }
        }

        public CustomCheckBox()
        {
        }
    }
}
