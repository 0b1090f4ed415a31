/*
 * A microphone button that starts or stops audio recording on each tap, using the mic image's file
 * name to tell which state it is in. InitializeTimer must be called before the first recording,
 * because StartRecording and StopRecording both use _timer. The timer fires once after the given
 * interval and stops a running recording on the main thread. StopRecording takes the saved file
 * path from the platform layer and raises AudioRecordingComplete with that path as the sender.
 */
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.Helpers.PlatformSpecific;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public partial class CustomSimpleAudioHandler : ContentView
{
    private System.Timers.Timer _timer;
    private DateTime? _startTime;
    public string RecordedFilePath { get; set; }
    public bool RecordingInProgress { get; set; }
    public event EventHandler AudioRecordingComplete;

    /// <summary>
    /// Milliseconds after a recording starts during which further taps are ignored, so a quick
    /// double tap does not start and stop at once.
    /// </summary>
    double doubleTapTh = 500;

    public CustomSimpleAudioHandler()
	{
		InitializeComponent();
	}

    public void InitializeTimer(int autoStopInterval)
    {
        _timer = new System.Timers.Timer(autoStopInterval);
        _timer.Elapsed += OnTimerElapsed;
        // Fires only once per Start, so each recording gets a single auto-stop.
        _timer.AutoReset = false;
    }

    private async void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        if (RecordingInProgress)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await StopRecording();
            });
        }
    }

    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        if(_startTime.HasValue)
        {
            if((DateTime.Now - _startTime.Value).TotalMilliseconds < doubleTapTh)
            {
                return;
            }
        }

        if(!await PermissionsHelper.GetRecordingPermission())
        {
            return;
        }

        // The displayed icon holds the state: mic_icon.png means idle, anything else means
        // recording.
        if((micImage.Source as FileImageSource).File == "mic_icon.png")
        {
            await StartRecording();
        }
        else
        {
            await StopRecording();
        }
    }

    private async Task StartRecording()
    {
        micImage.Source = ImageSource.FromFile("stop_active_simple_icon.png");
        RecordingInProgress = true;
        // The file from the previous recording is deleted before a new one starts.
        if (File.Exists(RecordedFilePath))
        {
            File.Delete(RecordedFilePath);
        }
        _startTime = DateTime.Now;

        App.CurrentPlatform.StartRecording();

        if (!_timer.Enabled)
        {
            _timer.Start();
        }

        // Repeats the sponge animation until StopRecording clears RecordingInProgress, so this
        // task does not finish until the recording ends.
        do
        {
            await Animator.SpongeEffect
                (mainBorder, AnimationSpeed.Slow, 0.8);
        } while (RecordingInProgress == true);
    }

    private async Task StopRecording()
    {
        if (_timer.Enabled)
        {
            _timer.Stop();
        }
        micImage.Source = ImageSource.FromFile("mic_icon.png");
        RecordingInProgress = false;
        RecordedFilePath = App.CurrentPlatform.StopRecording();
        await Animator.ResetEffect(mainBorder, AnimationSpeed.Medium);

        if (AudioRecordingComplete != null)
        {
            AudioRecordingComplete(RecordedFilePath, null);
        }
    }
}
