// Stand-in: the chart part of the graph library replacement (namespace i2.NuGraph.Charts):
// vertices and edges over the chart host's ends and links, the host's chart graph, and the
// renderer that writes a layout back onto the chart.
using System;
using System.Collections.Generic;
using System.Windows;
using i2.Notebook.Internal.Models;
using i2.NuGraph.Concepts;
using i2.NuGraph.Layout;
using i2.NuGraph.Layout.Algorithms;
using i2.NuGraph.Representations;
using Interop.i2NotebookData;

namespace i2.NuGraph.Charts
{
    /// <summary>
    /// A vertex that stands for one end of a chart.
    /// </summary>
    public class ChartVertex
    {
        private readonly EndModel mEndModel;

        public ChartVertex(EndModel endModel)
        {
            mEndModel = endModel;
        }

        public EndModel ChartEndModel
        {
            get { return mEndModel; }
        }

        /// <summary>Whether the end is selected on the chart.</summary>
        public bool IsSelected
        {
            get { return mEndModel.End.Selected; }
        }
    }

    /// <summary>
    /// An edge that stands for one link of a chart.
    /// </summary>
    public class ChartEdge : IEdge<ChartVertex>
    {
        private readonly ChartVertex mVertex1;
        private readonly ChartVertex mVertex2;
        private readonly LinkModel mLinkModel;

        public ChartEdge(ChartVertex vertex1, ChartVertex vertex2, LinkModel linkModel)
        {
            mVertex1 = vertex1;
            mVertex2 = vertex2;
            mLinkModel = linkModel;
        }

        public ChartVertex Vertex1
        {
            get { return mVertex1; }
        }

        public ChartVertex Vertex2
        {
            get { return mVertex2; }
        }

        public LinkModel ChartLinkModel
        {
            get { return mLinkModel; }
        }
    }

    /// <summary>
    /// A graph built over a chart model.
    /// </summary>
    public interface IChartGraph
    {
        IChartModel ChartModel { get; }
    }

    /// <summary>
    /// The host's undirected graph of a chart: vertices and edges in the order they were added.
    /// </summary>
    public class UndirectedChartGraph : UndirectedListGraph<ChartVertex, ChartEdge>, IChartGraph
    {
        private readonly IChartModel mChartModel;

        public UndirectedChartGraph(IChartModel chartModel)
        {
            mChartModel = chartModel;
        }

        public IChartModel ChartModel
        {
            get { return mChartModel; }
        }
    }

    /// <summary>
    /// Writes a layout algorithm's result back onto the chart: each vertex through DrawVertex,
    /// each edge's control points as the corners of its link.
    /// </summary>
    public abstract class ChartLayoutRenderer<TGraph, TLayoutAlgorithm>
        where TGraph : IVertexListGraph<ChartVertex, ChartEdge>, IEdgeListGraph<ChartVertex, ChartEdge>
        where TLayoutAlgorithm : LayoutAlgorithmBase<TGraph, ChartVertex, ChartEdge>
    {
        private readonly LNChart mChart;
        private readonly TLayoutAlgorithm mAlgorithm;

        protected ChartLayoutRenderer(LNChart chart, TLayoutAlgorithm algorithm)
        {
            mChart = chart;
            mAlgorithm = algorithm;
        }

        /// <summary>Draws every vertex and edge of the algorithm's graph onto the chart.</summary>
        public void Render()
        {
            Layout<ChartVertex, ChartEdge> layout = mAlgorithm.Layout;
            foreach (ChartVertex v in mAlgorithm.VisitedGraph.Vertices)
                DrawVertex(v, layout);
            foreach (ChartEdge e in mAlgorithm.VisitedGraph.Edges)
            {
                LNLink link = ManagedChartUtilities.GetLNLink(mChart, e.ChartLinkModel);
                EdgeGeometry path = layout[e];
                var corners = new List<Point>();
                for (int i = 0; i < path.ControlPointCount; i++)
                    corners.Add(path.GetControlPoint(i));
                // The path runs from Vertex1; the corners run from the link's first end.
                if (!ReferenceEquals(ManagedChartUtilities.GetLNEnd(mChart, e.Vertex1.ChartEndModel), link.End1))
                    corners.Reverse();
                while (link.CornerCount > 0)
                    link.DeleteCorner(0);
                foreach (Point p in corners)
                    link.AddCorner((int)Math.Round(p.X), (int)Math.Round(p.Y));
            }
        }

        protected abstract void DrawVertex(ChartVertex v, Layout<ChartVertex, ChartEdge> layout);
    }
}
