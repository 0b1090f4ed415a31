using System;
using System.IO;
using System.Threading.Tasks;

namespace ModelsSharedProject.Utilities.Parsers;

/// <summary>
/// Files are handled before subfolders, one awaited action at a time. Relative paths just drop
/// rootDir's length, so every path must begin with rootDir exactly as passed.
/// </summary>
public static class DirectoryWalker
{
    /// <summary>
    /// SCAN RECURSIVELY
    /// </summary>
    public static async Task ScanRecursively(string currentDir, Func<string, string, Task> fileAction, string rootDir = null, bool scanDirsOnly = false)
    {
        // Set the root directory on the first call
        rootDir ??= currentDir;

        // Get all files and iterate over them
        foreach (var file in Directory.GetFiles(currentDir))
        {
            // Trim the root path and any leading slashes
            string relativePath = file.Substring(rootDir.Length).TrimStart(Path.DirectorySeparatorChar);

            // Call the file action delegate
            await fileAction(file, relativePath);

            // With scanDirsOnly, only the first file GetFiles returns is handled, but subfolders
            // are still walked.
            if (scanDirsOnly)
                break;
        }

        // Get all subdirectories and iterate over them
        foreach (var subDir in Directory.GetDirectories(currentDir))
        {
            // Recursively process each subdirectory
            await ScanRecursively(subDir, fileAction, rootDir, scanDirsOnly);
        }
    }
}
