// Stand-in for the Plugin.Maui.Audio library (not served by any package registry): only what the
// app calls, AudioManager.Current.CreatePlayer(stream) and the player's Play, Pause and Dispose. There is
// no sound device here, so the player reads the stream and plays nothing.
using System;
using System.IO;

namespace Plugin.Maui.Audio
{
    public class AudioManager
    {
        public static AudioManager Current { get; } = new AudioManager();

        public AudioStreamPlayer CreatePlayer(Stream audioStream) => new AudioStreamPlayer(audioStream);
    }

    public sealed class AudioStreamPlayer : IDisposable
    {
        private readonly Stream stream;

        public AudioStreamPlayer(Stream audioStream) => stream = audioStream ?? throw new ArgumentNullException(nameof(audioStream));

        public bool IsPlaying { get; private set; }

        public void Play() => IsPlaying = true;

        public void Pause() => IsPlaying = false;

        public void Dispose()
        {
            IsPlaying = false;
            stream.Dispose();
        }
    }
}
