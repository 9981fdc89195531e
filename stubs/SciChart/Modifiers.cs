// Stand-in for the SciChart charting library: the mouse modifiers keep their settings only, since
// nothing is drawn or zoomed by the mouse here.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SciChart.Charting.Visuals.Axes;

namespace SciChart.Charting.ChartModifiers
{
    public enum ExecuteOn { MouseLeftButton }

    public enum LegendPlacement { Inside }

    public abstract class ChartModifierBase { }

    public class ModifierGroup : ChartModifierBase
    {
        /// <summary>
        /// Kept in a private list with no accessor, unlike SciChart's ModifierGroup, which exposes
        /// its ChildModifiers.
        /// </summary>
        private readonly List<ChartModifierBase> childModifiers;

        public ModifierGroup(params ChartModifierBase[] modifiers)
        {
            childModifiers = new List<ChartModifierBase>(modifiers);
        }
    }

    public class RubberBandXyZoomModifier : ChartModifierBase
    {
        public ExecuteOn ExecuteOn { get; set; }
    }

    public class XAxisDragModifier : ChartModifierBase
    {
        public AxisDragModes DragMode { get; set; }
    }

    public class YAxisDragModifier : ChartModifierBase { }

    public class ZoomExtentsModifier : ChartModifierBase { }

    public class MouseWheelZoomModifier : ChartModifierBase { }

    public class LegendModifier : ChartModifierBase
    {
        public Orientation Orientation { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public LegendPlacement LegendPlacement { get; set; }
    }
}
