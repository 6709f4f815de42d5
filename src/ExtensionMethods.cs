using System;
using System.Collections.Generic;
using System.Windows;
using i2.Notebook.Internal.Models;
using i2.NuGraph.Charts;
using i2.NuGraph.Concepts;
using i2.NuGraph.Layout;
using i2.NuGraph.Layout.Algorithms;

namespace i2.Notebook.NuGraph.Extensions
{
  /// <summary>
  /// Extensible methods to help with auto-layout in NuGraph.
  /// </summary>
  public static class ExtensionMethods
  {
    /// <summary>
    /// Translate all specified vertices and edges created on a graph in their positions according to a specified vector.
    /// </summary>
    /// <typeparam name="TVertex">TVertex.</typeparam>
    /// <typeparam name="TEdge">TEdge.</typeparam>
    /// <param name="layout">Layout.</param>
    /// <param name="vertices">List of ChartVertexes.</param>
    /// <param name="edges">List of ChartEdges.</param>
    /// <param name="delta">Amount of vector shift.</param>
    public static void Translate<TVertex, TEdge>(this Layout<TVertex, TEdge> layout, IEnumerable<TVertex> vertices, IEnumerable<TEdge> edges, Vector delta) where TEdge : IEdge<TVertex>
    {
      // For all vertices in container...
      foreach (TVertex v in vertices)
      {
        // Fetch VertexGeometry.
        VertexGeometry vertexGeometry = layout[v];
        // Position is reassigned because Add returns a new point rather than changing the stored
        // one.
        vertexGeometry.Position = vertexGeometry.Position.Add(delta);
      }
      // For all edges in container...
      foreach (TEdge e in edges)
      {
        // Fetch EdgeGeometry.
        EdgeGeometry edgeGeometry = layout[e];
        // For every control point on the EdgeGeometry...
        for (int index = 0; index < edgeGeometry.ControlPointCount; ++index)
        {
          // Grab the point.
          Point controlPoint = edgeGeometry.GetControlPoint(index);
          // Set it.
          edgeGeometry.SetControlPoint(index, controlPoint.Add(delta));
        }
      }
    }

    /// <summary>
    /// Compares two ChartVertexes by representation, then type, then label, then item id.
    /// </summary>
    public static int CompareChartVerticesByTypeAndLabelEnhanced(ChartVertex vertexA, ChartVertex vertexB)
    {
      // The end models to compare.
      EndModel endModel1 = vertexA.ChartEndModel;
      EndModel endModel2 = vertexB.ChartEndModel;
      // First by representation.
      int d = ((int)endModel1.Representation) - ((int)endModel2.Representation);
      // Representation is compared by enum value; the subtraction cannot overflow for enum-sized
      // values.
      if (d == 0)
      {
        // Then by type.
        d = string.Compare(ManagedChartUtilities.GetTypeName(endModel1), ManagedChartUtilities.GetTypeName(endModel2), StringComparison.CurrentCultureIgnoreCase);
        // Type and label compare by current culture ignoring case, so the order can differ between
        // cultures.
        if (d == 0)
        {
          // Then by Label by comparing labels alphabetically.
          d = string.Compare(endModel1.Label, endModel2.Label, StringComparison.CurrentCultureIgnoreCase);
          if (d == 0)
          {
            // Then by Id, by comparing ItemId's.
            int value1 = (int)endModel1.ItemId;
            // The ItemId ties are compared explicitly instead of subtracted, which avoids int
            // overflow on large ids.
            int value2 = (int)endModel2.ItemId;
            if (value1 < value2)
              d = -1;
            else if (value1 > value2)
              d = 1;
          }
        }
      }
      return d;
    }
  }
}
