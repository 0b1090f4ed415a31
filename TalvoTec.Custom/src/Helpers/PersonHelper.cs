/*
 * A public static palette of five colours that any caller can index.
 */
using MauiColor = Microsoft.Maui.Graphics.Color;

namespace TalvoTec.Custom.Helpers
{
    public static class PersonHelper
    {
        public static MauiColor[] ColorsArray = { Colors.Red, Colors.Blue, Colors.Green, Colors.Black, Colors.Purple };
    }
}
