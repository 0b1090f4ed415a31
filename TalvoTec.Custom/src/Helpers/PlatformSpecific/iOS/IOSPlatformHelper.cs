/*
 * iOS helper whose GetNewAudioPlayer returns null; no recorder is assigned.
 */
namespace TalvoTec.Custom.Helpers.PlatformSpecific.iOS;

public class IOSPlatformHelper : PlatformHelper {
    public IOSPlatformHelper() {
    }

    public override Interfaces.IAudioPlayer GetNewAudioPlayer() {
        return null;
    }
}
