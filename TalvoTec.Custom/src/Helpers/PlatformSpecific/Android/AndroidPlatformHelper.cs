/*
 * Android helper whose GetNewAudioPlayer returns null; its constructor assigns no recorder.
 */
using TalvoTec.Custom.Interfaces;


namespace TalvoTec.Custom.Helpers.PlatformSpecific.Android;

public class AndroidPlatformHelper : PlatformHelper {
    public AndroidPlatformHelper() {
    }

    public override IAudioPlayer GetNewAudioPlayer() {
       return null;
    }
}
