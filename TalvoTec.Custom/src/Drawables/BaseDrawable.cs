using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.Drawables;

/// <summary>
/// Base for the progress drawables. Thresholds is passed to GetGradientColor by subclasses.
/// </summary>
public abstract class BaseDrawable : IDrawable {
    public float[] Thresholds { get; set; }

    public virtual void Draw(ICanvas canvas, RectF dirtyRect) { }

    protected void DrawLineAtAnAngle(ICanvas canvas, PointF startingPoint, float angle, float length) {
        PointF unitVec = GetUnitVectorFromAngle(angle);
        PointF vector = new PointF(unitVec.X * length, unitVec.Y * length);
        // The float end point is converted to Point before DrawLine.
        Point endPoint = new PointF(startingPoint.X + vector.X, startingPoint.Y + vector.Y);
        canvas.DrawLine(startingPoint, endPoint);
    }

    /// <summary>
    /// The angle is in degrees, measured from +X. Y is negated because screen Y grows downward, so
    /// 90 gives (0, -1), which points up.
    /// </summary>
    protected PointF GetUnitVectorFromAngle(double angle) {
        var angleRadians = Math.PI * angle / 180.0;
        var x = (float)(Math.Cos(angleRadians));
        var y = (float)(Math.Sin(angleRadians));

        var lengthUnitVector = (float)Math.Sqrt(x * x + y * y);

        return new PointF(x / lengthUnitVector, -y / lengthUnitVector);
    }

    /// <summary>
    /// Strokes the arc only. x and y are the top-left corner of the arc's bounding square, not its
    /// centre.
    /// </summary>
    protected void DrawFilledArc(ICanvas canvas, float x, float y, float radius, Color color, float startAngle, float endAngle) {
        // Draw the arc stroke
        canvas.StrokeColor = color;
        canvas.DrawArc(x, y, radius * 2, radius * 2, startAngle, endAngle, false, false);
    }

    /// <summary>
    /// Thresholds need at least four strictly ascending values, or indexing or division fails. With
    /// the defaults, 60% gives t = 0.4 and hue 35 + 0.4 × 35 = 49.
    /// </summary>
    protected Color GetGradientColor(float percentage, float[] thresholds = null) {
        // Clamp the percentage to ensure it's between 0 and 100
        percentage = Math.Clamp(percentage, 0, 100);

        // If thresholds array is null or empty, set default thresholds
        if (thresholds == null || thresholds.Length == 0) {
            thresholds = new float[] { 25, 50, 75, 100 };
        }

        // Define key hues for thresholds
        float hue;
        float saturation;
        float lightness;

        if (percentage < thresholds[0]) {
            // Below first threshold - Red
            hue = 0; // Red
            saturation = 1.0f;
            lightness = 0.45f;
        } else if (percentage < thresholds[1]) {
            // Between first and second thresholds - Red to Orange
            float t = (percentage - thresholds[0]) / (thresholds[1] - thresholds[0]);
            hue = Lerp(0, 35, t); // Red to Orange
            saturation = 1.0f;
            lightness = 0.5f;
        } else if (percentage < thresholds[2]) {
            // Between second and third thresholds - Orange to Yellow
            float t = (percentage - thresholds[1]) / (thresholds[2] - thresholds[1]);
            hue = Lerp(35, 70, t); // Orange to Yellow
            saturation = 0.95f;
            lightness = 0.52f;
        } else {
            // Above third threshold - Yellow to Green
            float t = (percentage - thresholds[2]) / (thresholds[3] - thresholds[2]);
            hue = Lerp(70, 130, t); // Yellow to Green
            saturation = 0.9f;
            lightness = 0.4f - (t * 0.05f); // Slightly darken as we approach 100%
        }

        // Convert HSL to RGB
        return FromHsl(hue, saturation, lightness);
    }

    private static float Lerp(float a, float b, float t) {
        return a + (b - a) * t;
    }

    /// <summary>
    /// Standard HSL to RGB conversion. Hue is in degrees and is scaled to 0–1 first. Zero
    /// saturation gives grey.
    /// </summary>
    private Color FromHsl(float hue, float saturation, float lightness) {
        hue /= 360f;
        float r = lightness, g = lightness, b = lightness;

        if (saturation != 0) {
            float q = lightness < 0.5f ? lightness * (1 + saturation) : lightness + saturation - lightness * saturation;
            float p = 2f * lightness - q;
            r = HueToRgb(p, q, hue + 1f / 3f);
            g = HueToRgb(p, q, hue);
            b = HueToRgb(p, q, hue - 1f / 3f);
        }

        return new Color(r, g, b);
    }

    private float HueToRgb(float p, float q, float t) {
        // Wraps t back into 0–1 after the ±1/3 hue offsets.
        if (t < 0) t += 1;
        if (t > 1) t -= 1;
        if (t < 1f / 6f) return p + (q - p) * 6 * t;
        if (t < 1f / 2f) return q;
        if (t < 2f / 3f) return p + (q - p) * (2f / 3f - t) * 6;
        return p;
    }
}
