/*
 * A WPF user control that builds three SciChart surfaces: an I2C surface with clock and data
 * traces plus edge, start and stop lines, a VCC surface with a voltage cursor and right-click
 * markers, and a monitor surface for a single signal. Each Draw method takes paired x/y arrays,
 * sorts them by x with Sort, wraps them in an XyDataSeries and attaches that to a line series
 * object that is reused between draws. DrawEdges and UpdateList store edge positions, start and
 * stop times, bit values and packet starts in fields. UpdateScichartView and the x-axis range
 * handler read those fields, so they depend on both methods having run. Marker readings are
 * written into text boxes of every open MainWindow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SciChart.Charting;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Events;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Charting.Model;
using SciChart.Data.Model;

namespace RalvaRio
{
    
    public partial class SciChart_UC : UserControl
    {
        public TraceSource traceSource;
        public TextWriterTraceListener TraceListener;
        /// <summary>
        /// Public fields; the constructor creates each surface with its own pair of axes and its
        /// own modifier group.
        /// </summary>
        public SciChartSurface sciChartSurfaceI2C;
        public SciChartSurface sciChartSurfaceVCC;
        public SciChartSurface sciChartSurfaceMonitor;
        /// <summary>
        /// Edge x-positions. DrawEdges rebuilds this list, and UpdateList then replaces it with a
        /// copy that has the -1 entries removed. The range handler reads it to place bit labels.
        /// </summary>
        private List<double> xAt1;
        /// <summary>
        /// Keyed by edge x. Dictionary.Add throws on a duplicate x, which DrawEdges catches, ending
        /// that draw early.
        /// </summary>
        private Dictionary<double, double> ySDAat1;
        /// <summary>
        /// Bit value per edge x, written by UpdateList through the indexer. A repeated x keeps the
        /// last value, and entries from earlier calls stay in the dictionary.
        /// </summary>
        private Dictionary<double, int> ySdaBinary;
        /// <summary>
        /// Start and stop times collected by DrawEdges; UpdateScichartView uses stops to set the
        /// right end of the view.
        /// </summary>
        private List<double> starts;
        private List<double> stops;
        private List<string> packets;
        private List<int> packet;
        /// <summary>
        /// X of each packet start, filled by UpdateList. Its index matches the position of the
        /// packet in the list box.
        /// </summary>
        private List<double> packetStarts = new List<double>();
        /// <summary>
        /// One cursor line and axis marker, moved by the mouse-move handler and added to the VCC
        /// surface only once.
        /// </summary>
        private HorizontalLineAnnotation horizAnn = new HorizontalLineAnnotation();
        private AxisMarkerAnnotation marker = new AxisMarkerAnnotation();

        /// <summary>
        /// Each series object is reused across draws and only its DataSeries is replaced. The ARGB
        /// hex colours are converted once, at construction.
        /// </summary>
        private FastLineRenderableSeries LineSeriesSCL = new FastLineRenderableSeries() { Stroke = (Color)ColorConverter.ConvertFromString("#FFA3D5FF") };
        private FastLineRenderableSeries LineSeriesSDA = new FastLineRenderableSeries() { Stroke = (Color)ColorConverter.ConvertFromString("#FFFFF972") };
        private FastLineRenderableSeries LineSeriesEdges = new FastLineRenderableSeries() { Stroke = (Color)ColorConverter.ConvertFromString("#FFE0E2FF") };
        private FastLineRenderableSeries LineSeriesStart = new FastLineRenderableSeries() { Stroke = (Color)ColorConverter.ConvertFromString("#FF5EFF2E") };
        private FastLineRenderableSeries LineSeriesStop = new FastLineRenderableSeries() { Stroke =  (Color)ColorConverter.ConvertFromString("#FFFF2E2E") };
        private FastLineRenderableSeries LineSeriesMonitor = new FastLineRenderableSeries() { Stroke =  (Color)ColorConverter.ConvertFromString("#FFFFFF00") };
        private FastLineRenderableSeries LineSeriesVCC = new FastLineRenderableSeries() { Stroke = (Color)ColorConverter.ConvertFromString("#FFFFDC00") };
        /// <summary>
        /// Y values of the right-click markers, at most two; emptied by ClearAnnotations.
        /// </summary>
        List<double> Markers = new List<double>();

        /// <summary>
        /// Runs once, before the first instance is built, so the runtime licence key is set before
        /// any surface is created.
        /// </summary>
        static SciChart_UC() //ctor
        {
            SciChartSurface.SetRuntimeLicenseKey("YOUR_SCICHART_LICENSE_KEY"); 
        }

        public SciChart_UC(String xtitle, String ytitle, bool isHorizAnnot, bool isI2Cgraph) 
        {
            InitializeComponent();

            // xtitle and ytitle label the axes of all three surfaces.
            sciChartSurfaceI2C = new SciChartSurface();
            sciChartSurfaceVCC = new SciChartSurface();
            sciChartSurfaceMonitor = new SciChartSurface();            
            
            NumericAxis xAxisI2C = new NumericAxis() { AxisTitle = xtitle  };
            NumericAxis yAxisI2C = new NumericAxis() { AxisTitle = ytitle};
            sciChartSurfaceI2C.XAxis = xAxisI2C;
            sciChartSurfaceI2C.YAxis = yAxisI2C;

            NumericAxis xAxisVCC = new NumericAxis() { AxisTitle = xtitle };
            NumericAxis yAxisVCC = new NumericAxis() { AxisTitle = ytitle  };
            sciChartSurfaceVCC.XAxis = xAxisVCC;
            sciChartSurfaceVCC.YAxis = yAxisVCC;

            NumericAxis xAxisM = new NumericAxis() { AxisTitle = xtitle   };
            NumericAxis yAxisM = new NumericAxis() { AxisTitle = ytitle  };
            sciChartSurfaceMonitor.XAxis = xAxisM;
            sciChartSurfaceMonitor.YAxis = yAxisM;

            // The I2C y range reaches down to -4.1 to leave room for the SCL trace, which DrawSCL
            // shifts down by 4.
            xAxisI2C.VisibleRange = new DoubleRange(0, 100);
            yAxisI2C.VisibleRange = new DoubleRange(-4.1, 3.6);
            // When the user zooms in far enough, this handler writes bit labels at the edges.
            xAxisI2C.VisibleRangeChanged += NumericAxis_VisibleRangeChanged;
            xAxisI2C.MaxAutoTicks = 20;
            xAxisI2C.MinorsPerMajor = 5;
            xAxisVCC.MaxAutoTicks = 20;
            xAxisVCC.MinorsPerMajor = 5;
            // Only the VCC surface gets the cursor and the right-click marker handlers.
            sciChartSurfaceVCC.MouseMove += new MouseEventHandler(sciChartSurface_MouseMove);
            sciChartSurfaceVCC.PreviewMouseRightButtonDown += new MouseButtonEventHandler(sciChartSurface_PreviewMouseRightButtonDown);
            //---------------------------- Chart properties ------------------------------------------------
            var modifier = new RubberBandXyZoomModifier() { ExecuteOn = ExecuteOn.MouseLeftButton };
            var xDragmodifier = new XAxisDragModifier { DragMode = AxisDragModes.Pan };
            var legendModifiera = new LegendModifier
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Center,
                LegendPlacement = LegendPlacement.Inside,
            };
            // Rubber-band zoom on left drag, double click to fit, wheel zoom, x-axis pan and
            // y-axis drag. The monitor and I2C surfaces each build their own instances of the same
            // set.
            sciChartSurfaceVCC.ChartModifier = new ModifierGroup(
                        legendModifiera,
                        modifier, /*  use rubber band on left mouse drag  */
                        new ZoomExtentsModifier(),/* double click to zoom extents  */
                        new MouseWheelZoomModifier(),/* mouse wheel to zoom in/out y axis  */
                        xDragmodifier,
                        new YAxisDragModifier() /* drag to move y axis range  */);

            //---------------------- only to Monitor
            var modifier1 = new RubberBandXyZoomModifier() { ExecuteOn = ExecuteOn.MouseLeftButton };
            var xDragmodifier1 = new XAxisDragModifier { DragMode = AxisDragModes.Pan };
            // Same set as for the VCC surface, except that this legend is aligned left instead of
            // centred.
            var legendModifiera1 = new LegendModifier
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                LegendPlacement = LegendPlacement.Inside,
            };
            sciChartSurfaceMonitor.ChartModifier = new ModifierGroup(
                        legendModifiera1,
                        modifier1, /*  use rubber band on left mouse drag  */
                        new ZoomExtentsModifier(),/* double click to zoom extents  */
                        new MouseWheelZoomModifier(),/* mouse wheel to zoom in/out y axis  */
                        xDragmodifier1,
                        new YAxisDragModifier() /* drag to move y axis range  */);
            //-----------------------I2C graph
            var modifierI2C = new RubberBandXyZoomModifier() { ExecuteOn = ExecuteOn.MouseLeftButton };
            var xDragmodifierI2C = new XAxisDragModifier { DragMode = AxisDragModes.Pan };
            var legendModifieraI2C = new LegendModifier
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Center,
                LegendPlacement = LegendPlacement.Inside,
            };
            sciChartSurfaceI2C.ChartModifier = new ModifierGroup(
                        legendModifieraI2C,
                        modifierI2C, /*  use rubber band on left mouse drag  */
                        new ZoomExtentsModifier(),/* double click to zoom extents  */
                        new MouseWheelZoomModifier(),/* mouse wheel to zoom in/out y axis  */
                        xDragmodifierI2C,
                        new YAxisDragModifier() /* drag to move y axis range  */);
            
           
            // Created here so the range handler and UpdateList work on empty collections before
            // any data arrives.
            xAt1 = new List<double>();
            ySDAat1 = new Dictionary<double, double>();
            ySdaBinary = new Dictionary<double, int>();
            starts = new List<double>();
            stops = new List<double>();
            packets = new List<string>();
            packet = new List<int>();
        }

        /// <summary>
        /// Joins each Y to the X with the same index, orders the pairs by X, then sorts X in place.
        /// For example X={3,1,2} and Y={30,10,20} become X={1,2,3} and Y={10,20,30}. OrderBy is
        /// stable, so equal X values keep their Y in input order. Y becomes a new array, but the X
        /// array object itself is reordered, so the caller's x array ends up sorted.
        /// </summary>
        public static void Sort(ref double[] X, ref double[] Y)  //Sorts same as in Matlab
        { 
            Y = Y.Select((Yval, Yidx) => new { Yidx, Yval })
                .Join(X.Select((Xval, Xidx) => new { Xidx, Xval }),
                    y => y.Yidx, x => x.Xidx, (y, x) => new { x.Xidx, x.Xval, y.Yval })
                .OrderBy(v => v.Xval).Select(v => v.Yval).ToArray();
            Array.Sort(X);
        }

        public void DrawSCL(double[] x, double[] y)
        {
            try
            {
                // Shifts SCL down by 4 so it sits below SDA. This changes the caller's y array in
                // place, so passing the same array twice shifts it twice.
                for (int i = 0; i < y.Length; i++) y[i] -= 4;

                Sort(ref x, ref y);

                var dataSeriesSDA = new XyDataSeries<double, double>(x.Length) { SeriesName = "SCL" };
                dataSeriesSDA.Append(x, y);
                LineSeriesSCL.DataSeries = dataSeriesSDA;              
                // Neither this method nor DrawSDA clears the surface, while DrawEdges does.
                // DrawEdges must therefore run before them, or these traces are removed.
                sciChartSurfaceI2C.RenderableSeries.Add(LineSeriesSCL);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        public void DrawSDA(string name,double[] x, double[] y)
        {
            try
            {
                Sort(ref x, ref y); // set x to ascending order
                var dataSeriesSDA = new XyDataSeries<double, double>(x.Length) { SeriesName = name };
                dataSeriesSDA.Append(x, y);
                LineSeriesSDA.DataSeries = dataSeriesSDA;
                sciChartSurfaceI2C.RenderableSeries.Add(LineSeriesSDA);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Unlike the I2C methods, this method and DrawVCC have no try block, so exceptions reach
        /// the caller.
        /// </summary>
        public void DrawSignal(string name, double[] x, double[] y)
        {
            sciChartSurfaceMonitor.RenderableSeries.Clear();
            Sort(ref x, ref y); // set x to ascending order
            var dataSeriesSDA = new XyDataSeries<double, double>(x.Length) { SeriesName = name };
            dataSeriesSDA.Append(x, y);
            LineSeriesMonitor.DataSeries = dataSeriesSDA;
            sciChartSurfaceMonitor.RenderableSeries.Add(LineSeriesMonitor);
            // Fixed view instead of fitting to the data: x from -5 to 850, y from -0.1 to 4.
            sciChartSurfaceMonitor.XAxis.VisibleRange = new DoubleRange(-5, 850);
            sciChartSurfaceMonitor.YAxis.VisibleRange = new DoubleRange(-0.1, 4);
        }

        public void DrawVCC(string name, double[] x, double[] y)
        {
            sciChartSurfaceVCC.RenderableSeries.Clear();
            Sort(ref x, ref y); // set x to ascending order
            var dataSeriesSDA = new XyDataSeries<double, double>(x.Length) { SeriesName = name };
            dataSeriesSDA.Append(x, y);
            LineSeriesVCC.DataSeries = dataSeriesSDA;
            sciChartSurfaceVCC.RenderableSeries.Add(LineSeriesVCC);
            // ZoomExtents fits both axes to the data, then y is overridden to -0.1..3.7, so only
            // the fitted x range is kept.
            sciChartSurfaceVCC.ZoomExtents();
            sciChartSurfaceVCC.YAxis.VisibleRange = new DoubleRange(-0.1, 3.7);
        }

        /// <summary>
        /// Edges is how many entries of XAt1 and YSDAat1 are used. max is the top of each vertical
        /// line, whose bottom is fixed at -4. startsCount and stopsCount return how many starts and
        /// stops were kept.
        /// </summary>
        public void DrawEdges(double[] Starts, double[] Stops, double[] XAt1,double[] YSDAat1,int Edges,double max,ref int startsCount,ref int stopsCount)
        {
            // Clearing first means a failure later leaves the surface empty apart from anything
            // added after this call.
            sciChartSurfaceI2C.RenderableSeries.Clear();
            var dataSeriesEdges = new XyDataSeries<double, double>(0) { SeriesName = "Edges" };
            var dataSeriesStarts = new XyDataSeries<double, double>(0) { SeriesName = "Start" };
            var dataSeriesStops = new XyDataSeries<double, double>(0) { SeriesName = "Stop" };
            try
            {
                starts = new List<double>();
                stops = new List<double>();
                ySDAat1 = new Dictionary<double, double>();
                xAt1 = new List<double>();

                for (int i = 0; i < Edges; i++)
                {                  
                    // Each vertical line is three points: bottom, top, then NaN. The NaN leaves a
                    // gap, so neighbouring lines are not joined by a diagonal.
                    dataSeriesEdges.Append(XAt1[i], -4);
                    dataSeriesEdges.Append(XAt1[i], max);
                    dataSeriesEdges.Append(XAt1[i], double.NaN);
                    xAt1.Add(XAt1[i]);
                    ySDAat1.Add(XAt1[i], YSDAat1[i]);  
                }
              
                for (int i = 0; i < Edges; i++)
                {
                    // The list ends at the first pair of consecutive zeros; a single zero followed
                    // by a non-zero value is kept. For example Starts={5,12,0,0} gives {5,12}.
                    // Because Starts[i+1] is read, a list with no zero pair needs Edges+1
                    // elements; otherwise the IndexOutOfRangeException is caught below.
                    if (Starts[i] == 0 && Starts[i+1] == 0) break;                    
                    starts.Add(Starts[i]);
                }

                startsCount = starts.Count();
                for (int i = 0; i < starts.Count(); i++)
                {                   
                    dataSeriesStarts.Append(starts[i], -4);
                    dataSeriesStarts.Append(starts[i], max);
                    dataSeriesStarts.Append(starts[i], double.NaN);
                }

                for (int i = 0; i < Edges; i++)
                {
                    // Same end rule as the starts loop.
                    if (Stops[i] == 0 && Stops[i + 1] == 0) break;
                    stops.Add(Stops[i]);
                }

                stopsCount = stops.Count();
                for (int i = 0; i < stops.Count(); i++)
                {                    
                    dataSeriesStops.Append(stops[i], -4);
                    dataSeriesStops.Append(stops[i], max);
                    dataSeriesStops.Append(stops[i], double.NaN);
                }
                // Writes one edge x per line to edges.txt in the working directory, replacing any
                // earlier file. FileShare.ReadWrite lets other handles to the file stay open.
                // Because this runs before the series are attached, a file error stops the draw.
                using(StreamWriter sw = new StreamWriter(new FileStream("edges.txt",FileMode.Create,FileAccess.Write,FileShare.ReadWrite)))
                {
                    for(int i=0;i<xAt1.Count;i++)
                    {
                        sw.WriteLine(xAt1[i]);
                    }
                }
                // The series are attached only after all three data series are fully built.
                LineSeriesEdges.DataSeries = dataSeriesEdges;
                LineSeriesStart.DataSeries = dataSeriesStarts;
                LineSeriesStop.DataSeries = dataSeriesStops;

                sciChartSurfaceI2C.RenderableSeries.Add(LineSeriesEdges);
                sciChartSurfaceI2C.RenderableSeries.Add(LineSeriesStart);
                sciChartSurfaceI2C.RenderableSeries.Add(LineSeriesStop);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Splits Packets on separator into numbered list box items, maps edge x-positions to bit
        /// values and stores packet start times. binary[i] is paired with the i-th x that remains
        /// after the -1 entries are removed.
        /// </summary>
        public void UpdateList(ListBox lbx, String Packets, char separator, double[] PacketStarts, int[] binary,double[] XAt1)
        {
            int cnt = 0;
            try
            {
                string s = "";
                lbx.Items.Clear();
                //Remove not error -1
                XAt1 = XAt1.Where(x => x != -1).ToArray();
                // Empties the list that DrawEdges built, then points the field at the filtered
                // copy.
                xAt1.Clear();
                xAt1 = XAt1.ToList();

                for (int i = 0; i < xAt1.Count; i++)
                {
                    ySdaBinary[xAt1[i]] = binary[i];
                }

                if (Packets.Length > 0) 
                {   
                    // The loop runs one step past the end so the text after the last separator is
                    // flushed. "a0,1f" with ',' gives "1.  A0" and "2.  1F"; a trailing separator
                    // adds an empty final item.
                    for (int i = 0; i < Packets.Length  + 1; i++)
                    {
                        if (i == Packets.Length || Packets[i] == separator)
                        {
                            lbx.Items.Add((++cnt) + ".  " + s);
                            s = "";
                        }
                        else
                        {
                            s += Packets[i].ToString().ToUpper();
                        }                      
                    }
                    packetStarts.Clear();
                    for (int i = 0; i < PacketStarts.Length; i++)
                    {
                        // The first value is always kept, even if it is zero, and the list ends at
                        // the next zero. {0,4.5,9,0} gives {0,4.5,9}.
                        if (i != 0 && PacketStarts[i] == 0) break;
                        packetStarts.Add(PacketStarts[i]);
                    }
                    // A non-empty Packets always produces at least one item, so Items[0] exists
                    // here.
                    lbx.ScrollIntoView(lbx.Items[0]);
                }
                else
                {
                    MessageBox.Show("No I2C Capture Detected", "I2C communication", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "I2C communication", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// index is a position in packetStarts, matching the list box order. The view opens 10
        /// units before the packet start and closes 10 units after stops[index], or at the last
        /// stop for the final packet. With packetStarts={0,4.5,9} and stops={3,8,12}, index 1 gives
        /// -5.5..18 and index 2 gives -1..12. Any exception, for example index -1, is ignored and
        /// the view stays as it was.
        /// </summary>
        public void UpdateScichartView(int index)
        {
            try
            {
                double visibleRangeXStart = packetStarts[index];
                if (index >= packetStarts.Count() - 1)
                {
                    sciChartSurfaceI2C.XAxis.VisibleRange = new DoubleRange(visibleRangeXStart - 10, stops[stops.Count - 1]);
                }
                else
                {
                    sciChartSurfaceI2C.XAxis.VisibleRange = new DoubleRange(visibleRangeXStart - 10, stops[index] + 10);
                }
                sciChartSurfaceI2C.YAxis.VisibleRange = new DoubleRange(-4.5, 4);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Reads groups of four values, most significant first; any non-zero value counts as 1.
        /// {1,0,1,1,0,0,1,0} gives "B2". The length must be a multiple of four, or bits[i+1..i+3]
        /// goes past the end.
        /// </summary>
        private static string BitsToHex(int[] binaryVals)
        {
            StringBuilder sb = new StringBuilder(binaryVals.Length / 4);
            bool[] bits = new bool[binaryVals.Length];

            for (int i = 0; i < binaryVals.Length; i++)
            {
                if (binaryVals[i] == 0)
                {
                    bits[i] = false;
                }
                else
                {
                    bits[i] = true;
                }
            }

            for (int i = 0; i < bits.Length; i += 4)
            {
                int v = (bits[i] ? 8 : 0) |
                        (bits[i + 1] ? 4 : 0) |
                        (bits[i + 2] ? 2 : 0) |
                        (bits[i + 3] ? 1 : 0);

                sb.Append(v.ToString("X1"));
            }
            return sb.ToString();
        }

        private void NumericAxis_VisibleRangeChanged(object sender, VisibleRangeChangedEventArgs e)
        {
            IRange visibleRange = sciChartSurfaceI2C.XAxis.VisibleRange;

            // Convert.ToInt32 rounds the bounds to whole numbers, so edges within half a unit
            // outside the view can still be counted.
            int minRange = Convert.ToInt32(visibleRange.Min);
            int maxRange = Convert.ToInt32(visibleRange.Max);

            // Labels appear only when the visible x width is under 1100. On each range change,
            // every edge strictly inside the view gets a new text label just below zero.
            if (Convert.ToInt32(visibleRange.Diff) < 1100)
            {
                var visibleXatSda = xAt1.Where(x => x > minRange && x < maxRange);
                foreach (var item in visibleXatSda)
                {
                    TextAnnotation anno= new TextAnnotation();
                    // The lookup needs UpdateList to have filled ySdaBinary for every x in xAt1.
                    anno.Text = ySdaBinary[item].ToString();
                    anno.X1 = item;
                    anno.Y1 = -0.1;
                    sciChartSurfaceI2C.Annotations.Add(anno);   
                }
            }
        }

        /// <summary>
        /// The column count is the length of the longest inner list; shorter rows leave their
        /// remaining cells empty. An empty outer list gives a table with no columns and no rows.
        /// </summary>
        private static DataTable ConvertListToDataTable(List<List<int>> lists)  
        {
            // New table.
            DataTable table = new DataTable();

            // Get max columns.
            int columns = 0;
            foreach (var list in lists)
            {
                if (list.Count > columns)
                {
                    columns = list.Count;
                }
            }

            // Add columns.
            for (int i = 0; i < columns; i++)
            {
                table.Columns.Add();
            }

            // Add rows.
            foreach (var list in lists)
            {
                table.Rows.Add(list.Cast<object>().ToArray());
            }

            return table;
        }

        //Markers
        private void sciChartSurface_MouseMove(object sender, MouseEventArgs e)
        {
            // Turns the pixel position into a data value. The x value is computed but not used, so
            // the cursor follows only the y value.
            var xAxis = sciChartSurfaceVCC.XAxis.GetCurrentCoordinateCalculator();
            var yAxis = sciChartSurfaceVCC.YAxis.GetCurrentCoordinateCalculator();
            var pos = e.GetPosition(sciChartSurfaceVCC.ModifierSurface as UIElement);
             // Get position in logical coordinates
            xAxis.GetDataValue(pos.X);
            var yValue = yAxis.GetDataValue(pos.Y);
            // The same two annotation objects are moved on every mouse move; each is added to the
            // surface only once.
            this.horizAnn.Y1 = yValue;          // set position of annotations
            if (!this.sciChartSurfaceVCC.Annotations.Contains(this.horizAnn))
                this.sciChartSurfaceVCC.Annotations.Add(this.horizAnn);      // move the annotation
            this.marker.Y1 = yValue;
            if (!this.sciChartSurfaceVCC.Annotations.Contains(this.marker))
                this.sciChartSurfaceVCC.Annotations.Add(this.marker);
        }
        /// <summary>
        /// Removes every VCC annotation, the cursor pair included; the next mouse move adds the
        /// cursor again. Also resets the marker count and empties the marker text boxes of every
        /// MainWindow.
        /// </summary>
        public void ClearAnnotations()
        {
            sciChartSurfaceVCC.Annotations.Clear();
            Markers.Clear();
            foreach (Window window in Application.Current.Windows)
            {
                if (window.GetType() == typeof(MainWindow))
                { // window is of class MainWindow
                    (window as MainWindow).tb_markers.Text = "";
                    (window as MainWindow).tb_delta.Text = "";
                }
            }
        }
        private void sciChartSurface_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)//Markers
        {
            // Each click adds a new line and axis marker at the clicked voltage, separate from the
            // cursor pair held in the fields.
            if (Markers.Count < 2)//only 2 markers
            {
                var xAxis = sciChartSurfaceVCC.XAxis.GetCurrentCoordinateCalculator();
                var yAxis = sciChartSurfaceVCC.YAxis.GetCurrentCoordinateCalculator();
                var pos = e.GetPosition(sciChartSurfaceVCC.ModifierSurface as UIElement);
                xAxis.GetDataValue(pos.X);
                var yValue = yAxis.GetDataValue(pos.Y);

                var horizAnn = new HorizontalLineAnnotation();
                horizAnn.Y1 = yValue;
                sciChartSurfaceVCC.Annotations.Add(horizAnn);

                var marker = new AxisMarkerAnnotation();
                marker.Y1 = yValue;
                sciChartSurfaceVCC.Annotations.Add(marker);
                Markers.Add(yValue);
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.GetType() == typeof(MainWindow))
                    { // window is of class MainWindow
                        (window as MainWindow).tb_markers.Text += "\r\nMarker "+Markers.Count.ToString()+" = " + yValue.ToString("0.0##") + " V";
                        // On the second marker the absolute difference is written out. Markers at
                        // 3.3 and 1.2 give "Delta = 2.1 V", because "0.0##" keeps at most three
                        // decimals.
                        if (Markers.Count==2)
                        {
                            (window as MainWindow).tb_delta.Text += "\r\nDelta = " + Math.Abs(Markers[0] - Markers[1]).ToString("0.0##") + " V";
                        }
                    }
                }
            }
            else
            {
                // Further markers can only be added after ClearAnnotations empties Markers.
                MessageBox.Show("Only 2 markers can be added. Please Clear All before adding other markers.", "Analyzer",MessageBoxButton.OK,MessageBoxImage.Information);
            }
        }
    }
}
