/*
 * A Grid that carries a two-way bindable view model and plays a quick sponge animation on itself
 * when StartAnimation switches on.
 */
using TalvoTec.Custom.AccountTemplates.Helpers;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;
public class CustomGrid : Grid
{
    public static readonly BindableProperty AttachedListAppViewModelProperty = BindableProperty.Create(nameof(AttachedListAppViewModel), typeof(BaseInfoViewModel), typeof(CustomGrid), null, BindingMode.TwoWay, null, null, null);

    public BaseInfoViewModel AttachedListAppViewModel
    {
        get => (BaseInfoViewModel)GetValue(AttachedListAppViewModelProperty);
        // The explicit OnPropertyChanged notifies listeners even when the new value equals the
        // current one, which SetValue alone does not do.
        set
        {
            SetValue(AttachedListAppViewModelProperty, value);

            OnPropertyChanged(nameof(AttachedListAppViewModel));
        }
    }

    public static readonly BindableProperty StartAnimationProperty = BindableProperty.Create(nameof(StartAnimation), typeof(bool), typeof(CustomLabel), false, BindingMode.TwoWay, null, OnStartAnimationChanged, null);


    public bool StartAnimation
    {
        get => (bool)GetValue(StartAnimationProperty);
        set
        {
            SetValue(StartAnimationProperty, value);

            OnPropertyChanged(nameof(StartAnimation));
        }
    }

    /// <summary>
    /// Animates only on a false-to-true change, so a binding must reset the flag to false before it
    /// can trigger the effect again.
    /// </summary>
    static async void OnStartAnimationChanged(BindableObject bindable, object oldValue, object newValue)
    {
        bool oldV = (bool)oldValue;
        bool newV = (bool)newValue;
        if (!oldV && newV)
        {
            await Animator.SpongeEffect(bindable, AnimationSpeed.Fast, 0.8, Easing.Linear);
        }
    }
}
