using i2.NuGraph.Charts;
using i2.NuGraph.Concepts;
using i2.NuGraph.Layout;
using i2.NuGraph.Layout.Algorithms;
using Interop.i2NotebookData;

namespace i2.Notebook.NuGraph.Extensions
{
  /// <summary>
  /// Renders a layout of grouped vertices back onto the chart.
  /// </summary>
  /// <typeparam name="TGraph">TGraph.</typeparam>
  /// <typeparam name="TLayoutAlgorithm">TLayoutAlgorithm.</typeparam>
  public class ChartGroupedLayoutRenderer<TGraph, TLayoutAlgorithm> : ChartLayoutRenderer<TGraph, TLayoutAlgorithm>
        where TGraph : IChartGraph, IVertexListGraph<ChartVertex, ChartEdge>, IEdgeListGraph<ChartVertex, ChartEdge>
        where TLayoutAlgorithm : LayoutAlgorithmBase<TGraph, ChartVertex, ChartEdge>
  {
    /// <summary>
    /// Initializes a new instance of the ChartGroupedLayoutRenderer class.
    /// </summary>
    /// <param name="chart">The chart to render onto.</param>
    /// <param name="algorithm">The layout algorithm.</param>
    public ChartGroupedLayoutRenderer(LNChart chart, TLayoutAlgorithm algorithm) : base(chart, algorithm) { }

    /// <summary>
    /// Draw the vertex.
    /// </summary>
    /// <param name="v">ChartVertex.</param>
    /// <param name="layout">Layout.</param>
    protected override void DrawVertex(ChartVertex v, Layout<ChartVertex, ChartEdge> layout)
    {
      // Move the ChartVertex.
      ((ChartGroupedVertex)v).MoveTo(layout.Geometry(v));
    }
  }
}
