/*
 * Checks that the grouped renderer copies a layout unchanged into the chart. KeepLayout leaves the
 * test's positions as set, and the renderer then moves lone ends, groups and link corners to
 * match.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using i2.Notebook.NuGraph.Extensions;
using i2.NuGraph.Charts;
using i2.NuGraph.Layout;
using i2.NuGraph.Layout.Algorithms;
using Interop.i2NotebookData;
using Xunit;

public class RendererTests
{
    /// <summary>Leaves the layout as the test sets it.</summary>
    class KeepLayout : LayoutAlgorithmBase<UndirectedChartGraph, ChartVertex, ChartEdge>
    {
        public KeepLayout(UndirectedChartGraph graph, Layout<ChartVertex, ChartEdge> layout) : base(graph, layout) { }
        /// <summary>
        /// This does nothing, so Render sees exactly the positions the test assigned.
        /// </summary>
        protected override void InternalCompute() { }
    }

    [Fact]
    public void MovesGroupsByExtentAndSingleEndsByAnchorAndWritesCorners()
    {
        LNEnd a, c, d;
        LNLink link;
        var chart = TestCharts.EndAndGroup(out a, out c, out d, out link);
        var graph = TestCharts.Populate(chart, false).VisitedGraph;
        var layout = TestCharts.LayOut(chart, graph);
        List<ChartVertex> vertices = graph.Vertices.ToList();
        layout[vertices[0]].Position = new Point(200, 300);
        layout[vertices[1]].Position = new Point(400, 500);
        EdgeGeometry path = layout[graph.Edges.Single()];
        path.SetControlPoint(0, new Point(7, 8));

        var algorithm = new KeepLayout(graph, layout);
        new ChartGroupedLayoutRenderer<UndirectedChartGraph, KeepLayout>(chart, algorithm).Render();

        // End a's extent moves to 200, 300, so its anchor, 5 in from that corner, lands at 205,
        // 305.
        Assert.Equal(new[] { 205, 305 }, new[] { a.X, a.Y });
        int x = 0, y = 0, w = 0, h = 0;
        c.Group.GetExtent(ref x, ref y, ref w, ref h);
        Assert.Equal(new[] { 400, 500, 70, 30 }, new[] { x, y, w, h });
        // The group moves as one block: c keeps its offset 5, 5 and d keeps 55, 25 from the
        // group's corner. The 70 by 30 extent covers c at 0, 100 and d at 50, 120, each 20 by 10.
        Assert.Equal(new[] { 405, 505, 455, 525 }, new[] { c.X, c.Y, d.X, d.Y });
        // Control point 0 replaces the link's original corner at 30, 40.
        Assert.Equal(new[] { new[] { 7, 8 } }, TestCharts.Corners(link));
    }
}
