using System.Collections.Generic;
using System.Linq;
using i2.Notebook.Internal.Models;
using i2.Notebook.NuGraph.Extensions;
using i2.NuGraph.Charts;
using i2.NuGraph.Layout;
using Interop.i2NotebookData;

/// <summary>
/// Builds stand-in charts and joins the project's classes over them as the host does.
/// </summary>
static class TestCharts
{
    /// <summary>An end with its extent at x, y, 20 by 10, and its anchor 5, 5 inside it.</summary>
    public static LNEnd End(LNChart chart, int id, int x, int y)
    {
        return chart.AddEnd(id, "Person", "E" + id, x + 5, y + 5, x, y, 20, 10);
    }

    /// <summary>End 1, and the group of ends 3 and 4 below it, joined by link 10 with a corner at 30, 40.</summary>
    public static LNChart6 EndAndGroup(out LNEnd a, out LNEnd c, out LNEnd d, out LNLink link)
    {
        var chart = new LNChart6();
        a = End(chart, 1, 0, 0);
        c = End(chart, 3, 0, 100);
        d = End(chart, 4, 50, 120);
        chart.AddGroup(c, d);
        link = chart.AddLink(10, a, c, LinkDirection.None);
        link.AddCorner(30, 40);
        return chart;
    }

    public static ChartGroupedGraphPopulator<UndirectedChartGraph> Populate(LNChart6 chart, bool layoutRules)
    {
        var graph = new UndirectedChartGraph(ManagedChartUtilities.GetChartModel(chart));
        var populator = new ChartGroupedGraphPopulator<UndirectedChartGraph>(chart, graph, layoutRules);
        populator.Compute();
        return populator;
    }

    public static Layout<ChartVertex, ChartEdge> LayOut(LNChart chart, UndirectedChartGraph graph)
    {
        var layout = new Layout<ChartVertex, ChartEdge>();
        new ChartGroupedLayoutPopulator<UndirectedChartGraph>(chart, graph, layout).Compute();
        return layout;
    }

    /// <summary>The ids of the ends a vertex stands for.</summary>
    public static int[] Ids(ChartVertex v)
    {
        return ((ChartGroupedVertex)v).Ends.Select(e => e.ItemId).ToArray();
    }

    /// <summary>The ids of the links an edge stands for.</summary>
    public static int[] LinkIds(ChartEdge e)
    {
        return ((ChartGroupedEdge)e).GetLinks().Select(l => l.ItemId).ToArray();
    }

    public static List<int[]> Corners(LNLink link)
    {
        var corners = new List<int[]>();
        for (int i = 0; i < link.CornerCount; i++)
            corners.Add(new[] { link.get_Corner(i).X, link.get_Corner(i).Y });
        return corners;
    }
}

/// <summary>A directed chart graph, for splitting links by direction.</summary>
class DirectedChartGraph : VertexAndEdgeListGraph<ChartVertex, ChartEdge>, IChartGraph
{
    public DirectedChartGraph(IChartModel chartModel) : base(true) { ChartModel = chartModel; }
    public IChartModel ChartModel { get; private set; }
}
