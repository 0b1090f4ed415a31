/*
 * Records audio clips through the platform recorder, lists each finished clip and hands the set
 * back to the caller. Tapping Record asks for permission, then starts or resumes recording. A
 * thread-pool timer refreshes the elapsed-time label, and Stop turns the platform's output file
 * into a list entry. Finish raises LocationPicked and closes the page; Cancel and the back button
 * delete unsaved output. Much of the page's mode is read back from image sources and label titles,
 * so handlers depend on the icon and title values the other handlers set.
 */
using System.Collections.ObjectModel;
using TalvoTec.Custom.AccountTemplates.Interfaces;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Helpers.PlatformSpecific;
using TalvoTec.Custom.ViewModels.Attachments;

namespace TalvoTec.Custom.Helpers.SubPages;

public partial class AudioRecorderPage : ContentPage, IPopupPage
{
    /// <summary>
    /// Timer period in milliseconds; it is also the length subtracted for each tick that passes
    /// while paused.
    /// </summary>
    private int RecordingDurationTimerInterval = 1000;
    public event EventHandler? LocationPicked;
    public ObservableCollection<RecordingInfo> RecordingsCollection { get; set; } = new();
    private System.Threading.Timer RecordingDurationTimer;
    private DateTime RecordingStartDateTime;
    /// <summary>
    /// Counts timer ticks that arrive while paused, so paused time can be taken off the elapsed
    /// display.
    /// </summary>
    private int pausedIntervals = 0;

    private string stopPassiveIcon = "stop_passive_icon.png";
    private string retryPassiveIcon = "retry_passive_icon.png";
    private string stopActiveIcon = "stop_active_icon.png";
    private string retryActiveIcon = "retry_active_icon.png";
    private string startRecordingIcon = "record_icon.png";
    private string pauseRecordingIcon = "pause_icon.png";
    private string finishPassiveIcon = "gray_tick.png";
    private string finishActiveIcon = "green_tick.png";

    public AudioRecorderPage()
	{
		InitializeComponent();

        // Created without a due time, so it stays idle until StartRecordingTimer calls Change.
        RecordingDurationTimer = new System.Threading.Timer(new TimerCallback(UpdateTimerOnUI));

        InitRecordingCollection();

        this.NavigatedTo += AudioRecorderPage_NavigatedTo;
    }

    private void InitRecordingCollection()
    {
        RecordingsCollectionView.ItemsSource = RecordingsCollection;
        RecordingsCollectionView.ItemTemplate = (DataTemplate)Application.Current.Resources["RecordingsDataTemplate"];
        // The list's count drives the finish icon, which FinishRecordings_Tapped checks before
        // doing anything.
        RecordingsCollection.CollectionChanged += RecordingsCollection_CollectionChanged;
    }

    private void AudioRecorderPage_NavigatedTo(object? sender, NavigatedToEventArgs e)
    {
        if(RecordingsCollection?.Count > 0)
        {
            // Filenames are copied with ToList first, because removing from RecordingsCollection
            // while enumerating it directly would throw.
            foreach (string recordLocation in RecordingsCollection.Select(r => r.RecordingViewModel.FullFilename).ToList())
            {
                if(!File.Exists(recordLocation))
                {
                    var recordingToRemove = RecordingsCollection.Where(r => r.RecordingViewModel.FullFilename == recordLocation).FirstOrDefault();
                    RecordingsCollection.Remove(recordingToRemove);
                }
            }

            // When every entry has been dropped, a new collection replaces the old one, and the
            // handler moves from the old collection to the new one.
            if(RecordingsCollection.Count == 0)
            {
                RecordingsCollection.CollectionChanged -= RecordingsCollection_CollectionChanged;
                RecordingsCollection = new();
                InitRecordingCollection();
            }
        }
    }

