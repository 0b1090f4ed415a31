/*
 * Platform audio playback contract: play a file path, pause, stop, and report times as strings.
 */
namespace TalvoTec.Custom.Interfaces;

public interface IAudioPlayer
{
    void PlayAudio(string filePath);
    void Pause();
    void Stop();
    string GetCurrentPlayTime();
    string GetAudioFileDuration(string filePath);
    bool CheckFinishedPlayingAudio();
}
