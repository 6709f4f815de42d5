/*
 * Tests chart helpers over small hand-built LNChart6 charts. It covers a sub-graph that drops
 * items whose ids fall below a first id, moving vertices and edge control points by a vector,
 * ordering chart vertices for layout, and a grouped vertex that answers for every member of its
 * group. Each test wraps chart ends and links in chart vertices and edges and checks the results
 * by item id or position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using i2.Notebook.Internal.Models;
using i2.Notebook.NuGraph.Extensions;
using i2.NuGraph.Charts;
using i2.NuGraph.Layout;
using Interop.i2NotebookData;
using Xunit;

public class ChartHelperTests
{
    [Fact]
    public void SubGraphLeavesOutItemsBelowTheFirstId()
    {
        var chart = new LNChart6();
        LNEnd e1 = TestCharts.End(chart, 1, 0, 0), e5 = TestCharts.End(chart, 5, 0, 0), e6 = TestCharts.End(chart, 6, 0, 0);
        LNLink low = chart.AddLink(4, e5, e6, LinkDirection.None);
        LNLink toLowEnd = chart.AddLink(7, e1, e5, LinkDirection.None);
        LNLink high = chart.AddLink(8, e5, e6, LinkDirection.None);
        var v1 = new ChartVertex(e1.Model);
        var v5 = new ChartVertex(e5.Model);
        var v6 = new ChartVertex(e6.Model);
        // The sub-graph gets 5 as its first id, so end 1 and link 4 fall below it while ends 5 and
        // 6 and links 7 and 8 do not.
        var graph = new UndirectedChartSubGraph(ManagedChartUtilities.GetChartModel(chart), 5);

        Assert.True(graph.AddVertex(v1));   // left out, yet true
        graph.AddVertex(v5);
        graph.AddVertex(v6);
        graph.AddEdge(new ChartEdge(v5, v6, low.Model));
        // Link 7 has an id above 5, but it touches end 1, which was left out, so it is dropped as
        // well; link 4 is dropped for its own id. Only link 8 is left.
        graph.AddEdge(new ChartEdge(v1, v5, toLowEnd.Model));
        graph.AddEdge(new ChartEdge(v5, v6, high.Model));

        Assert.Equal(new[] { v5, v6 }, graph.Vertices);
        Assert.Equal(new[] { 8 }, graph.Edges.Select(e => e.ChartLinkModel.ItemId));
    }

    [Fact]
    public void TranslateMovesVerticesAndControlPoints()
    {
        var chart = new LNChart6();
        LNEnd a = TestCharts.End(chart, 1, 0, 0), b = TestCharts.End(chart, 2, 100, 0);
        // The single corner at (50, 50) becomes the edge's one control point.
        chart.AddLink(10, a, b, LinkDirection.None).AddCorner(50, 50);
        var graph = TestCharts.Populate(chart, false).VisitedGraph;
        var layout = TestCharts.LayOut(chart, graph);
        ChartVertex moved = graph.Vertices.First();

        // Only the first vertex moves, but every edge is passed, so the control point goes from
        // (50, 50) to (60, 45) while vertex b stays at (100, 0).
        layout.Translate(new[] { moved }, graph.Edges, new Vector(10, -5));

        Assert.Equal(new Point(10, -5), layout[moved].Position);
        Assert.Equal(new Point(100, 0), layout[graph.Vertices.Last()].Position);
        Assert.Equal(new Point(60, 45), layout[graph.Edges.Single()].GetControlPoint(0));
    }

    [Fact]
    public void ComparatorOrdersByRepresentationTypeLabelThenId()
    {
        var chart = new LNChart6();
        var ends = new List<LNEnd>
        {
            chart.AddEnd(1, "Person", "zed", 0, 0, 0, 0, 1, 1),
            chart.AddEnd(2, "person", "Amy", 0, 0, 0, 0, 1, 1),
            chart.AddEnd(3, "Car", "zed", 0, 0, 0, 0, 1, 1),
            chart.AddEnd(4, "Car", "zed", 0, 0, 0, 0, 1, 1),
            chart.AddEnd(5, "Car", "amy", 0, 0, 0, 0, 1, 1),
        };
        // Giving end 1 a Box representation puts it last whatever its type or label, so
        // representation is compared before type.
        ends[0].Model.Representation = Representation.Box;
        // The list is reversed to ids 5, 4, 3, 2, 1, so the expected 3-before-4 between the two
        // identical Car/zed ends can only come from the id tie-break and not from the input order.
        var vertices = ends.Select(e => new ChartVertex(e.Model)).Reverse().ToList();

        vertices.Sort(ExtensionMethods.CompareChartVerticesByTypeAndLabelEnhanced);

        Assert.Equal(new[] { 5, 3, 4, 2, 1 }, vertices.Select(v => v.ChartEndModel.ItemId));
    }

    [Fact]
    public void GroupedVertexStandsForAllMembers()
    {
        var chart = new LNChart6();
        LNEnd a = TestCharts.End(chart, 1, 0, 0), b = TestCharts.End(chart, 2, 0, 0), c = TestCharts.End(chart, 3, 0, 0);
        chart.AddGroup(a, b);
        b.Selected = true;
        var flag = new AttributeClassModel("Flag", typeof(bool));
        // A string-typed attribute named Flag is added ahead of the bool one, so matching has to
        // look past it to reach a's false value, which comes before b's true.
        a.Model.AttributeInstances.Add(new AttributeInstanceModel(new AttributeClassModel("Flag", typeof(string)), "yes"));
        a.Model.AttributeInstances.Add(new AttributeInstanceModel(flag, false));
        b.Model.AttributeInstances.Add(new AttributeInstanceModel(flag, true));

        // The vertex is built from a's model alone, yet it is expected to hold ids 1 and 2 and to
        // show b's selection.
        var grouped = new ChartGroupedVertex(chart, a.Model);
        var single = new ChartGroupedVertex(chart, c.Model);

        Assert.Equal(new[] { 1, 2 }, TestCharts.Ids(grouped));
        Assert.True(grouped.IsSelected);
        Assert.False(single.IsSelected);
        Assert.True(grouped.MatchesAttribute("Flag", false));   // the first bool one decides
        Assert.False(grouped.MatchesAttribute("Flag", true));
        Assert.False(single.MatchesAttribute("Flag", false));
    }
}