    private void RecordingsCollection_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // The finish icon turns active once at least one clip is listed and passive again when the
        // list empties.
        if(RecordingsCollection.Count == 0)
        {
            AttachRecordingsImage.Source = finishPassiveIcon;
        }
        else
        {
            AttachRecordingsImage.Source = finishActiveIcon;
        }
    }

    ~AudioRecorderPage()
    {
        // Disposes the timer when the finalizer runs, so its callback stops firing.
        RecordingDurationTimer.Dispose();
    }

    private void RemoveItemImage_Tapped(object sender, TappedEventArgs e)
    {
        // The tapped image carries its RecordingInfo in AttachedViewModel, which links the tap to
        // the file to delete.
        RecordingInfo recordingToDelete = (((sender as CustomImage).AttachedViewModel) as RecordingInfo);

        File.Delete(recordingToDelete.RecordingViewModel.FullFilename);
        RecordingsCollection.Remove(recordingToDelete);
    }

    private void ResetRecordingPanel()
    {
        RetryRecordingImage.Source = retryPassiveIcon;
        StopRecordingImage.Source = stopPassiveIcon;
        StartRecordingImage.Source = startRecordingIcon;
        StartRecordingImage.LabelTitle = "Record";
        DurationGrid.IsVisible = false;
        AudioDurationStatusLabel.Text = "Recording...";
    }

    private void RetryRecording_Tapped(object sender, EventArgs e)
    {
        // Retry is ignored until a recording has started since the panel was last reset.
        if (RetryRecordingImage.Source == retryPassiveIcon)
        {
            return;
        }

        StartOrResumeRecording(true);
    }

    private void Recording_Tapped(object sender, EventArgs e)
    {
        // This starts or resumes while the record icon shows, and pauses while the pause icon
        // shows.
        if (StartRecordingImage.Source == startRecordingIcon)
        {
            StartOrResumeRecording(false);
        }
        else
        {
            PauseRecording();
        }
    }

    private async void StopRecording_Tapped(object sender, EventArgs e)
    {
        // Stop does nothing unless a recording has started since the last reset.
        if(StopRecordingImage.Source == stopPassiveIcon)
        {
            return;
        }

        // The saved duration is the label's last displayed value, so it is in whole seconds and
        // can lag by up to one tick.
        var fullFilename = App.CurrentPlatform.StopRecording();
        var recordingIitem = new RecordingInfo
        {
            RecordingViewModel = new RecordingViewModel()
            {
                FullFilename = fullFilename,
                Filename = Path.GetFileName(fullFilename),
                Duration = AudioDurationLabel.Text,
                CurrentAudioPosition = AudioDurationLabel.Text,
                IsPlayVisible = true
            }
        };
        // Lets the clip's own remove action delete it; Recording_RemoveItemTapped unsubscribes
        // before deleting.
        recordingIitem.RecordingViewModel.RemoveItemTapped += Recording_RemoveItemTapped;

        RecordingsCollection.Add(recordingIitem);

        StopRecordingTimer();
        await Task.Delay(100);
        ResetRecordingPanel();
    }

    private void Recording_RemoveItemTapped(object? sender, EventArgs e)
    {
        RecordingViewModel vm = sender as RecordingViewModel;
        vm.RemoveItemTapped -= Recording_RemoveItemTapped;
        File.Delete(vm.FullFilename);

        // The entry is matched by view-model reference, not by filename.
        var itemToRemove = RecordingsCollection.Where(r => r.RecordingViewModel == vm).FirstOrDefault();

        if(itemToRemove != null)
        {
            RecordingsCollection.Remove(itemToRemove);
        }
    }

    private void PauseRecording()
    {
        App.CurrentPlatform.PauseRecording();
        // Showing the record icon again sends the next Record tap to StartOrResumeRecording, and
        // the "Resume" title tells UpdateTimerOnUI to count paused ticks.
        StartRecordingImage.Source = startRecordingIcon;
        StartRecordingImage.LabelTitle = "Resume";
        AudioDurationStatusLabel.Text = "Paused...";
    }

    private async void StartOrResumeRecording(bool forceRestart = false)
    {
        var result = await PermissionsHelper.GetRecordingPermission();
        if (!result)
        {
            return;
        }

        StartRecordingImage.Source = pauseRecordingIcon;
        StartRecordingImage.LabelTitle = "Pause";
        AudioDurationStatusLabel.Text = "Recording...";
        DurationGrid.IsVisible = true;

        // Takes the restart path when no recording has started since the last reset or when Retry
        // asked for one. Resume leaves the timer alone, because it keeps ticking while paused.
        if (RetryRecordingImage.Source == retryPassiveIcon | forceRestart) //Restart
        {
            if (forceRestart)
            {
                // Only a forced restart discards the platform's current recording before starting
                // again.
                App.CurrentPlatform.ResetRecording();
            }
            StartRecordingTimer();
            App.CurrentPlatform.StartRecording();
        }
        else //Resume
        {
            App.CurrentPlatform.ResumeRecording();
        }
        StopRecordingImage.Source = stopActiveIcon;
        RetryRecordingImage.Source = retryActiveIcon;
    }

    private void StartRecordingTimer()
    {
        RecordingStartDateTime = DateTime.Now;
        pausedIntervals = 0;
        // First tick after 1000 ms, then one every 1000 ms.
        RecordingDurationTimer.Change(RecordingDurationTimerInterval, RecordingDurationTimerInterval);
    }

    private void StopRecordingTimer()
    {
        // Infinite periods halt the timer without disposing it, so a later recording can restart
        // it.
        RecordingDurationTimer.Change(Timeout.Infinite, Timeout.Infinite);
    }

    private async void UpdateTimerOnUI(object? timer)
    {
        // Worked example: recording runs for 10 s, including 3 ticks while paused. Elapsed time is
        // 10000 − 3 × 1000 ms, so the label shows 00:07.
        if(StartRecordingImage.LabelTitle == "Resume")
        {
            pausedIntervals++;
        }
        else
        {
            var deltaT = DateTime.Now - RecordingStartDateTime - TimeSpan.FromMilliseconds(pausedIntervals * RecordingDurationTimerInterval);
            // The callback runs on a thread-pool thread, so the label change is sent to the main
            // thread.
            MainThread.BeginInvokeOnMainThread(() => { AudioDurationLabel.Text = $"{deltaT:mm\\:ss}"; });
        }
    }

    private async void FinishRecordings_Tapped(object sender, EventArgs e)
    {
        if(AttachRecordingsImage.Source == finishPassiveIcon)
        {
            return;
        }

        // Save any recording still in progress so it is included with the others.
        StopRecording_Tapped(sender, e);

        if (RecordingsCollection.Count > 0)
        {
            // The event is raised with a null sender and null arguments; subscribers must read
            // RecordingsCollection themselves.
            LocationPicked?.Invoke(null, null);
        }

        await RemovePageFromView();
    }

    private async void CancelRecordings_Tapped(object sender, EventArgs e)
    {
        var fullName = App.CurrentPlatform.StopRecording();
        StopRecordingTimer();
        // A path is deleted only when StopRecording returned one.
        if(!string.IsNullOrEmpty(fullName))
        {
            File.Delete(fullName);
        }

        foreach (var item in RecordingsCollection)
        {
            // Each saved clip deletes its own file through its view model before the list is
            // cleared. Clearing then makes the finish icon passive.
            item.RecordingViewModel.DeleteRecording();
        }

        RecordingsCollection.Clear();

        await RemovePageFromView();
    }

    private async Task RemovePageFromView()
    {
        // The page closes the same way it was shown: it is popped from the modal stack if it is on
        // it, and from the navigation stack otherwise.
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            await Shell.Current.Navigation.PopModalAsync();
        }
        else
        {
            await Shell.Current.Navigation.PopAsync();
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Leaving by the back button stops a recording in progress, as Cancel does.
        var fullName = App.CurrentPlatform.StopRecording();
        StopRecordingTimer();
        if (!string.IsNullOrEmpty(fullName))
        {
            File.Delete(fullName);
        }
        // Leaves the navigation decision to the base page.
        return base.OnBackButtonPressed();
    }
}
