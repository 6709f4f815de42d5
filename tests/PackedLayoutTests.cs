/*
 * Packs the connected components of small charts with the packed component layout and checks where
 * their boxes land. Pack runs the host's order of steps: populate the graph, seed the layout from
 * the chart, find the components, compute the packing from Origin and render it back to the chart.
 * It then returns one bounding box per component, indexed by component number. Each test changes
 * one packing option and asserts on those boxes, mostly through AssertPacked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using i2.Notebook.Internal.Models;
using i2.Notebook.NuGraph.Extensions;
using i2.NuGraph.Algorithms.Component;
using i2.NuGraph.Charts;
using Interop.i2NotebookData;
using Xunit;

public class PackedLayoutTests
{
    /// <summary>
    /// This is the smallest gap AssertPacked accepts between any two boxes; the tests that call it
    /// leave the algorithm's own Offset as it is.
    /// </summary>
    const double Offset = 40;
    static readonly Point Origin = new Point(1000, 2000);

    /// <summary>
    /// Two primaries, a row of three ends (0) and a column of two (1), and three singletons (2-4).
    /// </summary>
    static LNChart6 Chart()
    {
        var chart = new LNChart6();
        LNEnd a = TestCharts.End(chart, 1, 0, 0), b = TestCharts.End(chart, 2, 50, 0), c = TestCharts.End(chart, 3, 100, 0);
        LNEnd d = TestCharts.End(chart, 4, 300, 0), e = TestCharts.End(chart, 5, 300, 200);
        TestCharts.End(chart, 6, 0, 500);
        TestCharts.End(chart, 7, 90, 500);
        TestCharts.End(chart, 8, 500, 500);
        chart.AddLink(10, a, b, LinkDirection.None);
        chart.AddLink(11, b, c, LinkDirection.None);
        chart.AddLink(12, d, e, LinkDirection.None).AddCorner(330, 100);
        return chart;
    }

    /// <summary>Lays the chart out as the host does and returns each component's box.</summary>
    static List<Rect> Pack(LNChart6 chart, Action<PackedComponentLayoutAlgorithm<UndirectedChartGraph, ChartVertex, ChartEdge>> configure)
    {
        // Passing true to Populate turns on the populator's layout rules.
        var graph = TestCharts.Populate(chart, true).VisitedGraph;
        var layout = TestCharts.LayOut(chart, graph);
        var components = new ConnectedComponentsAlgorithm<UndirectedChartGraph, ChartVertex, ChartEdge>(graph);
        components.Compute();
        var algorithm = new PackedComponentLayoutAlgorithm<UndirectedChartGraph, ChartVertex, ChartEdge>(
            graph, layout, components.VertexComponent, ExtensionMethods.CompareChartVerticesByTypeAndLabelEnhanced);
        algorithm.Origin = Origin;
        // The configure callback runs after Origin is set and before Compute, so a test's options
        // take effect in the packing.
        configure(algorithm);
        algorithm.Compute();
        // Rendering writes the packed positions back into the chart, which is why the standard
        // tiling test can check chart.Ends afterwards.
        new ChartGroupedLayoutRenderer<UndirectedChartGraph, PackedComponentLayoutAlgorithm<UndirectedChartGraph, ChartVertex, ChartEdge>>(chart, algorithm).Render();

        var boxes = new List<Rect>();
        for (int k = 0; k < components.ComponentCount; k++)
        {
            // Edges are picked by Vertex1 alone because both ends of an edge lie in the same
            // component, so link corners count toward that component's box.
            boxes.Add(layout.BoundingBox(graph.Vertices.Where(v => components.VertexComponent(v) == k),
                graph.Edges.Where(ed => components.VertexComponent(ed.Vertex1) == k)));
        }
        return boxes;
    }

    /// <summary>Every box finite, the top-left most at the Origin, and any two at least Offset apart.</summary>
    static void AssertPacked(List<Rect> boxes)
    {
        Assert.All(boxes, b => Assert.True(!double.IsNaN(b.Width) && !double.IsInfinity(b.Right) && !double.IsInfinity(b.Bottom)));
        Assert.Equal(Origin.X, boxes.Min(b => b.Left), 6);
        Assert.Equal(Origin.Y, boxes.Min(b => b.Top), 6);
        for (int i = 0; i < boxes.Count; i++)
        {
            for (int j = i + 1; j < boxes.Count; j++)
            {
                Rect a = boxes[i], b = boxes[j];
                // Two boxes are apart if they are separated along either axis. For example, with
                // a.Right 120 and b.Left 170 the horizontal term is 50, and the overlapping
                // vertical terms are negative, so the gap is 50.
                double gap = Math.Max(Math.Max(b.Left - a.Right, a.Left - b.Right), Math.Max(b.Top - a.Bottom, a.Top - b.Bottom));
                Assert.True(gap >= Offset - 1e-6, "components " + i + " and " + j + " are " + gap + " apart");
            }
        }
    }

    [Fact]
    public void StandardTilingPacksComponentsApartFromTheOrigin()
    {
        var chart = Chart();
        var boxes = Pack(chart, a => a.SingletonFormat = SingletonFormat.Standard);

        AssertPacked(boxes);
        Assert.Equal(Origin, boxes[0].TopLeft);   // the largest component comes first
        Assert.All(chart.Ends, e => Assert.True(e.X >= Origin.X && e.Y >= Origin.Y));
    }

    [Fact]
    public void SingleRowPutsComponentsSideBySideLargestFirst()
    {
        var boxes = Pack(Chart(), a => a.SingleRow = true);

        AssertPacked(boxes);
        Assert.All(boxes, b => Assert.Equal(Origin.Y, b.Top, 6));
        // Sorting the indices by Left must give 0 to 4, so from left to right the boxes follow
        // component order.
        Assert.Equal(Enumerable.Range(0, 5), boxes.Select((b, i) => i).OrderBy(i => boxes[i].Left));
    }

    [Fact]
    public void BorderKeepsSingletonsOutsideThePrimaryBlock()
    {
        var boxes = Pack(Chart(), a => a.SingletonFormat = SingletonFormat.Border);

        AssertPacked(boxes);
        Rect primaries = Rect.Union(boxes[0], boxes[1]);
        // Each singleton box must miss the union of the two primary boxes entirely, not just each
        // box on its own.
        Assert.All(boxes.Skip(2), s => Assert.False(s.IntersectsWith(primaries)));
    }

    [Fact]
    public void BaselinePutsSingletonsBelowThePrimaries()
    {
        // AssertPacked is not used here because this Offset of 10 is below the 40 it demands, so
        // only the 10 gap below the primaries is checked.
        var boxes = Pack(Chart(), a => a.Offset = 10);   // Baseline is the default format

        double bottom = Math.Max(boxes[0].Bottom, boxes[1].Bottom);
        Assert.All(boxes.Skip(2), s => Assert.True(s.Top >= bottom + 10 - 1e-6));
        Assert.Equal(Origin.X, boxes.Min(b => b.Left), 6);
    }

    [Fact]
    public void OrderByHeightPutsTheTallestComponentFirst()
    {
        Assert.Equal(Origin, Pack(Chart(), a => { })[0].TopLeft);
        // The row of three ends is 120 wide by 10 tall, and the column of two ends is 210 tall.
        // Ordering by height therefore moves component 1 to the Origin.
        Assert.Equal(Origin, Pack(Chart(), a => a.OrderByHeight = true)[1].TopLeft);
    }

    [Fact]
    public void AutoAlignTurnsComponentsLevelOrUpright()
    {
        // The diagonal chain's box starts about 220 by 210, so it meets neither ratio test until
        // AutoAlign turns it. With ratio 1 it must end up level, and with ratio 0.5 upright.
        foreach (double aspectRatio in new[] { 1.0, 0.5 })
        {
            var chart = new LNChart6();
            LNEnd a = TestCharts.End(chart, 1, 0, 0), b = TestCharts.End(chart, 2, 100, 100), c = TestCharts.End(chart, 3, 200, 200);
            chart.AddLink(10, a, b, LinkDirection.None);
            chart.AddLink(11, b, c, LinkDirection.None);

            Rect box = Pack(chart, p => { p.AutoAlign = true; p.AspectRatio = aspectRatio; })[0];

            Assert.Equal(Origin, box.TopLeft);
            if (aspectRatio < 1)
                Assert.True(box.Height > 5 * box.Width, "upright: " + box);
            else
                Assert.True(box.Width > 5 * box.Height, "level: " + box);
        }
    }
}
