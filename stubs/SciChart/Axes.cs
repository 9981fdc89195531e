// Stand-in for the SciChart charting library: axes with their visible range and the mapping from
// pixels to data values.
using System;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Events;
using SciChart.Data.Model;

namespace SciChart.Data.Model
{
    public interface IRange
    {
        double Min { get; }
        double Max { get; }
        double Diff { get; }
    }

    public class DoubleRange : IRange
    {
        public DoubleRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; }
        public double Max { get; }
        public double Diff => Max - Min;
    }
}

namespace SciChart.Charting.Visuals.Events
{
    public class VisibleRangeChangedEventArgs : EventArgs { }
}

namespace SciChart.Charting.Visuals.Axes
{
    /// <summary>
    /// Only Pan is defined in this stub; SciChart's AxisDragModes also offers Scale.
    /// </summary>
    public enum AxisDragModes { Pan }

    public interface ICoordinateCalculator
    {
        double GetDataValue(double pixel);
    }

    /// <summary>
    /// A plain class here, whereas SciChart's NumericAxis is a WPF control.
    /// </summary>
    public class NumericAxis
    {
        private IRange visibleRange = new DoubleRange(0, 10);
        private SciChartSurface surface;
        private bool isXAxis;

        public string AxisTitle { get; set; }
        public int MaxAutoTicks { get; set; }
        public int MinorsPerMajor { get; set; }

        public event EventHandler<VisibleRangeChangedEventArgs> VisibleRangeChanged;

        public IRange VisibleRange
        {
            get => visibleRange;
            set
            {
                visibleRange = value;
                VisibleRangeChanged?.Invoke(this, new VisibleRangeChangedEventArgs());
            }
        }

        internal void Attach(SciChartSurface owner, bool horizontal)
        {
            surface = owner;
            isXAxis = horizontal;
        }

        /// <summary>Maps pixels over the surface's size to the range visible now.</summary>
        public ICoordinateCalculator GetCurrentCoordinateCalculator()
        {
            double length = surface == null ? 0 : isXAxis ? surface.ActualWidth : surface.ActualHeight;
            return new Calculator(visibleRange, length, !isXAxis);
        }

        private class Calculator : ICoordinateCalculator
        {
            private readonly IRange range;
            private readonly double length;
            private readonly bool flipped;

            public Calculator(IRange range, double length, bool flipped)
            {
                this.range = range;
                this.length = length;
                this.flipped = flipped;
            }

            public double GetDataValue(double pixel)
            {
                if (length <= 0)
                    return range.Min;
                double fraction = pixel / length;
                return flipped ? range.Max - fraction * range.Diff : range.Min + fraction * range.Diff;
            }
        }
    }
}
