/*
 * Runs short awaitable MAUI animations on the element that raised an event. Each public effect
 * first calls ParseInputs, which casts the sender to a VisualElement and turns an AnimationSpeed
 * into a duration in milliseconds. It then chains ScaleTo, FadeTo or TranslateTo calls. A
 * zero-length call after an animated one snaps the element to its end value at once.
 */
using Microsoft.Maui.Controls;
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace TalvoTec.Custom.AccountTemplates.Helpers
{
    /// <summary>
    /// Named speeds map to fixed durations in ParseInputs; Custom takes its duration from the
    /// caller's dur argument.
    /// </summary>
    public enum AnimationSpeed
    {
        Slow, Medium, Fast, Custom
    }


    public class Animator
    {
        /// <summary>
        /// Returns (duration, element): Slow gives 500 ms, Medium 250, Fast 150, and Custom gives
        /// dur, or 0 when dur is null. The cast uses as, so a sender that is not a VisualElement
        /// yields null, which the ! operator does not check; callers must pass a VisualElement.
        /// </summary>
        private static Tuple<uint, VisualElement> ParseInputs(object sender, AnimationSpeed speed, uint? dur = null)
        {
            var element = sender as VisualElement;
            uint duration;


            switch (speed)
            {
                case AnimationSpeed.Slow:
                    duration = 500;
                    break;
                case AnimationSpeed.Medium:
                    duration = 250;
                    break;
                case AnimationSpeed.Fast:
                    duration = 150;
                    break;
                case AnimationSpeed.Custom:
                    duration = 0;
                    if (dur is not null)
                        duration = dur.Value;
                    break;
                default:
                    duration = 0;
                    break;
            }

            return Tuple.Create(duration, element!)!;
        }

        /// <summary>
        /// Scales the element to spongeMag, then back to 1. Example: Fast and .8 shrink it to 80
        /// percent in 150 ms, then restore it instantly, or over another 150 ms when
        /// animateRestoration is true. A null easing falls back to Linear.
        /// </summary>
        public static async Task SpongeEffect(object sender, AnimationSpeed speed = AnimationSpeed.Fast, double spongeMag = .8, Easing? easingStyle = null, uint? dur = null, bool animateRestoration = false)
        {
            var methodInfo = ParseInputs(sender, speed, dur);
            var element = methodInfo.Item2;
            var duration = methodInfo.Item1;

            var easing = easingStyle is null ? Easing.Linear : easingStyle;
            await element.ScaleTo(spongeMag, duration, easing);

            if (!animateRestoration)
                await element.ScaleTo(1, 0, easing);
            else
                await element.ScaleTo(1, duration, easing);

        }

        /// <summary>
        /// Fades opacity up to 1, so the element must start partly or fully transparent for any
        /// change to show.
        /// </summary>
        public static async Task AppearingEffect(object sender, AnimationSpeed speed = AnimationSpeed.Medium, uint? dur = null)
        {
            var methodInfo = ParseInputs(sender, speed, dur);
            var element = methodInfo.Item2;
            var duration = methodInfo.Item1;


            await element.FadeTo(1, duration, Easing.SinIn);
        }

        public static async Task FlickerEffect(object sender, AnimationSpeed speed = AnimationSpeed.Medium, uint? dur = null)
        {
            var methodInfo = ParseInputs(sender, speed, dur);
            var element = methodInfo.Item2;
            var duration = methodInfo.Item1;



            // Fades to .01 rather than 0, then the next line snaps opacity back to 1 with zero
            // length.
            await element.FadeTo(.01, duration, Easing.SinIn);
            await element.FadeTo(1, 0, Easing.SinIn);
        }

        public static async Task ResetFlickerEffect(object sender, AnimationSpeed speed = AnimationSpeed.Medium, uint? dur = null)
        {
            await ResetEffect(sender, speed, dur);
        }

        public static async Task ResetEffect(object sender, AnimationSpeed speed = AnimationSpeed.Medium, uint? dur = null)
        {
            var methodInfo = ParseInputs(sender, speed, dur);
            var element = methodInfo.Item2;
            var duration = methodInfo.Item1;


            // Length 0 makes opacity 1 take effect at once, whatever speed is passed.
            await element.FadeTo(1, 0, Easing.SinIn);
        }

        public static async Task LiftOffEffect(object sender, AnimationSpeed speed = AnimationSpeed.Medium, double liftOffMag = 0.8, Easing? easingStyle = null, uint? dur = null)
        {
            var methodInfo = ParseInputs(sender, speed, dur);
            var element = methodInfo.Item2;
            var duration = methodInfo.Item1;

            var easing = easingStyle is null ? Easing.Linear : easingStyle;

            // Sets TranslationY to -liftOffMag, lifting the element that many units above its
            // layout position over the duration.
            await element.TranslateTo(0, -liftOffMag, duration, easing);
            await element.TranslateTo(0, liftOffMag, 0, Easing.Linear);
        }
    }
}
