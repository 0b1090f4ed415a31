/*
 * Contract for a helper that pops a given navigation stack back to its root page.
 */
using System.Threading.Tasks;

namespace TalvoTec.Custom.Interfaces;

public interface IPopToRootAsyncHelper
{
    Task PopToRootAsync(Microsoft.Maui.Controls.INavigation NavigationStack);
}
