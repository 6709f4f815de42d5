// Stand-in: the layout part of the graph library replacement (namespaces i2.NuGraph.Layout.*
// and i2.NuGraph.Concepts.Layout): geometries kept per vertex and edge, the base of layout
// algorithms and the axial alignment that the packed layout can run on each component.
using System;
using System.Collections.Generic;
using System.Windows;
using i2.NuGraph.Algorithms;
using i2.NuGraph.Concepts;
using i2.NuGraph.Concepts.Layout;
using i2.NuGraph.Layout;

namespace i2.NuGraph.Layout
{
    /// <summary>
    /// Box of a vertex: top left and size.
    /// </summary>
    public class VertexGeometry
    {
        public double PositionX { get; set; }
        public double PositionY { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        /// <summary>The top left.</summary>
        public Point Position
        {
            get { return new Point(PositionX, PositionY); }
            set
            {
                PositionX = value.X;
                PositionY = value.Y;
            }
        }

        /// <summary>The centre of the box.</summary>
        public Point Center
        {
            get { return new Point(PositionX + Width / 2, PositionY + Height / 2); }
        }
    }

    /// <summary>
    /// Path of an edge: its control points from Vertex1 to Vertex2.
    /// </summary>
    public class EdgeGeometry
    {
        private readonly List<Point> mControlPoints = new List<Point>();

        public int ControlPointCount
        {
            get { return mControlPoints.Count; }
        }

        public Point GetControlPoint(int index)
        {
            return mControlPoints[index];
        }

        public void SetControlPoint(int index, Point p)
        {
            mControlPoints[index] = p;
        }

        internal List<Point> ControlPoints
        {
            get { return mControlPoints; }
        }
    }

    /// <summary>
    /// The geometries of a graph's vertices and edges. The geometry objects it hands out are the
    /// live ones: changing them changes the layout.
    /// </summary>
    public class Layout<TVertex, TEdge> where TEdge : IEdge<TVertex>
    {
        private readonly Dictionary<TVertex, VertexGeometry> mVertices = new Dictionary<TVertex, VertexGeometry>();
        private readonly Dictionary<TEdge, EdgeGeometry> mEdges = new Dictionary<TEdge, EdgeGeometry>();

        public void Clear()
        {
            mVertices.Clear();
            mEdges.Clear();
        }

        public void AddVertex(TVertex v)
        {
            mVertices[v] = new VertexGeometry();
        }

        public void AddEdge(TEdge e)
        {
            mEdges[e] = new EdgeGeometry();
        }

        public VertexGeometry Geometry(TVertex v)
        {
            return mVertices[v];
        }

        public VertexGeometry this[TVertex v]
        {
            get { return mVertices[v]; }
        }

        public EdgeGeometry this[TEdge e]
        {
            get { return mEdges[e]; }
        }

        public void ClearEdgePath(TEdge e)
        {
            mEdges[e].ControlPoints.Clear();
        }

        public void AddControlPoint(TEdge e, Point p)
        {
            mEdges[e].ControlPoints.Add(p);
        }

        public void InsertControlPoint(TEdge e, int index, Point p)
        {
            mEdges[e].ControlPoints.Insert(index, p);
        }

        /// <summary>The vertex's box.</summary>
        public Rect BoundingBox(TVertex v)
        {
            VertexGeometry g = mVertices[v];
            return new Rect(g.PositionX, g.PositionY, g.Width, g.Height);
        }

        /// <summary>Bounds of the edge's path: Vertex1's centre, the control points, Vertex2's centre.</summary>
        public Rect BoundingBox(TEdge e)
        {
            Rect box = new Rect(mVertices[e.Vertex1].Center, mVertices[e.Vertex2].Center);
            foreach (Point p in mEdges[e].ControlPoints)
                box.Union(p);
            return box;
        }

        /// <summary>Bounds of the given vertices and edges; Rect.Empty when there are none.</summary>
        public Rect BoundingBox(IEnumerable<TVertex> vertices, IEnumerable<TEdge> edges)
        {
            // Mono's Rect.Union gives NaN sizes when one side is empty, so the first box is taken
            // as it is.
            Rect box = Rect.Empty;
            foreach (TVertex v in vertices)
                box = GeometryExtensions.Union(box, BoundingBox(v));
            foreach (TEdge e in edges)
                box = GeometryExtensions.Union(box, BoundingBox(e));
            return box;
        }
    }

