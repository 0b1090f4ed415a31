/*
 * Windows helper that sets a Windows audio recorder at construction, keeps the base device ID,
 * gives no audio player and stores files in a per-user application data folder.
 */
using System.Net.NetworkInformation;
using TalvoTec.Platforms.Windows.Helpers.Audio;
using TalvoTec.Custom.Interfaces;
using Microsoft.Maui.Storage;
using System.IO.Pipelines;

namespace TalvoTec.Custom.Helpers.PlatformSpecific.Windows;

public class WindowsPlatformHelper : PlatformHelper {
    public WindowsPlatformHelper() {
        AudioRecorder = new WindowsAudioHelper();
    }

    /// <summary>
    /// Returns the physical address of the first interface of the given type that is up, or null
    /// when none matches.
    /// </summary>
    private static PhysicalAddress GetMacAddress(NetworkInterfaceType deviceType) {
        foreach (var nic in NetworkInterface.GetAllNetworkInterfaces()) {
            if (nic.NetworkInterfaceType == deviceType && nic.OperationalStatus == OperationalStatus.Up)
                return nic.GetPhysicalAddress();
        }
        return null;
    }

    public override string GetDeviceID() {
        return base.GetDeviceID();
    }

    public override IAudioPlayer GetNewAudioPlayer() {
        return null;
    }

    /// <summary>
    /// The app's own folder under the user's local application data, made when missing.
    /// </summary>
    public override string GetLocalFolder() {
        // SpecialFolderOption.Create makes the base folder, and CreateDirectory adds the app
        // subfolder, doing nothing if it already exists.
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TalvoTec");
        System.IO.Directory.CreateDirectory(folder);
        return folder;
    }
}
