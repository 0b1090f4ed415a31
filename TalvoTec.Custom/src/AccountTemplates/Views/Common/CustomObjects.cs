/*
 * Two MAUI controls react to changes in bindable properties through static change callbacks, which
 * cast the bindable back to the control. CustomItemBorder gives a bound view model flagged
 * UnseenModel a red stroke two units thick. CustomLabel runs a flicker animation through Animator
 * when StartAnimation turns true and resets the flicker when it turns false.
 */
using Microsoft.Maui.Controls.Shapes;
using System;
using System.Threading.Tasks;
using TalvoTec.Custom.AccountTemplates;
using Microsoft.Maui.Controls;
using ModelsSharedProject.DataModels.ViewModels;
using TalvoTec.Custom.AccountTemplates.Helpers;

namespace TalvoTec.Custom.AccountTemplates.Views.Common
{
    public class CustomItemBorder : Border
    {
        /// <summary>
        /// OnAttachedViewModelChanged runs only when the stored value changes, so assigning the
        /// same model again does not run it.
        /// </summary>
        public static readonly BindableProperty AttachedViewModelProperty = BindableProperty.Create(nameof(AttachedViewModel), typeof(BaseInfoViewModel), typeof(CustomItemBorder), null, Microsoft.Maui.Controls.BindingMode.OneWay, null, OnAttachedViewModelChanged, null, null, null);
        public BaseInfoViewModel AttachedViewModel
        {
            get => (BaseInfoViewModel)GetValue(AttachedViewModelProperty);
            set
            {
                SetValue(AttachedViewModelProperty, value);
                OnPropertyChanged(nameof(AttachedViewModel));
            }
        }

        /// <summary>
        /// Stroke is written only for unseen models; for any other model, or null, the border keeps
        /// whatever Stroke it already had.
        /// </summary>
        static async void OnAttachedViewModelChanged(BindableObject bindable, object oldValue, object newValue) 
        {
            //main validation
            if (newValue == null)
                return;

            //only for new models
            if ((newValue as BaseInfoViewModel).UnseenModel)
            {
                (bindable as CustomItemBorder).Stroke = Colors.Red;
                (bindable as CustomItemBorder).StrokeThickness = 2;
            }
        }
    }

    public class CustomLabel : Label
    {
        /// <summary>
        /// There is no change callback here, so setting this model only stores it and changes
        /// nothing on screen.
        /// </summary>
        public static readonly BindableProperty AttachedViewModelProperty = BindableProperty.Create(nameof(AttachedViewModel), typeof(BaseInfoViewModel), typeof(CustomLabel), null, Microsoft.Maui.Controls.BindingMode.OneWay, null, null, null, null, null);
        public BaseInfoViewModel AttachedViewModel
        {
            get => (BaseInfoViewModel)GetValue(AttachedViewModelProperty);
            set
            {
                SetValue(AttachedViewModelProperty, value);
                OnPropertyChanged(nameof(AttachedViewModel));
            }
        }

        public static readonly BindableProperty StartAnimationProperty = BindableProperty.Create(nameof(StartAnimation), typeof(bool), typeof(CustomLabel), false, Microsoft.Maui.Controls.BindingMode.OneWay, null, OnStartAnimationChanged, null, null, null);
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
        /// True starts ten flicker cycles at slow speed with a 500 ms pause after each, so the
        /// pauses alone add up to 5 seconds. The loop never re-reads StartAnimation, so all ten
        /// cycles still run if it turns false partway through.
        /// </summary>
        static async void OnStartAnimationChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool)newValue)
            {
                for (int i = 0; i < 10; i++)
                {
                    await Animator.FlickerEffect(bindable, AnimationSpeed.Slow);
                    await Task.Delay(500);
                }
            }
            else
            {
                await Animator.ResetFlickerEffect(bindable, AnimationSpeed.Medium);
            }
        }
    }
}
