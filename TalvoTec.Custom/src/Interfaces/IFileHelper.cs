/*
 * Contract that maps a file name to a platform-specific local file path.
 */
namespace TalvoTec.Custom.Interfaces;

public interface IFileHelper
{
    public string GetLocalFilePath(string filename);
}
