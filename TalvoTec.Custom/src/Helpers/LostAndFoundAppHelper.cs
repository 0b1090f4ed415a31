/*
 * Maps a lost-and-found status to the colour used to display it.
 */
using MauiColor = Microsoft.Maui.Graphics.Color;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Helpers
{
    public static class LostAndFoundAppHelper
    {
        /// <summary>
        /// EnRoute is blue, Arrived purple, Resolved red, and any other status falls through to
        /// green.
        /// </summary>
        public static MauiColor GetStatusColor(LostAndFoundStatus status)
        {
            if (status == LostAndFoundStatus.EnRoute)
                return Colors.Blue;
            else if (status == LostAndFoundStatus.Arrived)
                return Colors.Purple;
            else if(status == LostAndFoundStatus.Resolved)
                return Colors.Red;
            else
            return Colors.Green;
        }
    }
}
