/*
 * Draws a semicircular gauge. It draws a background arc, eleven labelled ticks running from
 * MinValue at 180 degrees to MaxValue at 0 degrees, and the Value text with the MetricName words
 * at the center. It then draws a filled arc whose sweep follows the numeric part of Value. The
 * fill color comes from GetGradientColor with Thresholds, given the value as a percentage of
 * MaxValue and reversed first when IsInvertedMetric is true.
 */
using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.Drawables
{
    public class SemiCircularGaugeDrawable : BaseDrawable
    {
        public float MinValue { get; set; } = 0;
        public float MaxValue { get; set; } = 100;
        public string MetricName { get; set; } = "Metric";
        public string Value { get; set; } = "24";

        public float StrokeSize { get; set; } = 20;

        public Color BackgroundColor { get; set; } = Colors.LightGray;
        public Color ForegroundColor { get; set; } = Colors.Green;
        public Color StrokeColor { get; set; } = Colors.Green;

        public (float start, float end, Color fillColor)[] Sections { get; set; } =
        {
            (0, 30, Colors.Green),
        };

        public bool? IsInvertedMetric { get; set; }

        public override void Draw(ICanvas canvas, RectF dirtyRect)
        {
            var center = new PointF(dirtyRect.Center.X, dirtyRect.Center.Y);
            // The radius leaves room for the stroke and the tick labels. For example, a 300×200
            // rect gives 100 − 20 − 25 = 55.
            var radius = (Math.Min(dirtyRect.Width, dirtyRect.Height) / 2) - StrokeSize - 25;

            const float minRadiusOffset = 5F;
            const float ticksLengthFactor = 15;

            // Draw the outer arc (semi-circle)

            canvas.StrokeSize = StrokeSize;
            // Butt caps keep the arc ends flat, so the stroke does not run past its start and end
            // angles.
            canvas.StrokeLineCap = LineCap.Butt;

            // The background and the fill are drawn from the same origin and radius, both shifted
            // down by minRadiusOffset, so the fill lies exactly over the background track.
            DrawFilledArc(canvas, center.X - radius, center.Y - radius + minRadiusOffset, radius, BackgroundColor, 0, 180);

            float minValue = MinValue;
            // The range is split into ten equal steps between the eleven ticks; with the defaults
            // of 0 to 100, each label is 10 higher than the last.
            float sectionWeight = (MaxValue - MinValue) / 10;

            // Draw ticks inside the semi-circle
            for (float angle = 180; angle >= 0; angle -= 18)
            {
                // The tick stroke width reuses minRadiusOffset (5), so StrokeSize has to be set
                // again before the filled arc is drawn, which happens below.
                canvas.StrokeSize = minRadiusOffset;
                // Calculate tick start and end points
                double tickStartX = center.X + radius * Math.Cos(angle * Math.PI / 180);
                // Y is subtracted because canvas Y grows downward, so angles from 0 to 180 trace
                // the upper half of the circle.
                double tickStartY = center.Y - radius * Math.Sin(angle * Math.PI / 180);

                var unitVector = GetUnitVectorFromAngle(angle);

                // Each label sits 30 units from the arc point, along the unit vector for this
                // angle.
                double tickTextX = tickStartX + ((ticksLengthFactor + 15) * unitVector.X);
                double tickTextY = tickStartY + ((ticksLengthFactor + 15) * unitVector.Y);

                canvas.FontColor = BackgroundColor;
                canvas.FontSize = 15;
                canvas.DrawString($"{minValue:0}", (float)tickTextX, (float)tickTextY, HorizontalAlignment.Center);


                // Draw the tick
                DrawLineAtAnAngle(canvas, new PointF((float)tickStartX, (float)tickStartY), angle, ticksLengthFactor);

                // The label value builds up in floating point; the "0" format rounds it, so small
                // drift does not show.
                minValue = minValue + sectionWeight;
            }

            // Draw the value at the bottom

            canvas.FontColor = Colors.Black;
            canvas.Font = Microsoft.Maui.Graphics.Font.DefaultBold;
            canvas.FontSize = 24;

            // Value is drawn exactly as given, while only the part before any '%' controls the
            // fill.
            canvas.DrawString(Value, center.X, center.Y, HorizontalAlignment.Center);

            // Draw metric name below the value
            float lineY = center.Y + 30; // Position below the value
            // Each word of MetricName gets its own line; repeated spaces produce no empty lines.
            foreach (var line in MetricName.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                canvas.FontSize = 16;
                canvas.DrawString(line, center.X, lineY, HorizontalAlignment.Center);
                lineY += 20; // Adjust the Y position for the next line
            }

            // Draw filled part
            if (!float.TryParse(Value.Split('%')[0], out float result))
            {
                result = 0; // Provide a default value if parsing fails
            }
            // The parsed value is clamped to the range MinValue to MaxValue and then divided by
            // MaxValue. For example, "24%" with a range of 0 to 100 gives 180 × 0.24 = 43.2
            // degrees.
            float end = 180 * (Math.Min(MaxValue, Math.Max(MinValue, result)) / (float)MaxValue); // Start from 180 degrees

            canvas.StrokeSize = StrokeSize;
            canvas.StrokeLineCap = LineCap.Butt;

            // Inversion happens after the sweep is computed, so it changes only the fill color and
            // not the arc length.
            if (IsInvertedMetric == true)
            {
                result = MaxValue - result;
            }

            // The argument is a percentage of MaxValue: 24 out of 100 gives 24, or 76 when
            // inverted.
            var color = GetGradientColor(result * 100 / MaxValue, Thresholds);
            // The fill covers the last `end` degrees of the 0 to 180 track, ending at 180 where
            // the MinValue tick sits.
            DrawFilledArc(canvas, center.X - radius, center.Y - radius + minRadiusOffset, radius, color, 180 - end, 180);
        }
    }
}
