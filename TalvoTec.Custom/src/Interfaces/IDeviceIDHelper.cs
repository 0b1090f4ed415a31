/*
 * Contract for a platform service that returns a device identifier string.
 */
namespace TalvoTec.Custom.Interfaces
{
    public interface IDeviceIDHelper
    {
        string GetDeviceID();
    }
}
