using System;
using System.Collections.Generic;
using System.Windows;
using i2.Notebook.Internal.Models;
using i2.NuGraph.Algorithms;
using i2.NuGraph.Charts;
using i2.NuGraph.Concepts;
using i2.NuGraph.Layout;
using Interop.i2NotebookData;

namespace i2.Notebook.NuGraph.Extensions
{
  /// <summary>
  /// A ChartGroupedLayoutPopulator is part of NuGraph auto-layout algorithm. Specifically,
  /// this is a class that adds pre-determined Geometry (x,y,w,h) to every ChartVertex and ChartEdge.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This class is a partial visit on the input graph.
  /// It populates VertexGeometry and EdgeGeometry.
  /// This is used in layout algorithms.
  /// </para>
  /// </remarks>
  public class ChartGroupedLayoutPopulator<TGraph> : AlgorithmBase<TGraph, ChartVertex, ChartEdge> where TGraph : IChartGraph, IVertexListGraph<ChartVertex, ChartEdge>, IEdgeListGraph<ChartVertex, ChartEdge>
  {
    // The chart and its model.
    LNChart chart;
    /// <summary>
    /// Taken from the chart in the constructor, so it always describes the same chart as the chart
    /// field.
    /// </summary>
    IChartModel chartModel;

    // The layout to populate.
    Layout<ChartVertex, ChartEdge> layout;

    /// <summary>
    /// Getter for LNChart.
    /// </summary>
    public LNChart Chart
    {
      get { return this.chart; }
    }

    /// <summary>
    /// Getter for IChartModel.
    /// </summary>
    public IChartModel ChartModel
    {
      get { return this.chartModel; }
    }

    /// <summary>
    /// Getter for layout.
    /// </summary>
    public Layout<ChartVertex, ChartEdge> Layout
    {
      get { return this.layout; }
    }

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    /// <param name="chart">The charts to visit.</param>
    /// <param name="visitedGraph">The visited graph.</param>
    /// <param name="layout">The layout to populate</param>
    public ChartGroupedLayoutPopulator(LNChart chart, TGraph visitedGraph, Layout<ChartVertex, ChartEdge> layout) : base(visitedGraph)
    {
      this.chart = chart;
      this.chartModel = ManagedChartUtilities.GetChartModel(chart);
      this.layout = layout;
    }

    /// <summary>
    /// The overrided running method.
    /// </summary>
    protected override void InternalCompute()
    {
      // Clear the layout.
      layout.Clear();

      // Build geometries.
      this.BuildVertexGeometries();
      // Edge geometry needs the vertex geometries to exist already, so this order must not change.
      this.BuildEdgeGeometries();
    }

    // Private methods:

    /// <summary>
    /// Builds the geometries of all vertices.
    /// </summary>
    private void BuildVertexGeometries()
    {
      // The graph to be visited.
      TGraph graph = this.VisitedGraph;

      // Add geometry.
      foreach (ChartGroupedVertex cgv in graph.Vertices)
      {
        // Add a geometry for the ChartVertex, cgv.
        layout.AddVertex(cgv);

        // And tell the ChartVertex, cgv, about its geometry.
        cgv.SetGeometry(layout.Geometry(cgv));
      }
    }

    /// <summary>
    /// Adds control points of edges. Must be called AFTER <see cref="BuildVertexGeometries"/> is executed.
    /// </summary>
    private void BuildEdgeGeometries()
    {
      // The graph to be visited.
      TGraph graph = this.VisitedGraph;

      // We can get the edges from the graph.
      foreach (ChartGroupedEdge cge in graph.Edges)
      {
        // Add an Edge to the layout.
        layout.AddEdge(cge);
        // And clear corresponding paths.
        layout.ClearEdgePath(cge);

        // Then, add the control points to Geometry.
        // That could be accessed by Layout<TVertex, TEdge>.Geometry(TEdge edge).

        List<LinkModel> links = new List<LinkModel>(cge.GetLinks());
        // Only the first link of a merged edge keeps its bend points; the rest are stripped on the
        // chart itself, not just in the layout.
        for (int i = 0; i < links.Count; i++)
        {
          LNLink link = ManagedChartUtilities.GetLNLink(chart, links[i]);
          // Every link after the first one loses all its corners.
          if (i > 0)
          {
            // Always deleting index 0 avoids skipping corners as the remaining ones shift down.
            while (link.CornerCount > 0)
              link.DeleteCorner(0);
            continue;
          }
          // Find whether the edge's source end is the link's first end.
          LNEnd sourceEnd = ManagedChartUtilities.GetLNEnd(chart, cge.Vertex1.ChartEndModel);
          // Reference equality relies on GetLNEnd returning the same wrapper instance as link.End1
          // for the same end.
          bool sourceIsEnd1 = Object.ReferenceEquals(sourceEnd, link.End1);
          // Clears again so a repeated pass over the first link cannot leave stale points.
          layout.ClearEdgePath(cge);
          // Copy the corners of the first link, in reverse order if the link runs from the edge's target.
          for (int j = 0; j < link.CornerCount; j++)
          {
            LNCorner corner = link.get_Corner(j);
            Point point = new Point(corner.X, corner.Y);
            // Inserting each corner at the front reverses the order, so points run from the edge's
            // source to its target. Corners c0,c1,c2 become c2,c1,c0.
            if (sourceIsEnd1)
              layout.AddControlPoint(cge, point);
            else
              layout.InsertControlPoint(cge, 0, point);
          }
        }
      }
    }
  }
}
