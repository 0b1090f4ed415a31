/*
 * Represents a recording row whose Play and Pause commands drive one audio player and swap two
 * visibility flags, so that only one of the two buttons is visible at a time. The player is built
 * from FullFilename on the first Play, or earlier by InitPlayer. DeleteRecording releases the
 * player and removes the file. Taking the row out of a list is left to whoever handles
 * RemoveItemTapped. Both flags start false until they are set.
 */
using System.Windows.Input;
using ModelsSharedProject.DataModels.ViewModels;
using Plugin.Maui.Audio;

namespace TalvoTec.Custom.ViewModels.Attachments
{
    /// <summary>
    /// One audio recording in a list: its file, its play and pause state, and a remove tap that is
    /// raised with this view model as the sender.
    /// </summary>
    public class RecordingViewModel : BaseInfoViewModel
    {
        private bool _IsPlayVisible;
        private bool _IsPauseVisible;
        private string _CurrentAudioPosition;
        /// <summary>
        /// Null until InitPlayer or the first Play runs, and null again after DeleteRecording, so
        /// the next Play opens the file anew.
        /// </summary>
        private AudioStreamPlayer player;

        public event EventHandler RemoveItemTapped;

        public string FullFilename { get; set; }
        public string Filename { get; set; }
        public string Duration { get; set; }
        public bool IsEditable { get; set; }

        public string CurrentAudioPosition
        {
            get => _CurrentAudioPosition;
            set
            {
                _CurrentAudioPosition = value;
                OnPropertyChanged(nameof(CurrentAudioPosition));
            }
        }

        public bool IsPlayVisible
        {
            get => _IsPlayVisible;
            set
            {
                _IsPlayVisible = value;
                OnPropertyChanged(nameof(IsPlayVisible));
            }
        }

        public bool IsPauseVisible
        {
            get => _IsPauseVisible;
            set
            {
                _IsPauseVisible = value;
                OnPropertyChanged(nameof(IsPauseVisible));
            }
        }

        public ICommand PlayCommand { get; }
        public ICommand PauseCommand { get; }
        public ICommand RemoveCommand { get; }

        public RecordingViewModel()
        {
            PlayCommand = new Command(Play);
            PauseCommand = new Command(Pause);
            // The row passes itself as the sender, so one handler shared by many rows can tell
            // which row to remove.
            RemoveCommand = new Command(() => RemoveItemTapped?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Builds the player from FullFilename, so it must be set first.
        /// </summary>
        public void InitPlayer()
        {
            // Disposing the old player also disposes its stream, so calling this again does not
            // leave the previous file open; a missing file makes File.OpenRead throw.
            player?.Dispose();
            player = AudioManager.Current.CreatePlayer(File.OpenRead(FullFilename));
        }

        private void Play()
        {
            if (player == null)
            {
                InitPlayer();
            }
            player.Play();
            IsPlayVisible = false;
            IsPauseVisible = true;
        }

        private void Pause()
        {
            // With no player yet, Pause only swaps the flags.
            player?.Pause();
            IsPauseVisible = false;
            IsPlayVisible = true;
        }

        /// <summary>
        /// Releases the player and deletes the recording's file.
        /// </summary>
        public void DeleteRecording()
        {
            player?.Dispose();
            // Cleared so that a later Play builds a new player instead of using the disposed one.
            player = null;
            if (File.Exists(FullFilename))
            {
                File.Delete(FullFilename);
            }
        }
    }
}
