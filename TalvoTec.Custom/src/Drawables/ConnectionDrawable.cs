/*
 * Draws each pair in Lines as a gray straight segment 2 units wide, casting the double coordinates
 * to float; an empty list draws nothing.
 */
using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.Drawables;

public class ConnectionDrawable : IDrawable {
    public List<(Point, Point)> Lines { get; set; } = new();

    public void Draw(ICanvas canvas, RectF dirtyRect) {
        canvas.StrokeColor = Microsoft.Maui.Graphics.Colors.Gray;
        canvas.StrokeSize = 2;

        foreach (var line in Lines) {
            var start = line.Item1;
            var end = line.Item2;
            canvas.DrawLine((float)start.X, (float)start.Y, (float)end.X, (float)end.Y);
        }
    }
}
