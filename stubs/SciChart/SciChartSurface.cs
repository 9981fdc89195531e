// Stand-in for the SciChart charting library (a renderer, not rebuilt): the surface keeps the
// series, annotations and axes that the program sets and reads back, and draws nothing.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;

namespace SciChart.Charting.Visuals
{
    public class SciChartSurface : Control
    {
        private NumericAxis xAxis, yAxis;

        /// <summary>The key last given; it is kept as given and makes no licence.</summary>
        public static string RuntimeLicenseKey { get; private set; }

        public static void SetRuntimeLicenseKey(string key)
        {
            RuntimeLicenseKey = key;
        }

        public ObservableCollection<FastLineRenderableSeries> RenderableSeries { get; } = new ObservableCollection<FastLineRenderableSeries>();

        public AnnotationCollection Annotations { get; } = new AnnotationCollection();

        public ChartModifierBase ChartModifier { get; set; }

        /// <summary>The element mouse positions are taken against: the surface itself.</summary>
        public UIElement ModifierSurface => this;

        public NumericAxis XAxis
        {
            get => xAxis;
            set { xAxis = value; value?.Attach(this, true); }
        }

        public NumericAxis YAxis
        {
            get => yAxis;
            set { yAxis = value; value?.Attach(this, false); }
        }

        /// <summary>Fits each axis's visible range to the data of all series.</summary>
        public void ZoomExtents()
        {
            var series = RenderableSeries.Where(s => s.DataSeries != null).Select(s => s.DataSeries).ToList();
            FitAxis(XAxis, series.Select(s => s.XRange));
            FitAxis(YAxis, series.Select(s => s.YRange));
        }

        private static void FitAxis(NumericAxis axis, System.Collections.Generic.IEnumerable<IRange> ranges)
        {
            var all = ranges.Where(r => r != null).ToList();
            if (axis != null && all.Count > 0)
                axis.VisibleRange = new DoubleRange(all.Min(r => r.Min), all.Max(r => r.Max));
        }
    }
}

namespace SciChart.Charting.Visuals.Annotations
{
    public class AnnotationCollection : ObservableCollection<AnnotationBase> { }

    public abstract class AnnotationBase
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
    }

    public class HorizontalLineAnnotation : AnnotationBase { }

    public class AxisMarkerAnnotation : AnnotationBase { }

    public class TextAnnotation : AnnotationBase
    {
        public string Text { get; set; }
    }
}
