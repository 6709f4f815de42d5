/*
 * Tests the layout populator, which copies each end's box into a Layout and turns the corners of
 * an edge's first link into control points. Links merged behind the first one lose their corners.
 * A link stored in the opposite direction to its edge gives its corners in reverse.
 */
using System.Linq;
using System.Windows;
using i2.Notebook.Internal.Models;
using i2.Notebook.NuGraph.Extensions;
using i2.NuGraph.Charts;
using i2.NuGraph.Layout;
using Interop.i2NotebookData;
using Xunit;

public class LayoutPopulatorTests
{
    static Point[] ControlPoints(EdgeGeometry g)
    {
        return Enumerable.Range(0, g.ControlPointCount).Select(g.GetControlPoint).ToArray();
    }

    [Fact]
    public void ReadsBoxesAndFirstLinkCornersAndStripsTheOtherLinks()
    {
        LNEnd a, c, d;
        LNLink first;
        // The expected control points start with (30, 40) before the added (30, 80), so the
        // helper's first link already has one corner.
        var chart = TestCharts.EndAndGroup(out a, out c, out d, out first);
        first.AddCorner(30, 80);
        // This link joins the same two vertices as first and merges into its edge, so only first's
        // corners count, and this link's corners are stripped.
        LNLink second = chart.AddLink(11, d, a, LinkDirection.None);
        second.AddCorner(1, 1);
        second.AddCorner(2, 2);
        var graph = TestCharts.Populate(chart, false).VisitedGraph;

        var layout = TestCharts.LayOut(chart, graph);

        var vertices = graph.Vertices.ToList();
        Assert.Equal(new Rect(0, 0, 20, 10), layout.BoundingBox(vertices[0]));
        Assert.Equal(new Rect(0, 100, 70, 30), layout.BoundingBox(vertices[1]));
        ChartEdge edge = graph.Edges.Single();
        Assert.Equal(new[] { new Point(30, 40), new Point(30, 80) }, ControlPoints(layout[edge]));
        Assert.Equal(2, first.CornerCount);
        Assert.Equal(0, second.CornerCount);
    }

    [Fact]
    public void ReversesCornersOfALinkThatStartsAtTheEdgesTarget()
    {
        var chart = new LNChart6();
        LNEnd a = TestCharts.End(chart, 1, 0, 0), b = TestCharts.End(chart, 2, 100, 0);
        // A BtoA link becomes an edge from b to a, so its corners, stored from a to b, must be
        // read backward. The link itself keeps all three.
        LNLink link = chart.AddLink(10, a, b, LinkDirection.BtoA);
        link.AddCorner(1, 1);
        link.AddCorner(2, 2);
        link.AddCorner(3, 3);
        var graph = new DirectedChartGraph(ManagedChartUtilities.GetChartModel(chart));
        new ChartGroupedGraphPopulator<DirectedChartGraph>(chart, graph).Compute();

        var layout = new Layout<ChartVertex, ChartEdge>();
        new ChartGroupedLayoutPopulator<DirectedChartGraph>(chart, graph, layout).Compute();

        ChartEdge edge = graph.Edges.Single();
        Assert.Equal(2, edge.Vertex1.ChartEndModel.ItemId);
        Assert.Equal(new[] { new Point(3, 3), new Point(2, 2), new Point(1, 1) }, ControlPoints(layout[edge]));
        Assert.Equal(3, link.CornerCount);
    }
}
