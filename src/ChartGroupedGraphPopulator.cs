using System;
using System.Collections.Generic;
using i2.Notebook.Internal.Models;
using i2.NuGraph.Algorithms;
using i2.NuGraph.Charts;
using i2.NuGraph.Concepts;
using Interop.i2NotebookData;

namespace i2.Notebook.NuGraph.Extensions
{
  /// <summary>
  /// A ChartGroupedGraphPopulator is a part of, auto-layout using NuGraph. Specifically,
  /// it populates a grouped graph, from the ChartModel, ready for layout.
  /// </summary>
  public sealed partial class ChartGroupedGraphPopulator<TGraph> : AlgorithmBase<TGraph, ChartVertex, ChartEdge>
        where TGraph : IChartGraph, IMutableGraph<ChartVertex, ChartEdge>
  {
    // Original ChartModel used to create the NuGraph.
    private IChartModel chartModel;
    // Whether or not this ChartGroupedGraphPopulator is handling layout rules.
    private bool layoutRules;
    // All vertices to be avoided.
    private List<ChartGroupedVertex> avoidItems;
    // LNChart that this NuGraph is being created from.
    private LNChart6 mChart;

    /// <summary>
    /// Getter for chartModel.
    /// </summary>
    public IChartModel ChartModel
    {
      get { return this.chartModel; }
    }

    /// <summary>
    /// Getter for layoutRules.
    /// </summary>
    public bool LayoutRules
    {
      get { return this.layoutRules; }
    }

    /// <summary>
    /// Getter for avoidItems, returned as the EndModels they represent.
    /// </summary>
    public List<EndModel> AvoidItems
    {
      get
      {
        // Results as list of EndModels.
        List<EndModel> results = new List<EndModel>();
        // For every avoid node in avoidItems, add all the EndModels it represents to the results list.
        foreach (ChartGroupedVertex cgv in this.avoidItems)
        {
          results.AddRange(cgv.Ends);
        }
        return results;
      }
    }

    /// <summary>
    /// Create a ChartGroupedGraphPopulator from the visited graph representation of a chart.
    /// </summary>
    /// <param name="chart">The chart being laid out.</param>
    /// <param name="visitedGraph">Graph representation of a chart.</param>
    public ChartGroupedGraphPopulator(LNChart6 chart, TGraph visitedGraph) : this(chart, visitedGraph, false) { }

    /// <summary>
    /// Create a ChartGroupedGraphPopulator from the visited graph representation of a chart.
    /// </summary>
    /// <param name="chart">The chart being laid out.</param>
    /// <param name="visitedGraph">Graph representation of a chart.</param>
    /// <param name="layoutRules">Whether layout rules are handled.</param>
    public ChartGroupedGraphPopulator(LNChart6 chart, TGraph visitedGraph, bool layoutRules) : base(visitedGraph)
    {
      this.chartModel = visitedGraph.ChartModel;
      this.layoutRules = layoutRules;
      this.avoidItems = new List<ChartGroupedVertex>();
      this.mChart = chart;
    }

    /// <summary>
    /// Populates the visited graph: one ChartGroupedVertex per end, or per group of ends, then the
    /// ChartGroupedEdges between them.
    /// </summary>
    protected override void InternalCompute()
    {
      // EndModel to ChartGroupedVertex mapping, also for ends whose group another vertex stands for.
      Dictionary<EndModel, ChartGroupedVertex> endToVertex = new Dictionary<EndModel, ChartGroupedVertex>();
      // LNGroup to the ChartGroupedVertex, of the first end met, that stands for the whole group.
      Dictionary<LNGroup, ChartGroupedVertex> groupToVertex = new Dictionary<LNGroup, ChartGroupedVertex>();
      foreach (EndModel endModel in this.chartModel.Ends)
      {
        // Without layout rules, every visible end is added.
        VertexAction action = this.layoutRules ? this.LayoutVertexAction(endModel)
          : (endModel.IsVisible ? VertexAction.Add : VertexAction.Ignore);
        if (action == VertexAction.Ignore)
          continue;
        ChartGroupedVertex cgv = new ChartGroupedVertex(this.mChart, endModel);
        if (action == VertexAction.Avoid)
        {
          this.avoidItems.Add(cgv);
          continue;
        }
        endToVertex.Add(endModel, cgv);
        if (!cgv.IsGrouped)
          this.VisitedGraph.AddVertex(cgv);
        else if (!groupToVertex.ContainsKey(cgv.Group))
        {
          groupToVertex.Add(cgv.Group, cgv);
          this.VisitedGraph.AddVertex(cgv);
        }
      }
      this.CreateEdges(this.VisitedGraph.IsDirected, endToVertex, groupToVertex);
    }

    /// <summary>
    /// Determines whether an EndModel should be ignored, avoided, or added to the layout set.
    /// </summary>
    /// <param name="endModel">An EndModel to determine the disposition of.</param>
    /// <returns>Whether the EndModel should be <c>"Added", "Avoided", or "Ignored"</c> during layout.</returns>
    private VertexAction LayoutVertexAction(EndModel endModel)
    {
      // If this end is not visible, we will ignore it in layout.
      if (!endModel.IsVisible)
        return VertexAction.Ignore;
      // If this end is a shadow, we will avoid it in layout.
      if (endModel.Representation == Representation.Shadow)
        return VertexAction.Avoid;
      // If this end is linked to a shadow, we will avoid it in layout.
      foreach (LinkModel link in endModel.Links)
      {
        if (link.IsVisible)
        {
          // A link is taken to join this end to one other end; whichever side is not this end is
          // the remote end.
          EndModel remoteEnd = (endModel == link.EndA) ? link.EndB : link.EndA;
          // Invisible shadows do not count, so a hidden shadow never forces its neighbours to be
          // avoided.
          if (remoteEnd.IsVisible && remoteEnd.Representation == Representation.Shadow)
            return VertexAction.Avoid;
        }
      }
      // If this end is a part of an ordered group, we will ignore it in layout.
      if (endModel.IsOrdered)
        return VertexAction.Ignore;

      // In this case, all links to shadows have been handled, and our EndModel can be laid out normally.
      return VertexAction.Add;
    }

    /// <summary>
    /// Gets how many consecutive LinkModels have the same EndA and EndB.
    /// </summary>
    /// <param name="k">Index to begin counting from.</param>
    /// <param name="links">List of LinkModels to check EndA and EndB on.</param>
    /// <returns>Number of consecutive LinkModels that have the same EndA and EndB.</returns>
    private int GetRunLength(int k, List<LinkModel> links)
    {
      // Precondition: k must be a valid index; the result is always at least 1, so callers that
      // advance by it always make progress.
      LinkModel model1 = links[k];
      int i = k + 1;
      while (i < links.Count)
      {
        LinkModel model2 = links[i];
        // Only adjacent links are compared, so runs are found only when the list keeps links with
        // the same EndA and EndB next to each other. For ends A,A,B starting at 0, the result is
        // 2.
        if ((model2.EndA != model1.EndA) || (model2.EndB != model1.EndB))
          return i - k;
        ++i;
      }
      // The run reached the end of the list, e.g. 5 links with k = 3 gives 2.
      return links.Count - k;
    }

    /// <summary>
    /// What an EndModel should do with a ChartGroupedVertex during layout:
    /// Add it, Avoid it, or Ignore it.
    /// </summary>
    private enum VertexAction
    {
      /// <summary>
      /// Add the ChartGroupedVertex.
      /// </summary>
      Add,
      /// <summary>
      /// Avoid the ChartGroupedVertex.
      /// </summary>
      Avoid,
      /// <summary>
      /// Ignore the ChartGroupedVertex.
      /// </summary>
      Ignore
    }

    /// <summary>
    /// Create ChartGroupedEdges between the ChartGroupedVertexes joined by links.
    /// </summary>
    /// <param name="directed">Whether this graph is meant to be directed.</param>
    /// <param name="endToVertex">EndModel to ChartGroupedVertex mapping.</param>
    /// <param name="groupToVertex">LNGroup to ChartGroupedVertex mapping.</param>
    private void CreateEdges(bool directed, Dictionary<EndModel, ChartGroupedVertex> endToVertex, Dictionary<LNGroup, ChartGroupedVertex> groupToVertex)
    {
      // Get and store Links.
      List<LinkModel> links = ManagedChartUtilities.GetLinkModels(this.chartModel, true);
      // Maps a source vertex and a target vertex to the ChartGroupedEdge that aggregates
      // the LinkModels between them.
      Dictionary<ChartGroupedVertex, Dictionary<ChartGroupedVertex, ChartGroupedEdge>> edgeLookup = new Dictionary<ChartGroupedVertex, Dictionary<ChartGroupedVertex, ChartGroupedEdge>>();
      // For every run of LinkModels through the links container...
      int startIndex = 0;
      // Every branch advances startIndex by the run length, including runs whose ends have no
      // vertex, so each link is visited once.
      while (startIndex < links.Count)
      {
        // Fetch the ChartGroupedVertices associated with this LinkModel, mapped from TKeys to TValues from a dictionary.
        ChartGroupedVertex v1;
        // TryGetValue leaves v1 null when the end has no vertex, for example an ignored end; such
        // runs add no edge.
        endToVertex.TryGetValue(links[startIndex].EndA, out v1);
        ChartGroupedVertex v2;
        endToVertex.TryGetValue(links[startIndex].EndB, out v2);
        // Get the number of consecutive links that share the same EndA and EndB as this one.
        int count = this.GetRunLength(startIndex, links);
        // If both ends map to a vertex...
        if (v1 != null && v2 != null)
        {
          // If a vertex is grouped, use the vertex that represents its group instead.
          if (v1.IsGrouped)
          {
            // groupToVertex must hold an entry for every group met here, or the indexer throws
            // KeyNotFoundException.
            v1 = groupToVertex[v1.Group];
          }
          if (v2.IsGrouped)
          {
            v2 = groupToVertex[v2.Group];
          }
          // If both ends map to the same vertex, these links lie within one group and are skipped.
          if (v1 == v2)
          {
            // Links inside one group would become self-loops on the group's vertex, so the whole
            // run is dropped.
            startIndex += count;
            continue;
          }
          // For every one of these links, update the aggregation mappings.
          for (int index = 0; index < count; ++index)
          {
            // The current link to look at.
            LinkModel link = links[startIndex + index];
            // Add the v1 to v2 edge, unless the graph is directed and the link only points from B to A.
            if (!directed || link.Direction != LinkDirection.BtoA)
              this.AddEdgeIfNecessary(link, v1, v2, directed, edgeLookup);
            // In a directed graph, add the v2 to v1 edge, unless the link only points from A to B.
            if (directed && link.Direction != LinkDirection.AtoB)
              this.AddEdgeIfNecessary(link, v2, v1, true, edgeLookup);
          }
        }
        // Adjust the startIndex of this iterator.
        startIndex += count;
      }
    }

    /// <summary>
    /// Adds the link to the edge from v1 to v2 (or, when not directed, from v2 to v1), or creates
    /// that edge in the visited graph when there is none yet.
    /// </summary>
    /// <param name="link">The link to aggregate.</param>
    /// <param name="v1">Source vertex.</param>
    /// <param name="v2">Target vertex.</param>
    /// <param name="directed">Whether edges have a direction.</param>
    /// <param name="edgeLookup">Source and target vertex to the edge between them.</param>
    private void AddEdgeIfNecessary(LinkModel link, ChartGroupedVertex v1, ChartGroupedVertex v2, bool directed, Dictionary<ChartGroupedVertex, Dictionary<ChartGroupedVertex, ChartGroupedEdge>> edgeLookup)
    {
      Dictionary<ChartGroupedVertex, ChartGroupedEdge> targets;
      ChartGroupedEdge edge = null;
      if (edgeLookup.TryGetValue(v1, out targets))
        targets.TryGetValue(v2, out edge);
      if (edge == null && !directed && edgeLookup.TryGetValue(v2, out targets))
        targets.TryGetValue(v1, out edge);
      if (edge != null)
      {
        edge.AddLink(link);
        return;
      }
      edge = new ChartGroupedEdge(v1, v2, link);
      this.VisitedGraph.AddEdge(edge);
      if (!edgeLookup.TryGetValue(v1, out targets))
      {
        targets = new Dictionary<ChartGroupedVertex, ChartGroupedEdge>();
        edgeLookup.Add(v1, targets);
      }
      targets.Add(v2, edge);
    }
  }
}
