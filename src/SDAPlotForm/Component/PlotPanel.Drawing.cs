/*
 * Draws a figure by splitting the panel's height into equal horizontal bands, one per chart, above
 * a caption strip. OnPaint measures the caption strip with the last chart's X-axis font, gives
 * each band to drawChart and writes the figure's X caption under the bands. drawChart finds the
 * data range and rounds it through niceScale. It then draws the grid, ticks (labelled by
 * tickLabel), the series lines, the rotated Y caption and, via drawLegend, the legend. All methods
 * share only the Graphics passed down from OnPaint and the read-only figure.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SDAPlotForm.Component
{
    /// <summary>
    /// The drawing of the panel: each chart of the figure is a band of its own, one below the
    /// other, with auto-scaled axes, ticks and grid, the chart's Y caption, one line per series
    /// in its colour and a legend; the figure's X caption is under the last band.
    /// </summary>
    public partial class PlotPanel
    {
        public static string strMessageTitle = string.Empty;

        /// <summary>
        /// Pixels kept around each band's plot area: the left margin holds the Y tick labels and
        /// the rotated Y caption, the bottom one the X tick labels drawn from plot.Bottom + 4.
        /// </summary>
        private const int MarginLeft = 78;
        private const int MarginRight = 14;
        private const int MarginTop = 10;
        private const int MarginBottom = 20;

        private readonly Figure figure;

        public PlotPanel(Figure figure)
        {
            this.figure = figure;

            BackColor = Color.White;
            DoubleBuffered = true;
            // Band heights, tick positions and scales all derive from ClientSize, so a resize must
            // repaint the whole panel rather than only the newly exposed strip.
            ResizeRedraw = true;
        }

        public Figure Figure
        {
            get { return figure; }
        }

        /// <summary>
        /// The panel shows only the figure's own texts, so a redraw is all it needs.
        /// </summary>
        public void LanguageChanged(string file, string section)
        {
            Invalidate();
        }

        public partial class UndoRedoManager
        {
            /// <summary>
            /// The manager keeps no view states that hold resources, so nothing is released.
            /// </summary>
            public void Dispose()
            {
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            int count = figure.Charts.Count;

            // Returning here also avoids dividing the height by a chart count of zero.
            if (count == 0)
                return;

            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            using (Font font = figure.Charts[count - 1].XAxisFontProperty.Font)
            {
                // Measuring "Xy" covers both ascender and descender height; the extra 6 px pads
                // the caption strip.
                int captionHeight = (int)g.MeasureString("Xy", font).Height + 6;
                // Integer division leaves the remainder unused at the bottom: height 400, caption
                // 20 and three charts give bands of 126 at 0, 126 and 252, and a caption strip at
                // 378.
                int bandHeight = (ClientSize.Height - captionHeight) / count;

                for (int i = 0; i < count; i++)
                {
                    drawChart(g, figure.Charts[i], new Rectangle(0, i * bandHeight, ClientSize.Width, bandHeight));
                }

                // The caption uses the same left and right margins as the plot areas, so it
                // centres under the plots rather than the whole panel.
                Rectangle captionArea = new Rectangle(MarginLeft, count * bandHeight, ClientSize.Width - MarginLeft - MarginRight, captionHeight);

                using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    g.DrawString(figure.Text, font, Brushes.Black, captionArea, format);
                }
            }
        }

        private static void drawChart(Graphics g, Chart chart, Rectangle band)
        {
            Rectangle plot = new Rectangle(band.Left + MarginLeft, band.Top + MarginTop, band.Width - MarginLeft - MarginRight, band.Height - MarginTop - MarginBottom);

            // A band this small draws nothing at all, not even its caption or legend.
            if (plot.Width < 20 || plot.Height < 20)
                return;

            double xMin = double.MaxValue, xMax = double.MinValue, yMin = double.MaxValue, yMax = double.MinValue;

            foreach (Series series in chart.SeriesList)
            {
                foreach (SDAClass.PointD point in series.Points)
                {
                    xMin = Math.Min(xMin, point.X);
                    xMax = Math.Max(xMax, point.X);
                    yMin = Math.Min(yMin, point.Y);
                    yMax = Math.Max(yMax, point.Y);
                }
            }

            // No points in any series leaves the minima above the maxima, so both axes fall back
            // to 0..1.
            if (xMin > xMax)
            {
                xMin = yMin = 0;
                xMax = yMax = 1;
            }

            // The X axis spans the data exactly (the ticks fall inside it); the Y axis widens to
            // whole ticks.
            double xFirst = xMin, xLast = xMax, xStep, yStep;

            niceScale(ref xFirst, ref xLast, out xStep);
            niceScale(ref yMin, ref yMax, out yStep);

            // When all X values are equal the exact span would be zero and the mapping below would
            // divide by it, so the widened range is used instead.
            if (xMax - xMin < 1e-12)
            {
                xMin = xFirst;
                xMax = xLast;
            }

            // First tick is the smallest step multiple not below xMin: data 0.3..9.7 gives step 2,
            // so ticks fall at 2, 4, 6 and 8 while the axis stays 0.3..9.7.
            xFirst = Math.Ceiling(xMin / xStep - 1e-9) * xStep;

            g.FillRectangle(Brushes.White, plot);

            using (Font scaleFont = chart.ScaleFontProperty.Font)
            using (Pen gridPen = new Pen(Color.LightGray) { DashStyle = DashStyle.Dot })
            using (StringFormat format = new StringFormat())
            {
                // X ticks: grid line, tick mark and label under the band.
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Near;

                // The tolerance keeps a tick that should land exactly on xMax from being dropped
                // by accumulated rounding.
                for (int i = 0; xFirst + i * xStep <= xMax + xStep * 1e-6; i++)
                {
                    double value = xFirst + i * xStep;
                    float x = plot.Left + (float)((value - xMin) / (xMax - xMin) * plot.Width);

                    g.DrawLine(gridPen, x, plot.Top, x, plot.Bottom);
                    g.DrawLine(Pens.Black, x, plot.Bottom, x, plot.Bottom + 4);
                    g.DrawString(tickLabel(value, xStep), scaleFont, Brushes.Black, x, plot.Bottom + 4, format);
                }

                // Y ticks: grid line, tick mark and label left of the band.
                format.Alignment = StringAlignment.Far;
                format.LineAlignment = StringAlignment.Center;

                for (int i = 0; yMin + i * yStep <= yMax + yStep * 1e-6; i++)
                {
                    double value = yMin + i * yStep;
                    // Screen Y grows downward, so the value is measured up from plot.Bottom.
                    float y = plot.Bottom - (float)((value - yMin) / (yMax - yMin) * plot.Height);

                    g.DrawLine(gridPen, plot.Left, y, plot.Right, y);
                    g.DrawLine(Pens.Black, plot.Left - 4, y, plot.Left, y);
                    g.DrawString(tickLabel(value, yStep), scaleFont, Brushes.Black, plot.Left - 5, y, format);
                }
            }

            g.DrawRectangle(Pens.Black, plot);

            // The lines, clipped to the plot area.
            g.SetClip(plot);

            foreach (Series series in chart.SeriesList)
            {
                // DrawLines needs at least two points; a shorter series still widens the axes and
                // appears in the legend.
                if (series.Points.Length < 2)
                    continue;

                PointF[] points = new PointF[series.Points.Length];

                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = new PointF(
                        plot.Left + (float)((series.Points[i].X - xMin) / (xMax - xMin) * plot.Width),
                        plot.Bottom - (float)((series.Points[i].Y - yMin) / (yMax - yMin) * plot.Height));
                }

                using (Pen pen = new Pen(series.LineColor, 1.5F))
                {
                    g.DrawLines(pen, points);
                }
            }

            // Without this the Y caption, which lies left of the plot, would be clipped away.
            g.ResetClip();

            // The Y caption, turned to read upwards, left of the tick labels.
            using (Font font = chart.YAxisFontProperty.Font)
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Near })
            {
                // After the -90 degree turn the text runs bottom to top, centred on the plot's
                // mid-height, and Near line alignment extends it rightward from band.Left + 2.
                g.TranslateTransform(band.Left + 2, plot.Top + plot.Height / 2F);
                g.RotateTransform(-90);
                g.DrawString(chart.DescriptionY, font, Brushes.Black, 0, 0, format);
                // The Graphics is shared by every band, so the transform must be undone before the
                // next chart is drawn.
                g.ResetTransform();
            }

            // The legend is drawn last so it sits above the lines.
            drawLegend(g, chart, plot);
        }

        /// <summary>
        /// One row per series (a short stroke in its colour and its name) in a framed box at the
        /// top right of the plot area.
        /// </summary>
        private static void drawLegend(Graphics g, Chart chart, Rectangle plot)
        {
            if (chart.SeriesList.Count == 0)
                return;

            using (Font font = chart.LegendFontProperty.Font)
            {
                float rowHeight = 0;
                float textWidth = 0;

                foreach (Series series in chart.SeriesList)
                {
                    SizeF size = g.MeasureString(series.LineName + "Xy", font);

                    rowHeight = Math.Max(rowHeight, size.Height);
                    textWidth = Math.Max(textWidth, size.Width);
                }

                // The box ends 6 px inside plot.Right, and its 32 px of extra width hold a 4 px
                // gap, the 18 px stroke and the gap before the text at Left + 26.
                RectangleF box = new RectangleF(plot.Right - textWidth - 38, plot.Top + 4, textWidth + 32, rowHeight * chart.SeriesList.Count + 6);

                // Alpha 230 lets lines beneath the legend still show faintly.
                using (Brush background = new SolidBrush(Color.FromArgb(230, Color.White)))
                {
                    g.FillRectangle(background, box);
                }

                g.DrawRectangle(Pens.Gray, box.X, box.Y, box.Width, box.Height);

                for (int i = 0; i < chart.SeriesList.Count; i++)
                {
                    Series series = chart.SeriesList[i];
                    float y = box.Top + 3 + i * rowHeight;

                    using (Pen pen = new Pen(series.LineColor, 2F))
                    {
                        g.DrawLine(pen, box.Left + 4, y + rowHeight / 2, box.Left + 22, y + rowHeight / 2);
                    }

                    g.DrawString(series.LineName, font, Brushes.Black, box.Left + 26, y);
                }
            }
        }

        /// <summary>
        /// Widens min..max to whole multiples of a 1, 2 or 5 step giving about five intervals.
        /// </summary>
        private static void niceScale(ref double min, ref double max, out double step)
        {
            if (max - min < 1e-12)
            {
                // Pads by 10 % of the value, or by 1 when it is zero: a constant 0 becomes -1..1,
                // giving step 0.5.
                double pad = Math.Abs(max) > 1e-12 ? Math.Abs(max) * 0.1 : 1;

                min -= pad;
                max += pad;
            }

            // Example: 0..37 gives rough 7.4, power 1 and fraction 7.4, so step 10 and range
            // 0..40.
            double rough = (max - min) / 5;
            double power = Math.Pow(10, Math.Floor(Math.Log10(rough)));
            double fraction = rough / power;

            step = (fraction <= 1 ? 1 : fraction <= 2 ? 2 : fraction <= 5 ? 5 : 10) * power;
            // The 1e-9 nudges absorb rounding: 0.6 / 0.2 evaluates to 2.9999999999999996, and
            // without the nudge the floor would push 0.6 out to 0.4.
            min = Math.Floor(min / step + 1e-9) * step;
            max = Math.Ceiling(max / step - 1e-9) * step;
        }

        private static string tickLabel(double value, double step)
        {
            // Values left near zero by rounding, such as 0.1 * 3 - 0.3, print as 0.
            if (Math.Abs(value) < step * 1e-6)
                value = 0;

            // Decimals follow the step: 5 gives 0, 0.2 gives 1 (floor of -0.699 is -1) and 0.05
            // gives 2; the 1e-9 keeps a log10 of 0.01 that lands slightly below -2 from adding a
            // third digit.
            int decimals = Math.Max(0, -(int)Math.Floor(Math.Log10(step) + 1e-9));

            return value.ToString("F" + decimals);
        }
    }
}
