// Stand-ins for the device's camera, file picker, GPS, speaker and clipboard, and the system's
// browser and launcher, none of which exists on this machine. The host sets one as MAUI's Default
// for each (MediaPicker, FilePicker, Geolocation, TextToSpeech, Clipboard, Browser, Launcher).
// A photo or a file is asked for as an alert is; the location comes from the TALVOTEC_LOCATION
// setting ("latitude,longitude"), read at each request; the rest print what they do. Only the
// members the app calls; the others throw.
using System.Globalization;
using System.Reflection;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;

namespace TalvoTecHost;

#pragma warning disable CS0067 // the location and clipboard events are never raised
sealed class DeviceStandIns(HeadlessHost host, TextWriter output)
    : IMediaPicker, IFilePicker, IGeolocation, ITextToSpeech, IClipboard, IBrowser, ILauncher
{
    /// <summary>Puts the stand-ins where MAUI's Default reads them (SetDefault is not public).</summary>
    public void Install()
    {
        foreach (var type in new[] { typeof(MediaPicker), typeof(FilePicker), typeof(Geolocation), typeof(TextToSpeech), typeof(Clipboard), typeof(Browser), typeof(Launcher) })
            type.GetMethod("SetDefault", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, [this]);
    }

    // Camera: the picture is copied to a temporary folder first, as the app deletes the file it gets.
    public bool IsCaptureSupported => true;

    public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) =>
        host.Ask("[camera] Take a photo", ["a picture file's path", "Cancel"], line =>
        {
            if (IsCancel(line)) return null;
            var copy = Path.Combine(Directory.CreateTempSubdirectory("camera").FullName, Path.GetFileName(line));
            File.Copy(line, copy);
            return new FileResult(copy);
        });

    // File picker.
    public Task<FileResult> PickAsync(PickOptions options = null) =>
        host.Ask($"[file picker] {options?.PickerTitle}", ["a file's path", "Cancel"], line => IsCancel(line) ? null : new FileResult(line));

    public Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null) =>
        host.Ask($"[file picker] {options?.PickerTitle}", ["files' paths separated by ;", "Cancel"], line => IsCancel(line) ? null
            : line.Split(';', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).Select(path => new FileResult(path)));

    // GPS: no setting, no fix.
    public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.FromResult(Position());

    public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Position());

    static Location Position()
    {
        var parts = Environment.GetEnvironmentVariable("TALVOTEC_LOCATION")?.Split(',');
        return parts?.Length == 2
            && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
            && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude)
            ? new Location(latitude, longitude, DateTimeOffset.Now) : null;
    }

    // Speaker: prints what it speaks, in the one voice it has.
    public Task<IEnumerable<Locale>> GetLocalesAsync() => Task.FromResult<IEnumerable<Locale>>(
        [(Locale)Activator.CreateInstance(typeof(Locale), BindingFlags.NonPublic | BindingFlags.Instance, null, ["en", "US", "English (United States)", "en-US"], null)]);

    public Task SpeakAsync(string text, SpeechOptions options = null, CancellationToken cancelToken = default) => Print("[speaker] " + text);

    // Clipboard: keeps the text and prints it.
    public string Text { get; private set; }

    public Task SetTextAsync(string text)
    {
        Text = text;
        return Print("[clipboard] " + text);
    }

    // Browser and launcher: print what is opened.
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => Opened("[browser] " + uri);

    public Task<bool> OpenAsync(Uri uri) => Opened("[launcher] " + uri);

    public Task<bool> OpenAsync(OpenFileRequest request) => Opened("[launcher] " + request.File.FullPath);

    async Task<bool> Opened(string what)
    {
        await Print(what);
        return true;
    }

    Task Print(string line)
    {
        output.WriteLine(line);
        return Task.CompletedTask;
    }

    static bool IsCancel(string line) => string.Equals(line, "Cancel", StringComparison.OrdinalIgnoreCase);

    // Not called by the app.
    public Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => throw new NotImplementedException();
    public Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null) => throw new NotImplementedException();
    public Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) => throw new NotImplementedException();
    public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null) => throw new NotImplementedException();
    public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) => throw new NotImplementedException();
    public bool IsListeningForeground => throw new NotImplementedException();
    public bool IsEnabled => throw new NotImplementedException();
    public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged;
    public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed;
    public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => throw new NotImplementedException();
    public void StopListeningForeground() => throw new NotImplementedException();
    public bool HasText => throw new NotImplementedException();
    public Task<string> GetTextAsync() => throw new NotImplementedException();
    public event EventHandler<EventArgs> ClipboardContentChanged;
    public Task<bool> CanOpenAsync(Uri uri) => throw new NotImplementedException();
    public Task<bool> TryOpenAsync(Uri uri) => throw new NotImplementedException();
}
