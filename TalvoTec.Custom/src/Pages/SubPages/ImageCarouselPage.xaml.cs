/*
 * Shows a series of slide images and reads each slide's transcription aloud with text-to-speech,
 * one line at a time, resuming from where that slide was left. PrepareSlideShow builds the page,
 * prefixes each image path with the remote server URL and calls PopulateImageSources, which fills
 * the collection, picks an English voice and starts the first slide. A position change cancels the
 * previous slide's speech, updates the counter and starts the new slide through
 * InitializeCurrentSlide. Each item keeps its own cancellation source and spoken-line index, while
 * the page-level currentPauseDuration acts as a mute flag that the speaking loop polls.
 */
using Microsoft.Maui.Media;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates;
using System.Text.RegularExpressions;
using Microsoft.Maui.Platform;

namespace TalvoTec.Custom.Pages.SubPages;

public partial class ImageCarouselPage : ContentPage
    {
        /// <summary>
        /// Besides the image and text, each item holds its own TtsCts and LastLineNumberSpoken, so
        /// every slide can be cancelled and resumed separately.
        /// </summary>
        public ObservableCollection<ImageWithTranscription> ImageSources { get; set; } = new ObservableCollection<ImageWithTranscription>();
        private List<Locale> locales;
        private Locale femaleEnglish;
        /// <summary>
        /// Any locale whose Name or Id contains one of these names, case-sensitively, is preferred
        /// as the default voice.
        /// </summary>
        private static readonly string[] PreferredFemaleNames = { "Zira", "Jenny", "Aria", "Jessa", "Eva", "Sonia" };
        private static readonly string[] PreferredFemaleIosMacNames = { "Nicky", "Karen", "Catherine", "Samantha", "Aaron", "Tessa", "Moira" };
        /// <summary>
        /// When this equals forcedPauseDuration the page counts as muted; int.MaxValue only marks
        /// that state and is never passed to a delay.
        /// </summary>
        private int currentPauseDuration;
        private int forcedPauseDuration = int.MaxValue;
        /// <summary>
        /// Milliseconds waited after each spoken line before it counts as spoken.
        /// </summary>
        private int naturalPauseDuration = 600;

        public ImageCarouselPage(string title = null)
        {
            InitializeComponent();
            BindingContext = this;

            // The collection is still empty here, so the counter reads "1/0" until
            // PopulateImageSources resets it.
            UpdateCounter(0);

            if (!string.IsNullOrEmpty(title))
            {
                Title = title;
            }

            // Slides are shown through NonMobileImageforDisplay, whose Source
            // InitializeCurrentSlide sets, while the carousel stays hidden and only tracks the
            // position.
            ImageCarousel.IsVisible = false;
            NonMobileImageforDisplay.IsVisible = true;
            currentPauseDuration = naturalPauseDuration;
        }

        public async Task PopulateImageSources(List<ImageWithTranscription> images)
        {
            ImageSources.Clear();
            foreach (var image in images)
            {
                ImageSources.Add(image);
            }
            // Locales are awaited before the first slide starts, so femaleEnglish is already
            // chosen when speech begins.
            await InitializeLocales();

            ImageCarousel.Position = 0; // Ensure the carousel starts at the first image
            UpdateCounter(0); // Reset the counter to 0/{Count}
            InitializeCurrentSlide(ImageCarousel.Position);
        }

        private object _initializationLock = new object();

        /// <summary>
        /// Voice priority is a preferred name, then a Name containing "united states", then a
        /// Language containing "en-us", then the first English locale. Any exception, including
        /// First on an empty list, hides the presenter grid and leaves femaleEnglish as it was.
        /// </summary>
        private async Task InitializeLocales()
        {
            try
            {
                // Retrieve all available locales
                var allLocales = await TextToSpeech.Default.GetLocalesAsync();

                // A plain substring test, so any language code containing "en" passes.
                locales = allLocales.ToList().Where(l => l.Language.ToLowerInvariant().Contains("en")).ToList();

                // Try to find a female voice among the preferred names
                var femaleLocale = locales.FirstOrDefault(l =>
                    PreferredFemaleNames.Any(name =>
                        (l.Name?.IndexOf(name) >= 0) || (l.Id?.IndexOf(name) >= 0)));

                // Fallback logic to find an English-speaking US locale
                var englishUsLocale = locales.FirstOrDefault(l =>
                    l.Name.ToLowerInvariant().Contains("united states"));

                // Reached only when no locale's Name mentions the United States.
                if (englishUsLocale is null)
                {
                    englishUsLocale = locales.FirstOrDefault(l =>
                        l.Language.ToLowerInvariant().Contains("en-us"));
                }

                // Assign defaults
                femaleEnglish = femaleLocale ?? englishUsLocale ?? locales.First();
                PresenterNameLabel.Text = femaleEnglish?.Name ?? "Default";
            }
            catch (Exception ex)
            {
                presenterGrid.IsVisible = false;
                Console.WriteLine($"Error initializing locales: {ex.Message}");
            }
        }


        /// <summary>
        /// Only the previous slide's token is cancelled; its LastLineNumberSpoken is kept, so
        /// returning to that slide resumes mid-transcript. The 50 ms delay gives the cancelled
        /// playback time to unwind before the new slide speaks.
        /// </summary>
        private async void CarouselView_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            // Cancel any existing TTS operation before changing the slide
            ImageSources[e.PreviousPosition].TtsCts?.Cancel();

            await Task.Delay(50);
            UpdateCounter(e.CurrentPosition);

            InitializeCurrentSlide(e.CurrentPosition);
        }

        private void UpdateCounter(int index)
        {
            // Converts the zero-based index to one-based, e.g. index 2 of 5 slides shows "3/5".
            ImageCounter.Text = $"{index + 1}/{ImageSources.Count}";
        }

        // Event Handlers
        private void PreviousImage_Clicked(object sender, TappedEventArgs e)
        {
            if (ImageCarousel.Position > 0)
            {
                ImageCarousel.Position--;
            }
        }

        private void NextImage_Clicked(object sender, TappedEventArgs e)
        {
            if (ImageCarousel.Position < ImageSources.Count - 1)
            {
                ImageCarousel.Position++;
            }
        }

        public static async Task<ImageCarouselPage> PrepareSlideShow(string topicChoice, List<ImageWithTranscription> tutorialSlides)
        {
            // A new item is built for each slide, so LastLineNumberSpoken starts at its default
            // rather than being copied.
            ImageCarouselPage topicRevisionSlideShow = new ImageCarouselPage(topicChoice.RemoveStartingNumberAndHyphen());

            await topicRevisionSlideShow.PopulateImageSources(tutorialSlides.Select(s => new ImageWithTranscription()
            {
                ImageSource = StaticReferences.RemoteServerUrl + s.ImageSource,
                Transcription = s.Transcription
            }).ToList());

            return topicRevisionSlideShow;
        }

        /// <summary>
        /// Fire-and-forget: callers do not await this, so playback runs in the background while
        /// they return.
        /// </summary>
        private async void InitializeCurrentSlide(int position)
        {
            NonMobileImageforDisplay.Source = ImageSources[position].ImageSource;

            await PlayImageTranscriptionAsync(position);
        }

        /// <summary>
        /// Splits the transcript on '\n', skips lines already spoken and speaks the rest in order.
        /// Blank lines count toward progress but are not spoken. For example, with
        /// LastLineNumberSpoken 2, the loop starts at index 2, and after that line and its pause
        /// the stored value becomes 3.
        /// </summary>
        private async Task PlayImageTranscriptionAsync(int position)
        {
            string transcription = ImageSources[position].Transcription;
            int startingLineNumber = ImageSources[position].LastLineNumberSpoken;
            if (string.IsNullOrWhiteSpace(transcription))
                return;

            // Cancel any existing TTS operation before starting a new one
            ImageSources[position].TtsCts?.Cancel();
            // The local copy pins this run to its own token even if a later call replaces the
            // item's TtsCts.
            ImageSources[position].TtsCts = new CancellationTokenSource();
            var _ttsCts = ImageSources[position].TtsCts;

            try
            {
                int linesSpoken = 0;
                string[] transcriptLines = StripPrefaceIfPresent(transcription).Split('\n');
                var remainingTranscript = transcriptLines.Skip(startingLineNumber);
                foreach (var transcriptLine in remainingTranscript)
                {
                    if (string.IsNullOrWhiteSpace(transcriptLine))
                    {
                        linesSpoken++;
                        continue; // Don't throttle empty lines
                    }

                    // While muted, polls every 5 ms; cancelling the token ends the wait by
                    // throwing OperationCanceledException.
                    while (currentPauseDuration == forcedPauseDuration)
                    {
                        await Task.Delay(5, _ttsCts.Token);
                    }

                    await TextToSpeech.Default.SpeakAsync(
                        transcriptLine,
                        new SpeechOptions
                        {
                            Locale = femaleEnglish,
                            Pitch = 1.2f,
                            Volume = 1.0f
                        },
                        _ttsCts.Token
                    );

                    if (!_ttsCts.IsCancellationRequested)
                    {
                        // Progress is recorded only after the pause completes, so a line
                        // interrupted during speech or pause is spoken again on resume.
                        await Task.Delay(naturalPauseDuration, _ttsCts.Token);
                        ImageSources[position].LastLineNumberSpoken = startingLineNumber + ++linesSpoken;
                    }
                    else
                        return;
                }

                // A full run resets progress, so the next visit starts from the top.
                ImageSources[position].LastLineNumberSpoken = 0;
            }
            catch (OperationCanceledException)
            {
                Console.WriteLine("🔇 Previous TTS playback cancelled.");
            }
        }

        /// <summary>
        /// Without the Multiline option, ^ anchors to the start of the whole transcript, so at most
        /// one greeting is removed, and only from the first line. For example "Hello! Today we..."
        /// becomes "Today we...". Output is deterministic, so stored line indices stay aligned
        /// across calls.
        /// </summary>
        private string StripPrefaceIfPresent(string transcript)
        {
            string[] prefacePatterns = new string[]
            {
                @"^\s*hey there[^\w]{0,10}",       // matches "Hey there!" or "Hey there:"
                @"^\s*hello[^\w]{0,20}",
                @"^\s*hi\b[^\w]{0,10}",
                @"^\s*welcome[^\w]{0,20}",
                @"^\s*let'?s\s.*?\b",              // matches "Let's ..." up to first word boundary
                @"^\s*owie (needs|says|saw)[^:]{0,40}[:.!]?"
            };

            foreach (var pattern in prefacePatterns)
            {
                if (Regex.IsMatch(transcript, pattern, RegexOptions.IgnoreCase))
                {
                    transcript = Regex.Replace(transcript, pattern, "", RegexOptions.IgnoreCase).Trim();
                    // Only the first matching pattern is applied.
                    break;
                }
            }

            return transcript;
        }

        private void ContentPage_Unloaded(object sender, EventArgs e)
        {
            foreach (var image in ImageSources)
            {
                image.TtsCts?.Cancel();
                image.TtsCts?.Dispose();
                // Setting null makes later ?.Cancel calls skip the disposed source.
                image.TtsCts = null;
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
        {
        }

        /// <summary>
        /// Toggles mute by inspecting the current icon file. Muting cancels the current slide;
        /// unmuting cancels and restarts it from its saved line.
        /// </summary>
        private async void SpeakerTapped(object sender, TappedEventArgs e)
        {
            await Animator.SpongeEffect(sender, AnimationSpeed.Fast, 0.8);
            await Task.Delay(50);

            // A source that is not a FileImageSource falls to the unmute branch.
            if (speakerImage.Source as FileImageSource != null && (speakerImage.Source as FileImageSource).File == "speaker_volume_icon.png")
            {
                speakerImage.Source = ImageSource.FromFile("speaker_volume_gray_icon.png");
                currentPauseDuration = forcedPauseDuration;
                ImageSources[ImageCarousel.Position].TtsCts?.Cancel();
            }
            else
            {
                speakerImage.Source = ImageSource.FromFile("speaker_volume_icon.png");
                currentPauseDuration = naturalPauseDuration;
                ImageSources[ImageCarousel.Position].TtsCts?.Cancel();
                await Task.Delay(50);
                InitializeCurrentSlide(ImageCarousel.Position);
            }
        }

        private async void RestartTapped(object sender, TappedEventArgs e)
        {
            await Animator.SpongeEffect(sender, AnimationSpeed.Fast, 0.8);

            ImageSources[ImageCarousel.Position].TtsCts?.Cancel();
            await Task.Delay(50);

            // Progress is cleared after cancelling so the restarted slide begins at its first
            // line.
            ImageSources[ImageCarousel.Position].LastLineNumberSpoken = 0;
            InitializeCurrentSlide(ImageCarousel.Position);
        }

        /// <summary>
        /// Lets the user pick any English locale as the presenter; the list shows names only, so
        /// duplicate names resolve to the first locale with that name.
        /// </summary>
        private async void PresenterTapped(object sender, TappedEventArgs e)
        {
            await Animator.SpongeEffect(sender, AnimationSpeed.Fast, 0.8);

            // Create a dictionary where the key is a comma-separated string of Name, Country, Language and the value is the Locale.
            var optionsDictionary = locales.ToDictionary(l => $"{l.Name},{l.Country},{l.Language}", l => l);
            var options = optionsDictionary.Values.Select(l => l.Name ?? "").ToArray();

            // Show the action sheet to let the user choose from available presenters.
            string choice = await Shell.Current.DisplayActionSheet("Choose Presenter", "Cancel", null, options);
            // Covers both dismissing the sheet and tapping Cancel.
            if (choice == null || choice == "Cancel")
                return;

            // Retrieve the key that corresponds to the user's choice.
            var choiceKey = optionsDictionary.FirstOrDefault(kvp => (kvp.Value.Name ?? "") == choice).Key;

            // Lookup the locale using the key and update the presenter.
            var locale = locales.Where(l => $"{l.Name},{l.Country},{l.Language}" == choiceKey).FirstOrDefault();
            if (locale != null)
            {
                // SpeechOptions are built per line, so the new voice applies from the next spoken
                // line.
                femaleEnglish = locale;
                PresenterNameLabel.Text = femaleEnglish?.Name ?? "Default";
            }
        }
    }
