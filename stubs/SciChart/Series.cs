// Stand-in for the SciChart charting library: data series and the line series that shows one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using SciChart.Data.Model;

namespace SciChart.Charting.Model.DataSeries
{
    public interface IDataSeries
    {
        string SeriesName { get; }
        IRange XRange { get; }
        IRange YRange { get; }
    }

    public class XyDataSeries<TX, TY> : IDataSeries where TX : IComparable where TY : IComparable
    {
        private readonly List<TX> xValues;
        private readonly List<TY> yValues;

        public XyDataSeries(int capacity)
        {
            xValues = new List<TX>(capacity);
            yValues = new List<TY>(capacity);
        }

        public string SeriesName { get; set; }

        public void Append(TX x, TY y)
        {
            xValues.Add(x);
            yValues.Add(y);
        }

        public void Append(IEnumerable<TX> x, IEnumerable<TY> y)
        {
            xValues.AddRange(x);
            yValues.AddRange(y);
        }

        public IRange XRange => RangeOf(xValues);
        public IRange YRange => RangeOf(yValues);

        /// <summary>The span of the values, NaN gaps left out; null when there is none.</summary>
        private static IRange RangeOf<T>(IEnumerable<T> values)
        {
            var numbers = values.Select(v => Convert.ToDouble(v)).Where(v => !double.IsNaN(v)).ToList();
            return numbers.Count == 0 ? null : new DoubleRange(numbers.Min(), numbers.Max());
        }
    }
}

namespace SciChart.Charting.Visuals.RenderableSeries
{
    using SciChart.Charting.Model.DataSeries;

    /// <summary>
    /// A plain class here, whereas SciChart's line series is a WPF control.
    /// </summary>
    public class FastLineRenderableSeries
    {
        public Color Stroke { get; set; }
        public IDataSeries DataSeries { get; set; }
    }
}