    /// <summary>
    /// Helpers on points and rectangles.
    /// </summary>
    public static class GeometryExtensions
    {
        public static Point Add(this Point p, Vector v)
        {
            return new Point(p.X + v.X, p.Y + v.Y);
        }

        /// <summary>The rectangle moved by v; an empty one stays empty.</summary>
        public static Rect Offset(Rect r, Vector v)
        {
            if (!r.IsEmpty)
                r.Offset(v);
            return r;
        }

        internal static Rect Union(Rect a, Rect b)
        {
            if (a.IsEmpty)
                return b;
            a.Union(b);
            return a;
        }
    }
}

namespace i2.NuGraph.Concepts.Layout
{
    /// <summary>
    /// An algorithm that works on a layout.
    /// </summary>
    public interface ILayoutAlgorithm<TVertex, TEdge> where TEdge : IEdge<TVertex>
    {
        Layout<TVertex, TEdge> Layout { get; }
    }
}

namespace i2.NuGraph.Layout.Algorithms
{
    /// <summary>
    /// An algorithm that visits a graph and changes its layout.
    /// </summary>
    public abstract class LayoutAlgorithmBase<TGraph, TVertex, TEdge>
        : AlgorithmBase<TGraph, TVertex, TEdge>, ILayoutAlgorithm<TVertex, TEdge>
        where TEdge : IEdge<TVertex>
    {
        private readonly Layout<TVertex, TEdge> mLayout;

        protected LayoutAlgorithmBase(TGraph visitedGraph, Layout<TVertex, TEdge> layout) : base(visitedGraph)
        {
            mLayout = layout;
        }

        public Layout<TVertex, TEdge> Layout
        {
            get { return mLayout; }
        }
    }
}

namespace i2.NuGraph.Layout.Algorithms.Miscellaneous
{
    /// <summary>
    /// Turns a graph's vertex centres and control points about their centroid so that their
    /// principal axis lies level, or upright in PortraitMode. Vertex sizes stay.
    /// </summary>
    public class AxialAlignmentLayoutAlgorithm<TGraph, TVertex, TEdge> : LayoutAlgorithmBase<TGraph, TVertex, TEdge>
        where TGraph : IVertexListGraph<TVertex, TEdge>, IEdgeListGraph<TVertex, TEdge>
        where TEdge : IEdge<TVertex>
    {
        public AxialAlignmentLayoutAlgorithm(TGraph visitedGraph, Layout<TVertex, TEdge> layout) : base(visitedGraph, layout) { }

        /// <summary>Whether the principal axis ends upright instead of level.</summary>
        public bool PortraitMode { get; set; }

        protected override void InternalCompute()
        {
            var points = new List<Point>();
            foreach (TVertex v in VisitedGraph.Vertices)
                points.Add(Layout[v].Center);
            foreach (TEdge e in VisitedGraph.Edges)
                points.AddRange(Layout[e].ControlPoints);
            if (points.Count < 2)
                return;

            double cx = 0, cy = 0;
            foreach (Point p in points)
            {
                cx += p.X;
                cy += p.Y;
            }
            cx /= points.Count;
            cy /= points.Count;
            double sxx = 0, syy = 0, sxy = 0;
            foreach (Point p in points)
            {
                sxx += (p.X - cx) * (p.X - cx);
                syy += (p.Y - cy) * (p.Y - cy);
                sxy += (p.X - cx) * (p.Y - cy);
            }
            // Angle of the principal axis; turning by minus that lays it level.
            double angle = 0.5 * Math.Atan2(2 * sxy, sxx - syy);
            double turn = (PortraitMode ? Math.PI / 2 : 0) - angle;
            double cos = Math.Cos(turn), sin = Math.Sin(turn);
            Converter<Point, Point> rotate = delegate(Point p)
            {
                double dx = p.X - cx, dy = p.Y - cy;
                return new Point(cx + dx * cos - dy * sin, cy + dx * sin + dy * cos);
            };

            foreach (TVertex v in VisitedGraph.Vertices)
            {
                VertexGeometry g = Layout[v];
                Point c = rotate(g.Center);
                g.Position = new Point(c.X - g.Width / 2, c.Y - g.Height / 2);
            }
            foreach (TEdge e in VisitedGraph.Edges)
            {
                EdgeGeometry g = Layout[e];
                for (int i = 0; i < g.ControlPointCount; i++)
                    g.SetControlPoint(i, rotate(g.GetControlPoint(i)));
            }
        }
    }
}
