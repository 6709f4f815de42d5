using i2.Notebook;
using i2.NuGraph;
using i2.NuGraph.Charts;
using i2.NuGraph.Collections;
using i2.Notebook.Internal.Models;
using i2.NuGraph.Concepts;
using i2.NuGraph.Predicates;
using i2.NuGraph.Exceptions;
using i2.NuGraph.Representations;
using i2.NuGraph.Algorithms;


namespace i2.Notebook.NuGraph.Extensions
{
    /// <summary>
    /// A subgraph of items on a chart. Used for layout components.
    /// </summary>
    public class UndirectedChartSubGraph : UndirectedChartGraph
    {
        private int mFirstChartItemId;

        /// <summary>
        /// Initializes a new instance of the UndirectedChartSubGraph class.
        /// </summary>
        /// <param name="chartModel">The chart model.</param>
        public UndirectedChartSubGraph(IChartModel chartModel) : this(chartModel, 0)
        { }

        /// <summary>
        /// Initializes a new instance of the UndirectedChartSubGraph class.
        /// </summary>
        /// <param name="chartModel">The chart model.</param>
        /// <param name="chartItemId">The first chart item id in this subgraph.</param>
        public UndirectedChartSubGraph(IChartModel chartModel, int chartItemId) : base(chartModel)
        {
            mFirstChartItemId = chartItemId;
        }

        /// <summary>
        /// Add a vertex to the graph unless it belongs to another subgraph.
        /// </summary>
        /// <param name="v">The vertex to add to the graph.</param>
        /// <returns>Always true, also when the add is ignored due to belonging to another subgraph.</returns>
        public override bool AddVertex(ChartVertex v)
        {
            // Items with an id below the first chart item id belong to another subgraph and are
            // skipped. The cast throws InvalidCastException if the end model is not a
            // ChartItemModel.
            if (((ChartItemModel)v.ChartEndModel).ItemId >= mFirstChartItemId)
                base.AddVertex(v);
            return true;
        }

        /// <summary>
        /// Add an edge to the graph unless it belongs to another subgraph.
        /// </summary>
        /// <param name="e">The edge to add to the graph.</param>
        /// <returns>Always true, also when the add is ignored due to belonging to another subgraph.</returns>
        public override bool AddEdge(ChartEdge e)
        {
            // The link and both ends must be in range, so no edge is added whose vertex was
            // skipped. The base AddEdge would throw if an end vertex were missing.
            if ( ((ChartItemModel)e.ChartLinkModel).ItemId >= mFirstChartItemId
                && ((ChartItemModel)e.Vertex1.ChartEndModel).ItemId >= mFirstChartItemId
                && ((ChartItemModel)e.Vertex2.ChartEndModel).ItemId >= mFirstChartItemId )
                base.AddEdge(e);
            // Returns true even when skipped, so counts from AddEdges include ignored edges.
            return true;
        }

    }
}
