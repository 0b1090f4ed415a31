
/*
 * Asks for storage-write and microphone permissions, then reports whether recording may go ahead.
 * When it may not, it shows an alert through the current Shell. GetRecordingPermission is the only
 * public entry, and its denial path needs Shell.Current to exist.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

using System;
using System.Threading.Tasks;

namespace TalvoTec.Custom.Helpers.PlatformSpecific;
public abstract class PermissionsHelper {
    public static async Task<bool> GetRecordingPermission() {
        if (await RequestAndCheckRecordingPermission() != PermissionStatus.Granted) {
            await Shell.Current.DisplayAlert("Alert", "Audio permissions have been denied", "Ok");
            return false;
        }
        return true;
    }


    private static async Task<PermissionStatus> RequestAndCheckRecordingPermission() {
        if (await Permissions.CheckStatusAsync<Permissions.StorageWrite>() != PermissionStatus.Granted) {
            await Permissions.RequestAsync<Permissions.StorageWrite>();
        }

        if (await Permissions.CheckStatusAsync<Permissions.Microphone>() != PermissionStatus.Granted) {
            await Permissions.RequestAsync<Permissions.Microphone>();
        }

        PermissionStatus storagePermission = PermissionStatus.Granted;

        // Storage status counts only on Android API 31 and 32; elsewhere it stays Granted, so only
        // the microphone decides.
        if(OperatingSystem.IsAndroidVersionAtLeast(31) && !OperatingSystem.IsAndroidVersionAtLeast(33)) {
            storagePermission = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
        }
        

        PermissionStatus microphonePermission = await Permissions.CheckStatusAsync<Permissions.Microphone>();

        // Starts as Denied, so any status other than Granted, such as Restricted or Unknown,
        // yields Denied.
        PermissionStatus result = PermissionStatus.Denied;
        
        if (storagePermission == PermissionStatus.Granted && microphonePermission == PermissionStatus.Granted) {
            result = PermissionStatus.Granted;
        }

        return result;
    }

   
}
