using System;
using System.Collections.Generic;
using System.Windows;
using i2.Notebook.Internal.Models;
using i2.NuGraph.Charts;
using i2.NuGraph.Concepts;
using i2.NuGraph.Layout;
using Interop.i2NotebookData;

namespace i2.Notebook.NuGraph.Extensions
{
  /// <summary>
  /// Singular representation of a group of elements.
  /// </summary>
  /// <remarks>
  /// For example, this will contain EndModel proxies for several EndModels that are grouped together by <c>LNGroupableItem.Group</c>.
  /// </remarks>
  public class ChartGroupedVertex : ChartVertex
  {
    // The reference that is available to us.
    private readonly LNGroupableItem mGroupableItem;
    // The chart end wrapped by this vertex.
    private readonly LNEnd mEnd;
    // The list of EndModels that are grouped under this container.
    private readonly List<EndModel> mSiblings = new List<EndModel>();

    /// <summary>
    /// Create a ChartGroupedVertex from a LNChart and an EndModel.
    /// </summary>
    /// <param name="chart">The LNChart underlying this EndModel.</param>
    /// <param name="end">The EndModel.</param>
    public ChartGroupedVertex(LNChart chart, EndModel end) : base(end)
    {
      // Store the LNEnd behind this EndModel.
      this.mEnd = ManagedChartUtilities.GetLNEnd(chart, base.ChartEndModel);
      // We have a LNGroupableItem so we can tell if this LNChart is in a grouping arrangement or not.
      this.mGroupableItem = this.mEnd;
      // If this EndModel is a part of a grouping arrangement...
      if (this.IsGrouped)
      {
        // Start by saying that IsSelected is false.
        this.IsSelected = false;
        // For every LNGroupableItem (LNEnd) within this group.
        foreach (object obj in this.mGroupableItem.SiblingMembers)
        {
          // Sibling members can include items that are not ends; those are skipped and add no
          // EndModel.
          LNEnd chartEnd = obj as LNEnd;
          if (chartEnd != null)
          {
            // If any of the LNEnds within are Select'ed, then this node overall is selected. Mirroring.
            if (chartEnd.Selected)
              this.IsSelected = true;
            // Store EndModels mapped to LNEnds by IDs.
            this.mSiblings.Add(this.ChartEndModel.ChartModel.Ends[new IntPtr(chartEnd.Id)]);
          }
        }
      }
      else
      {
        // If not grouped, just update with the normal ChartVertex IsSelected and add in the LNEnd and EndModel.
        this.IsSelected = base.IsSelected;
        // Ends is indexed by the end's Id as an IntPtr; a missing Id makes the lookup fail here.
        this.mSiblings.Add(this.ChartEndModel.ChartModel.Ends[new IntPtr(this.mEnd.Id)]);
      }
    }

    // Public getters.

    /// <summary>
    /// Returns whether then LNGroupableItem is grouped.
    /// </summary>
    public bool IsGrouped
    {
      // The vertex is built directly on its LNEnd, so grouping status always reflects the chart at
      // call time.
      get { return this.mGroupableItem.IsGrouped; }
    }

    /// <summary>
    /// Returns the LNGroup containing the LNGroupableItem.
    /// </summary>
    public LNGroup Group
    {
      get { return this.mGroupableItem.Group; }
    }

    /// <summary>
    /// Whether any of the ChartItemModels represented are selected.
    /// </summary>
    public bool IsSelected { get; private set; }

    /// <summary>
    /// Getter that returns the EndModels represented by this ChartGroupedVertex by a readonly IEnumerable.
    /// </summary>
    public IEnumerable<EndModel> Ends
    {
      // A read-only view over the live list, so callers cannot add to it but do see later
      // additions.
      get { return this.mSiblings.AsReadOnly(); }
    }

    /// <summary>
    /// Whether the first boolean attribute with the given name on the EndModels has the given value.
    /// </summary>
    /// <param name="attributeName">Name of attribute to look for.</param>
    /// <param name="value">Boolean value to look for.</param>
    /// <returns>True/False, based on whether attributeName and value match the first such attribute found in mSiblings.</returns>
    public bool MatchesAttribute(string attributeName, bool value)
    {
      // For every EndModel in mSiblings.
      foreach (EndModel endModel in this.Ends)
      {
        // For every attribute on the EndModel, see if they are equivalent to the given params.
        foreach (AttributeInstanceModel instance in endModel.AttributeInstances)
        {
          // Only the first bool attribute with this name on the first end that has one decides;
          // later ends are never checked.
          if (instance.AttributeClass.Name == attributeName && instance.AttributeClass.ValueType == typeof(bool))
            return (bool)instance.Value == value;
        }
      }
      // Not found
      return false;
    }

    /// <summary>
    /// Sets the geometry that will be used during NuGraph auto-layout.
    /// </summary>
    /// <param name="geometry">Geometry to set.</param>
    public void SetGeometry(VertexGeometry geometry)
    {
      // GetExtent fills these by reference; zeros stay if the call writes nothing.
      int x = 0, y = 0, width = 0, height = 0;
      // If grouped, get the extent from the group, otherwise from just the wrapped end.
      if (this.mGroupableItem.IsGrouped)
        this.mGroupableItem.Group.GetExtent(ref x, ref y, ref width, ref height);
      else
        this.mEnd.GetExtent(ref x, ref y, ref width, ref height);
      geometry.PositionX = x;
      geometry.PositionY = y;
      geometry.Width = width;
      geometry.Height = height;
    }

    /// <summary>
    /// Moves this ChartGroupedVertex via the geometry given by NuGraph.
    /// </summary>
    /// <param name="geometry">The geometry to move to.</param>
    public void MoveTo(VertexGeometry geometry)
    {
      // A group moves by its extent's top left, while a single end moves by its anchor point,
      // hence the offset below.
      if (this.mGroupableItem.IsGrouped)
        this.mGroupableItem.Group.Move((int)geometry.PositionX, (int)geometry.PositionY);
      else
      {
        // Get the top left coordinates (geometry.Position).
        Point pos = geometry.Position;
        // Get the delta of X and Y.
        int dx, dy;
        GetNodeDelta(this.mEnd, out dx, out dy);
        // Get the new coordinates.
        int x = (int)pos.X + dx;
        int y = (int)pos.Y + dy;
        // Move!
        this.mEnd.Move(x, y);
      }
    }

    /// <summary>
    /// Calculates the offset of the end's position from the top left of its extent.
    /// </summary>
    /// <param name="chartEnd">The LNEnd to determine offset for.</param>
    /// <param name="dx">Change in X.</param>
    /// <param name="dy">Change in Y.</param>
    private void GetNodeDelta(LNEnd chartEnd, out int dx, out int dy)
    {
      int x = chartEnd.X;
      int y = chartEnd.Y;
      int x1 = 0, y1 = 0, w = 0, h = 0;
      chartEnd.GetExtent(ref x1, ref y1, ref w, ref h);
      dx = x - x1;
      dy = y - y1;
    }
  }
}
