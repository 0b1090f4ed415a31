using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.Drawables;

/// <summary>
/// Draws a progress ring: a faint full circle with a coloured arc on top whose colour follows
/// ProgressPercent.
/// </summary>
public class DiscDrawable : BaseDrawable {

    public double StrokeThickness { get; set; } = 10;
    public Color StrokeColor { get; set; } = Microsoft.Maui.Graphics.Colors.LimeGreen;
    public double ProgressPercent { get; set; }
    public double? Radius { get; set; }
    public double? CenterX { get; set; }
    public double? CenterY { get; set; }

    public override void Draw(ICanvas canvas, RectF dirtyRect) {
        var canvasWidth = dirtyRect.Width;
        var canvasHeight = dirtyRect.Height;

        // Set default values for centerX and centerY
        var centerX = dirtyRect.X + canvasWidth / 2;
        var centerY = dirtyRect.Y + canvasHeight / 2;

        // Calculate the radius based on the smaller dimension
        var radius = Math.Min(canvasWidth, canvasHeight) / 2f - (float)(StrokeThickness / 2 + 2);

        // Each override replaces its computed default independently.
        if (Radius.HasValue) {
            radius = (float)Radius.Value;
        }

        if (CenterX.HasValue) {
            centerX = (float)CenterX.Value;
        }

        if (CenterY.HasValue) {
            centerY = (float)CenterY.Value;
        }

        // Draw the complete circle as the background
        canvas.StrokeColor = Colors.LightGray.WithAlpha(0.4f);
        canvas.StrokeSize = (float)StrokeThickness;
        canvas.DrawCircle(centerX, centerY, radius);

        // Draw the gradient foreground arc
        canvas.StrokeColor = GetGradientColor((float)ProgressPercent, Thresholds);
        canvas.StrokeSize = (float)StrokeThickness;
        canvas.StrokeLineCap = LineCap.Round;

        // 50% sweeps 180 degrees. The sweep is not clamped here, although the colour clamps the
        // percentage to 0–100.
        var sweepAngle = (float)(360 * (ProgressPercent / 100));

        // Set start angle to 0
        var startAngle = 0;

        var arcRect = new RectF(centerX - radius, centerY - radius, radius * 2, radius * 2);

        // Draw the arc with gradient color
        canvas.DrawArc(arcRect, startAngle, sweepAngle, false, false);
    }
}
