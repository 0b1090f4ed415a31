/*
 * Holds one picked file in an upload list: where it came from, its raw bytes, its DTO, and its
 * edit and selection flags. The display name and audio detection are derived from SourceUrl. For
 * audio, PrepareRecordingModel switches from the default layout to the audio layout and builds a
 * RecordingViewModel for playback. That model's remove tap is raised onward as this item's
 * UploadItemRemoved event.
 */
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.ViewModels.Attachments;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.ViewModels
{
  public class UploadItemViewModel : BaseInfoViewModel
  {
    public event EventHandler UploadItemRemoved;

    /// <summary>
    /// Starts true so the default layout shows until PrepareRecordingModel switches to audio.
    /// </summary>
    private bool _DefaultView = true;
    private bool _AudioView;
    private RecordingViewModel _RecordingViewModel;

    public PickedFileLocation FileLocation { get; set; }

    public PickedFileStatus FileStatus { get; set; }

    public string ImageSourceIcon { get; set; }

    public string DisplayName
    {
      get
      {
        // For "/files/clip.mp3" this is "clip.mp3"; a null SourceUrl gives null.
        return Path.GetFileName(SourceUrl);
      }
    }

    public string SourceUrl { get; set; }

    public byte[] UploadData { get; set; }

    public UploadDTO UploadDTO { get; set; }

    public bool IsEditable { get; set; }

    public bool IsSelectable { get; set; }

    public bool IsSelected { get; set; }

    public bool IsAudioFile
    {
      get
      {
        if (string.IsNullOrEmpty(SourceUrl))
          return false;

        // Lowercased so ".MP3" or ".Wav" still match; only mp3 and wav count as audio.
        var lower = SourceUrl.ToLower();

        return lower.EndsWith(".mp3") || lower.EndsWith(".wav");
      }
    }

    #region Visibility

    public bool DefaultView
    {
      get
      {
        return _DefaultView;
      }
      set
      {
        _DefaultView = value;
        OnPropertyChanged(nameof(DefaultView));
      }
    }

    public bool AudioView
    {
      get
      {
        return _AudioView;
      }
      set
      {
        _AudioView = value;
        OnPropertyChanged(nameof(AudioView));
      }
    }

    #endregion

    public RecordingViewModel RecordingViewModel
    {
      get
      {
        return _RecordingViewModel;
      }
      set
      {
        _RecordingViewModel = value;
        OnPropertyChanged(nameof(RecordingViewModel));
      }
    }


    // Setup our recording model
    public void PrepareRecordingModel(string filePath)
    {
      // The two flags are independent, so both are set to swap layouts.
      DefaultView = false;
      AudioView = true;

      // Detaches from the previous recording model before replacing it, so repeated calls do not
      // leave old handlers able to remove this item.
      if (RecordingViewModel != null)
      {
        RecordingViewModel.RemoveItemTapped -= RecordingViewModel_RemoveItemTapped;
      }

      RecordingViewModel = new RecordingViewModel
      {
        FullFilename = filePath,
        Filename = Path.GetFileName(filePath),
        IsPlayVisible = true,
        IsEditable = IsEditable
      };

      // The player is initialised only after the file path and flags are set, and the handler is
      // attached afterwards.
      RecordingViewModel.InitPlayer();
      RecordingViewModel.RemoveItemTapped += RecordingViewModel_RemoveItemTapped;
    }

    private void RecordingViewModel_RemoveItemTapped(object sender, EventArgs e)
    {
      // The sender is this upload item, not the recording model, and the event args are passed as
      // null.
      UploadItemRemoved?.Invoke(this, null);
    }
  }
}
