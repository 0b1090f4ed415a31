using System.Diagnostics;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using TalvoTec.Custom.Interfaces;
using Microsoft.Maui.Graphics.Platform;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Authentication;
using Microsoft.Maui.Controls;
using SkiaSharp;
using ModelsSharedProject;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using TalvoTec.Custom.AccountTemplates;

namespace TalvoTec.Custom.Helpers.PlatformSpecific;

/// <summary>
/// Shared base for the platform helpers. Subclasses must supply GetNewAudioPlayer. Recording and
/// playback go through AudioRecorder and AudioPlayer, which must be assigned before use.
/// </summary>
public abstract class PlatformHelper {
    public virtual string GetDeviceID() {
        return AppConfig.VirtualDeviceID;
    }

    /// <summary>
    /// The text goes to the clipboard before the alert is shown. appendedText is placed directly
    /// after the sentence with no separator.
    /// </summary>
    public static async Task CopyDetailsAndDisplayConfirmation(string text, string identifier, string appendedText = "") {
        await Clipboard.SetTextAsync(text);
        await Shell.Current.DisplayAlert("Message", $"{identifier}: {text} has been copied.{appendedText}", "OK");
    }

    public abstract IAudioPlayer GetNewAudioPlayer();

    public IRecordAudio AudioRecorder{ get; set; }

    public IAudioPlayer AudioPlayer { get; set; }

    /// <summary>
    /// Only the recorder's temporary files are cleaned up. Nothing happens when no recorder is
    /// assigned.
    /// </summary>
    public virtual void CleanUpTempFiles() {
        if (AudioRecorder!=null)
            AudioRecorder.CleanupTempRecordings();
    }

    public virtual string GetLocalDBSuffix() {
        // The suffix is empty only when the remote server URL contains "primaryserver". Any other
        // server gets "_Local".
        return StaticReferences.RemoteServerUrl.ToString().Contains("primaryserver") ? "" : "_Local";
    }

