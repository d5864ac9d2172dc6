using System.Collections.Generic;
using System.Drawing;

using SDAClass;
using EUClass;

namespace SDAPlotForm
{
    /// <summary>
    /// What a PlotPanel draws: its charts, one band each, above one X axis caption (Text).
    /// </summary>
    public class Figure
    {
        private readonly List<Chart> charts = new List<Chart>();

        public List<Chart> Charts
        {
            get { return charts; }
        }

        /// <summary>
        /// The caption of the X axis.
        /// </summary>
        public string Text { get; set; } = string.Empty;
    }

    /// <summary>
    /// One band of a figure: its lines, the Y axis caption and the fonts of the captions, the
    /// tick labels and the legend.
    /// </summary>
    public class Chart
    {
        private readonly List<Series> seriesList = new List<Series>();

        public List<Series> SeriesList
        {
            get { return seriesList; }
        }

        public string DescriptionY { get; set; } = string.Empty;

        public FontProperty ScaleFontProperty { get; set; } = new FontProperty("Arial", 9F, FontStyle.Regular);
        public FontProperty XAxisFontProperty { get; set; } = new FontProperty("Arial", 9F, FontStyle.Regular);
        public FontProperty YAxisFontProperty { get; set; } = new FontProperty("Arial", 9F, FontStyle.Regular);
        public FontProperty LegendFontProperty { get; set; } = new FontProperty("Arial", 9F, FontStyle.Regular);

        public void Add(Series series)
        {
            seriesList.Add(series);
        }
    }

    /// <summary>
    /// One line of a chart.
    /// </summary>
    public class Series
    {
        private readonly PointD[] points;

        public Series(PointD[] data)
        {
            points = data;
        }

        public PointD[] Points
        {
            get { return points; }
        }

        public string LineName { get; set; } = string.Empty;

        public Color LineColor { get; set; } = Color.Blue;
    }
}
