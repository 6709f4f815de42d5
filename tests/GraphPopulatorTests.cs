/*
 * Tests the populators that turn a chart into a graph. Ends in one group become one vertex, and
 * all links between the same pair of vertices merge into one edge. A directed graph splits links
 * by direction. Layout rules drop ordered ends and set shadow ends and their neighbours aside as
 * items to avoid.
 */
using System.Linq;
using i2.Notebook.Internal.Models;
using i2.Notebook.NuGraph.Extensions;
using i2.NuGraph.Charts;
using Interop.i2NotebookData;
using Xunit;

public class GraphPopulatorTests
{
    [Fact]
    public void GroupsEndsAndMergesLinksBetweenTwoVertices()
    {
        var chart = new LNChart6();
        LNEnd a = TestCharts.End(chart, 1, 0, 0), b = TestCharts.End(chart, 2, 100, 0);
        LNEnd c = TestCharts.End(chart, 3, 0, 100), d = TestCharts.End(chart, 4, 50, 100);
        chart.AddGroup(c, d);
        chart.AddLink(10, a, b, LinkDirection.AtoB);
        // Though its direction differs from link 10, it joins the same pair of ends, so both merge
        // into one edge.
        chart.AddLink(11, b, a, LinkDirection.None);   // the other way round, same pair
        chart.AddLink(12, a, c, LinkDirection.None);
        // d belongs to the group of c and d, so this link joins the same two vertices as link 12
        // and merges with it.
        chart.AddLink(13, d, a, LinkDirection.None);   // to the same group
        // Both ends map to the one group vertex, so no edge is expected from this link.
        chart.AddLink(14, c, d, LinkDirection.None);   // inside the group

        var populator = TestCharts.Populate(chart, false);
        var graph = populator.VisitedGraph;

        Assert.Equal(new[] { new[] { 1 }, new[] { 2 }, new[] { 3, 4 } }, graph.Vertices.Select(TestCharts.Ids));
        Assert.Equal(new[] { new[] { 10, 11 }, new[] { 12, 13 } }, graph.Edges.Select(TestCharts.LinkIds));
        Assert.Same(populator.ChartModel, graph.ChartModel);
        Assert.False(populator.LayoutRules);
    }

    [Fact]
    public void DirectedGraphSplitsLinksByDirection()
    {
        var chart = new LNChart6();
        LNEnd a = TestCharts.End(chart, 1, 0, 0), b = TestCharts.End(chart, 2, 100, 0);
        chart.AddLink(10, a, b, LinkDirection.AtoB);
        chart.AddLink(11, a, b, LinkDirection.BtoA);
        chart.AddLink(12, a, b, LinkDirection.Both);
        // A Both link goes into each of the two edges, while AtoB and BtoA links go into one edge
        // each.
        var graph = new DirectedChartGraph(ManagedChartUtilities.GetChartModel(chart));

        new ChartGroupedGraphPopulator<DirectedChartGraph>(chart, graph).Compute();

        var edges = graph.Edges.ToList();
        Assert.Equal(2, edges.Count);
        Assert.Equal(new[] { 1, 2 }, new[] { edges[0].Vertex1, edges[0].Vertex2 }.Select(v => v.ChartEndModel.ItemId));
        Assert.Equal(new[] { 10, 12 }, TestCharts.LinkIds(edges[0]));
        Assert.Equal(new[] { 2, 1 }, new[] { edges[1].Vertex1, edges[1].Vertex2 }.Select(v => v.ChartEndModel.ItemId));
        Assert.Equal(new[] { 11, 12 }, TestCharts.LinkIds(edges[1]));
    }

    [Fact]
    public void LayoutRulesIgnoreHiddenAndOrderedEndsAndAvoidShadows()
    {
        var chart = new LNChart6();
        LNEnd plain = TestCharts.End(chart, 1, 0, 0);
        LNEnd hidden = TestCharts.End(chart, 2, 0, 0);
        LNEnd ordered = TestCharts.End(chart, 3, 0, 0);
        LNEnd shadow = TestCharts.End(chart, 4, 0, 0);
        LNEnd nextToShadow = TestCharts.End(chart, 5, 0, 0);
        LNEnd hiddenShadow = TestCharts.End(chart, 6, 0, 0);
        LNEnd nextToHiddenShadow = TestCharts.End(chart, 7, 0, 0);
        LNEnd hiddenLinkToShadow = TestCharts.End(chart, 8, 0, 0);
        hidden.Model.IsVisible = false;
        ordered.Model.IsOrdered = true;
        shadow.Model.Representation = Representation.Shadow;
        hiddenShadow.Model.Representation = Representation.Shadow;
        hiddenShadow.Model.IsVisible = false;
        chart.AddLink(10, nextToShadow, shadow, LinkDirection.None);
        chart.AddLink(11, hiddenShadow, nextToHiddenShadow, LinkDirection.None);
        chart.AddLink(12, hiddenLinkToShadow, shadow, LinkDirection.None).Model.IsVisible = false;
        chart.AddLink(13, plain, hidden, LinkDirection.None);

        // With rules, hidden end 2 and ordered end 3 are dropped. Shadow 4 and end 5, linked to it
        // by a visible link, go to AvoidItems. Hidden shadow 6 is dropped rather than avoided, so
        // its neighbour 7 stays, and 8 stays because its link to the shadow is hidden.
        var withRules = TestCharts.Populate(chart, true);
        Assert.Equal(new[] { 1, 7, 8 }, withRules.VisitedGraph.Vertices.Select(v => v.ChartEndModel.ItemId));
        Assert.Equal(new[] { 4, 5 }, withRules.AvoidItems.Select(e => e.ItemId));
        Assert.Empty(withRules.VisitedGraph.Edges);   // the only links left join avoided or ignored ends

        // Without rules, ordered end 3 and shadow 4 and its neighbour 5 stay as vertices, but
        // hidden ends 2 and 6 are still left out. Links 11 and 13 go with them, while hidden link
        // 12 is kept.
        var withoutRules = TestCharts.Populate(chart, false);
        Assert.Equal(new[] { 1, 3, 4, 5, 7, 8 }, withoutRules.VisitedGraph.Vertices.Select(v => v.ChartEndModel.ItemId));
        Assert.Empty(withoutRules.AvoidItems);
        Assert.Equal(new[] { new[] { 10 }, new[] { 12 } }, withoutRules.VisitedGraph.Edges.Select(TestCharts.LinkIds));
    }
}