    public virtual string GetLocalFolder() {
        return FileSystem.AppDataDirectory;
    }
    public virtual string GetLocalFilePath(string filename) {
        return Path.Combine(GetLocalFolder(), filename);
    }
    /// <summary>
    /// Returns one tuple per picked file: its bytes, full path and preview source. Previews are
    /// built only for names ending in jpg or png, case-insensitive. Any exception, including a
    /// cancelled pick, makes the method return null.
    /// </summary>
    public virtual async Task<List<Tuple<byte[], string, ImageSource>>> PickAndShowMulti(PickOptions options) {
        try {
            var results = new List<Tuple<byte[], string, ImageSource>>();
            String localFilePath = null;
            byte[] fileBytes = null;
            ImageSource image = null;
            var files = await FilePicker.Default.PickMultipleAsync(options);

            foreach (var file in files) {
                image = null;
                if (file != null) {
                    localFilePath = file.FullPath;
                    if (file.FileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) == true ||
                        file.FileName.EndsWith("png", StringComparison.OrdinalIgnoreCase) == true) {
                        var stream = await file.OpenReadAsync();
                        using (stream) {
                            var buffer = new MemoryStream();
                            await stream.CopyToAsync(buffer);
                            var imageBytes = buffer.ToArray();
                            // The bytes are copied into an array so each call of the stream
                            // factory gets a new MemoryStream. The picker stream is already
                            // disposed when the factory runs.
                            image = ImageSource.FromStream(() => { return new MemoryStream(imageBytes); });
                        }
                    }
                }
                // The returned bytes are read again from the full path, separately from the
                // preview copy.
                fileBytes = File.ReadAllBytes(localFilePath);
                results.Add(Tuple.Create(fileBytes, localFilePath, image));
            }

            return results;
        } catch (Exception) {
        }
        return null;
    }

    /// <summary>
    /// On a cancelled pick the path stays null. File.ReadAllBytes then throws into the catch, so
    /// the method returns null.
    /// </summary>
    public virtual async Task<Tuple<byte[], string, ImageSource>> PickAndShow(PickOptions options) {
        try {
            String localFilePath = null;
            ImageSource image = null;
            var file = await FilePicker.Default.PickAsync(options);
            if (file != null) {
                localFilePath = file.FullPath;
                if (file.FileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) == true ||
                    file.FileName.EndsWith("png", StringComparison.OrdinalIgnoreCase) == true) {
                    var stream = await file.OpenReadAsync();
                    using (stream) {
                        var buffer = new MemoryStream();
                        await stream.CopyToAsync(buffer);
                        var imageBytes = buffer.ToArray();
                        image = ImageSource.FromStream(() => { return new MemoryStream(imageBytes); });
                    }
                }
            }
            var resultTuple = Tuple.Create(File.ReadAllBytes(localFilePath), localFilePath, image);
            return resultTuple;
        } catch (Exception) {
        }
        return null;
    }

    

    /// <summary>
    /// Returns (null, null) when capture is unsupported or cancelled. Photo shows the original
    /// capture path. The resize step runs only when both sizes are given; it deletes the original
    /// and returns the processed copy instead.
    /// </summary>
    public virtual async Task<Tuple<byte[], string>> TakePhoto(Image Photo, int? resizeWidth = null, int? resizeHeight = null) {
        String localFilePath = null;
        byte[] PhotoBytes = null;
        if (MediaPicker.Default.IsCaptureSupported) {
            var photo = await MediaPicker.Default.CapturePhotoAsync();
            if (photo != null) {
                localFilePath = photo.FullPath;
                Photo.Source = localFilePath;
                PhotoBytes = File.ReadAllBytes(localFilePath);
                if (resizeWidth.HasValue && resizeHeight.HasValue) {
                    // This call runs synchronously. The original capture is deleted only after the
                    // copy's bytes have been read back.
                    var resizedImage = ResizeAndSaveImageWithAspectRatioAsync(localFilePath, resizeWidth.Value, resizeHeight.Value);
                    File.Delete(localFilePath);
                    PhotoBytes = resizedImage.Item1;
                    localFilePath = resizedImage.Item2;
                }
            }
        }
        return Tuple.Create(PhotoBytes, localFilePath);
    }
    /// <summary>
    /// Throws FileNotFoundException if the source is missing. Writes a "_resized" copy next to the
    /// source, then applies the EXIF orientation, and returns the final file's bytes and path.
    /// </summary>
    private Tuple<byte[], string>  ResizeAndSaveImageWithAspectRatioAsync(string filePath, int maxWidth, int maxHeight) {
        if (!File.Exists(filePath)) {
            throw new FileNotFoundException("File not found", filePath);
        }

        var directory = Path.GetExtension(filePath);
        // For example, "photo.jpg" becomes "photo_resized.jpg".
        var newFilePath = filePath.Replace(directory, "_resized" + directory);

        int orientation = 1; // Default orientation
        // Orientation stays 1 unless an IFD0 directory carries the orientation tag. The first such
        // directory wins.
        IEnumerable<MetadataExtractor.Directory> directories = ImageMetadataReader.ReadMetadata(filePath);

        foreach (var directory1 in directories) {
            if (directory1 is ExifIfd0Directory ifd0 && ifd0.TryGetInt32(ExifDirectoryBase.TagOrientation, out int o)) {
                orientation = o;
                break;
            }
        }

        using (var input = File.OpenRead(filePath)) {
            var originalImage = PlatformImage.FromStream(input);
            int originalWidth = (int)originalImage.Width;
            int originalHeight = (int)originalImage.Height;

            // Calculate the scaling ratio preserving the aspect ratio
            float widthRatio = (float)maxWidth / originalWidth;
            float heightRatio = (float)maxHeight / originalHeight;
            // Capped at 1, so a picture already within the bounds keeps its size.
            float ratio = Math.Min(1f, Math.Min(widthRatio, heightRatio));

#if WINDOWS
            var resizedImage = originalImage.Resize(originalWidth * ratio, originalHeight * ratio, ResizeMode.Fit, false);
#else
            var resizedImage = originalImage;
#endif

            // Save the image to the new file path
            using (var output = File.Create(newFilePath)) {
                resizedImage.Save(output);
            }
        }

        

        // Apply orientation correction
        string correctedFilePath;

        // Any value other than 1 produces a new "_rotated" file. The intermediate "_resized" file
        // is then deleted, so only the corrected file remains.
        if (orientation != 1) // 1 means normal orientation
            {
            correctedFilePath = RotateImage(newFilePath, orientation);

            // Clean up the initial resized file
            File.Delete(newFilePath);
        } else {
            correctedFilePath = newFilePath;
        }

        return Tuple.Create(File.ReadAllBytes(correctedFilePath), correctedFilePath);
    }



    //Orientation stuff

    public string RotateImage(string filePath, double orientation) {
        // Expects an EXIF orientation value from 1 to 8. Other values take the default size and no
        // transform, so the result is a plain re-encoded copy.
        if (!File.Exists(filePath)) {
            throw new FileNotFoundException("File not found", filePath);
        }

        var directory = Path.GetExtension(filePath);
        var newFilePath = filePath.Replace(directory, "_rotated" + directory);

        using (var input = File.OpenRead(filePath)) {
            using (var inputStream = input)
            using (var original = SKBitmap.Decode(inputStream)) {
                // Values 5 to 8 include a quarter turn, so width and height swap. A 4000x3000
                // source gives a 3000x4000 target.
                var rotatedBitmap = orientation switch {
                    5 or 6 or 7 or 8 => new SKBitmap(original.Height, original.Width),
                    _ => new SKBitmap(original.Width, original.Height),
                };

                using (var surface = new SKCanvas(rotatedBitmap)) {
                    switch (orientation) {
                        case 1:
                            // No transformation needed
                            break;
                        case 2:
                            // Flip horizontally
                            surface.Scale(-1, 1);
                            // Mirroring with Scale(-1, 1) moves the image to negative X.
                            // Translating by -width brings it back into the bitmap.
                            surface.Translate(-original.Width, 0);
                            break;
                        case 3:
                            // Rotate 180 degrees
                            surface.Translate(rotatedBitmap.Width / 2, rotatedBitmap.Height / 2);
                            surface.RotateDegrees(180);
                            surface.Translate(-original.Width / 2, -original.Height / 2);
                            break;
                        case 4:
                            // Flip vertically
                            surface.Scale(1, -1);
                            surface.Translate(0, -original.Height);
                            break;
                        case 5:
                            // Flip horizontally and rotate 90 degrees
                            surface.Translate(rotatedBitmap.Width / 2, rotatedBitmap.Height / 2);
                            surface.RotateDegrees(90);
                            surface.Scale(-1, 1);
                            surface.Translate(-original.Width / 2, -original.Height / 2);
                            break;
                        case 6:
                            // Rotate 90 degrees
                            surface.Translate(rotatedBitmap.Width / 2, rotatedBitmap.Height / 2);
                            surface.RotateDegrees(90);
                            surface.Translate(-original.Width / 2, -original.Height / 2);
                            break;
                        case 7:
                            // Flip horizontally and rotate 270 degrees
                            surface.Translate(rotatedBitmap.Width / 2, rotatedBitmap.Height / 2);
                            surface.RotateDegrees(270);
                            surface.Scale(-1, 1);
                            surface.Translate(-original.Width / 2, -original.Height / 2);
                            break;
                        case 8:
                            // Rotate 270 degrees
                            surface.Translate(rotatedBitmap.Width / 2, rotatedBitmap.Height / 2);
                            surface.RotateDegrees(270);
                            surface.Translate(-original.Width / 2, -original.Height / 2);
                            break;
                    }

                    // The image is drawn at the origin through whatever transform the switch left
                    // on the canvas.
                    surface.DrawBitmap(original, 0, 0);
                }

                using (var outputStream = File.Create(newFilePath)) {
                    // Output is always JPEG at quality 100, whatever the source extension.
                    rotatedBitmap.Encode(outputStream, SKEncodedImageFormat.Jpeg, 100);
                }

                return newFilePath;
            }
        }
    }


    /// <summary>
    /// These wrappers dereference AudioRecorder without a null check, so it must be assigned first.
    /// </summary>
    public void StartRecording() {
        AudioRecorder.StartRecord();
    }


    public void PauseRecording() {
        AudioRecorder.PauseRecord();
    }

    /// <summary>
    /// Resume calls the same StartRecord used to start.
    /// </summary>
    public void ResumeRecording() {
        AudioRecorder.StartRecord();
    }
    public void ResetRecording() {
        AudioRecorder.ResetRecord();
    }


    public string StopRecording() {
        return AudioRecorder.StopRecord();
    }

    /// <summary>
    /// AudioPlayer has no null check here. It must be assigned before any playback call.
    /// </summary>
    public void StartPlayingAudio(string audioFilePath) {
        AudioPlayer.PlayAudio(audioFilePath);
    }
    public void StopAudio() {
        AudioPlayer.Stop();
    }
    public void PauseAudio() {
        AudioPlayer.Pause();
    }

    /// <summary>
    /// Returns null on cancellation and on timeout. Any other exception from the launch propagates.
    /// </summary>
    public virtual async Task<WebAuthenticatorResult> AuthenticateViaThirdParty(string scheme) {
        try {
            return await StartExternalAuthenticationOnWindowsAsync(scheme);
        } catch (TaskCanceledException e) {
            return null;
        }
    }

    /// <summary>
    /// Opens the sign-in URL in the default browser through shell execute. It then polls the server
    /// with the same session id until a result arrives or two minutes pass.
    /// </summary>
    private async Task<WebAuthenticatorResult> StartExternalAuthenticationOnWindowsAsync(string scheme) {
        // A new GUID for each attempt ties the browser session to the poll requests.
        string sessionId = Guid.NewGuid().ToString();
        string authUrl = $"{Application.Current.Resources["ServerWebApiUri"]?.ToString()}mobileauth/APP_ID_PLACEHOLDER/manual/start/{scheme}/{sessionId}";

        // Open the external browser with the authentication URL
        Process.Start(new ProcessStartInfo { FileName = authUrl.ToString(), UseShellExecute = true });

        // Polling for authentication result from the server
        TimeSpan timeout = TimeSpan.FromMinutes(2);
        TimeSpan pollInterval = TimeSpan.FromSeconds(2);
        DateTime startTime = DateTime.UtcNow;

        // The delay comes before each request, so the first poll happens 2 seconds after launch.
        // That allows about 60 polls in 2 minutes, and the last request may finish after the
        // timeout.
        while (DateTime.UtcNow - startTime < timeout) {
            await Task.Delay(pollInterval);

            using (var httpClient = new System.Net.Http.HttpClient()) {
                try {
                    var resultUri = $"{Application.Current.Resources["ServerWebApiUri"]?.ToString()}" + $"mobileauth/APP_ID_PLACEHOLDER/RetrieveWindowsAuthResult/{sessionId}";

                    var emailAndPassword= await StaticReferences.HttpCommsObject.GetEntity<Tuple<string, string>>($"mobileauth/APP_ID_PLACEHOLDER/RetrieveWindowsAuthResult/{sessionId}", StaticReferences.DataBase.VirtualUserInfoAccount.JWTToken);

                    // A null Object means no result yet, so polling continues.
                    if (emailAndPassword.Object != null) {
                        string email = emailAndPassword.Object.Item1;
                        string password = emailAndPassword.Object.Item2;

                        // Callers read the result under the keys "email", "password" and "scheme".
                        var results = new WebAuthenticatorResult {
                            Properties = new Dictionary<string, string> {
                                            { "email", email },
                                            { "password", password },
                                            { "scheme", scheme }
                                        }
                        };

                        return results;
                    }
                } catch(Exception e) {
                    // Every request error is ignored and polling continues until the timeout.
                    continue;
                }
            }
        }

        return null; // Timeout or no authentication received
    }


}
