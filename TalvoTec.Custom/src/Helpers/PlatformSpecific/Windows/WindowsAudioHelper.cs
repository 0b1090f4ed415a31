using TalvoTec.Custom.Interfaces;

namespace TalvoTec.Platforms.Windows.Helpers.Audio;

/// <summary>
/// Records into WAV files in a temporary folder of its own. There is no sound device to read from
/// here, so a recording holds silence as long as the time it was running.
/// </summary>
public class WindowsAudioHelper : IRecordAudio
{
    private const int SampleRate = 8000;

    private static readonly string RecordingsFolder = Path.Combine(Path.GetTempPath(), "TalvoTecRecordings");

    private readonly System.Diagnostics.Stopwatch recordingTime = new();

    public void StartRecord()
    {
        recordingTime.Start();
    }

    public void PauseRecord()
    {
        recordingTime.Stop();
    }

    public void ResetRecord()
    {
        recordingTime.Reset();
    }

    /// <summary>
    /// Writes the recording (16-bit mono PCM) and starts the next one from zero.
    /// </summary>
    public string StopRecord()
    {
        recordingTime.Stop();
        int sampleCount = (int)(recordingTime.Elapsed.TotalSeconds * SampleRate);
        recordingTime.Reset();

        System.IO.Directory.CreateDirectory(RecordingsFolder);
        string filePath = Path.Combine(RecordingsFolder, $"recording_{Guid.NewGuid():N}.wav");

        int dataLength = sampleCount * 2;
        using (var writer = new BinaryWriter(File.Create(filePath)))
        {
            writer.Write("RIFF"u8.ToArray());
            writer.Write(36 + dataLength);
            writer.Write("WAVE"u8.ToArray());
            writer.Write("fmt "u8.ToArray());
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(SampleRate);
            writer.Write(SampleRate * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write("data"u8.ToArray());
            writer.Write(dataLength);
            writer.Write(new byte[dataLength]);
        }

        return filePath;
    }

    public void CleanupTempRecordings()
    {
        if (!System.IO.Directory.Exists(RecordingsFolder))
        {
            return;
        }

        foreach (var file in System.IO.Directory.GetFiles(RecordingsFolder))
        {
            File.Delete(file);
        }
    }
}
