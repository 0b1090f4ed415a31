/*
 * Holds one selectable audience entry: a display title, a role string and whether the user has
 * selected it.
 */
using ModelsSharedProject.DataModels.Custom.Helpers;

namespace TalvoTec.Custom.ViewModels.Notifications
{
    public class AudienceSelectionViewModel
    {
        public string Title { get; set; }
        public string Role { get; set; }
        public bool IsSelected { get; set; }
    }
}
