/*
 * Audio recording contract: start, pause, reset, stop with a string result, and clean up temporary
 * recordings.
 */
namespace TalvoTec.Custom.Interfaces;
public interface IRecordAudio
{
    void StartRecord();

    string StopRecord();

    void PauseRecord();

    void ResetRecord();

    void CleanupTempRecordings();
}
