using System.Collections.Generic;
using System.Windows;
using i2.Notebook.Internal.Models;
using i2.NuGraph.Charts;
using i2.NuGraph.Layout;

namespace i2.Notebook.NuGraph.Extensions
{
  /// <summary>
  /// EdgeModel created as a proxy for a combination of grouped LinkModels. 
  /// </summary>
  /// <remarks>
  /// The ChartGroupedGraphPopulator will create a ChartGroupedEdge for a combination of LinkModels
  /// that have the same source and target EndModels. This ChartGroupedEdge will then contain all 
  /// LinkModels found, allowing them to be aggregated or grouped together.
  /// </remarks>
  public class ChartGroupedEdge : ChartEdge
  {
    /// <summary>
    /// Create a ChartGroupedEdge from two ChartGroupedVertexes.
    /// </summary>
    /// <param name="v1">Source-end vertex.</param>
    /// <param name="v2">Target-end vertex.</param>
    /// <param name="link">The LinkModel from which the link endpoints come.</param>
    public ChartGroupedEdge(ChartGroupedVertex v1, ChartGroupedVertex v2, LinkModel link) : base(v1, v2, link)
    {
      // The constructing link is always the first entry, so GetLinks never yields an empty
      // sequence and its first link is the one the edge's ends come from.
      mLinks.Add(link);
    }

    /// <summary>
    /// LinkModels that make up this edge.
    /// </summary>
    private List<LinkModel> mLinks = new List<LinkModel>();

    /// <summary>
    /// Add a LinkModel to this "edge" in this arrangement of elements.
    /// </summary>
    /// <param name="link">The link to aggregate into this.</param>
    public void AddLink(LinkModel link)
    {
      // Duplicates are not checked; each call adds another entry in call order.
      mLinks.Add(link);
    }

    /// <summary>
    /// Getter for mLinks, enumerated one by one.
    /// </summary>
    /// <returns>The LinkModels for this arrangement of elements.</returns>
    public IEnumerable<LinkModel> GetLinks()
    {
      // Yields lazily, so adding links while a caller is still enumerating makes the list
      // enumerator throw.
      foreach (LinkModel link in mLinks)
      {
        yield return link;
      }
    }
  }
}
