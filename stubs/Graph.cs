// Stand-in: a small working replacement for the graph library (namespaces i2.NuGraph.*) that
// the chart layout extension is written against and that can't be had here. It holds only the
// members that the extension, the example and the tests call.
using System;
using System.Collections.Generic;
using i2.NuGraph.Algorithms;
using i2.NuGraph.Concepts;
using i2.NuGraph.Predicates;

namespace i2.NuGraph
{
    /// <summary>A function of one argument.</summary>
    public delegate TResult Func<T, TResult>(T arg);

    /// <summary>A function of two arguments.</summary>
    public delegate TResult Func<T1, T2, TResult>(T1 arg1, T2 arg2);

    /// <summary>Handler of a vertex event.</summary>
    public delegate void VertexAction<TVertex>(TVertex v);

    /// <summary>Handler of an edge event.</summary>
    public delegate void EdgeAction<TVertex, TEdge>(TEdge e);

    /// <summary>
    /// Helpers on single edges.
    /// </summary>
    public static class GraphUtilities
    {
        /// <summary>
        /// Whether both ends of the edge are the same vertex.
        /// </summary>
        public static bool IsSelfLoop<TVertex>(IEdge<TVertex> e)
        {
            return Equals(e.Vertex1, e.Vertex2);
        }
    }
}

namespace i2.NuGraph.Concepts
{
    /// <summary>An edge between two vertices.</summary>
    public interface IEdge<TVertex>
    {
        TVertex Vertex1 { get; }
        TVertex Vertex2 { get; }
    }

    /// <summary>A graph.</summary>
    public interface IGraph<TVertex, TEdge>
    {
        bool IsDirected { get; }
    }

    /// <summary>A graph that lists its vertices.</summary>
    public interface IVertexListGraph<TVertex, TEdge> : IGraph<TVertex, TEdge>
    {
        IEnumerable<TVertex> Vertices { get; }
    }

    /// <summary>A graph that lists its edges.</summary>
    public interface IEdgeListGraph<TVertex, TEdge> : IGraph<TVertex, TEdge>
    {
        IEnumerable<TEdge> Edges { get; }
    }

    /// <summary>A vertex and edge list graph that vertices and edges can be added to.</summary>
    public interface IMutableGraph<TVertex, TEdge> : IVertexListGraph<TVertex, TEdge>, IEdgeListGraph<TVertex, TEdge>
    {
        bool AddVertex(TVertex v);
        bool AddEdge(TEdge e);
    }

    // The other capabilities that UGraph declares; nothing calls them through these types.
    public interface IMutableVertexListGraph<TVertex, TEdge> : IVertexListGraph<TVertex, TEdge> { }
    public interface IVertexMutableGraph<TVertex, TEdge> : IGraph<TVertex, TEdge> { }
    public interface IMutableEdgeListGraph<TVertex, TEdge> : IEdgeListGraph<TVertex, TEdge> { }
    public interface IEdgeMutableGraph<TVertex, TEdge> : IGraph<TVertex, TEdge> { }
    public interface ISortableVertexListGraph<TVertex, TEdge> : IVertexListGraph<TVertex, TEdge> { }
    public interface IAdjacencyListGraph<TVertex, TEdge> : IGraph<TVertex, TEdge> { }
    public interface IUndirectedAdjacencyListGraph<TVertex, TEdge> : IAdjacencyListGraph<TVertex, TEdge> { }
    public interface IMutableAdjacencyListGraph<TVertex, TEdge> : IAdjacencyListGraph<TVertex, TEdge> { }
    public interface IMutableUndirectedAdjacencyListGraph<TVertex, TEdge> : IUndirectedAdjacencyListGraph<TVertex, TEdge> { }
    public interface ISortableAdjacencyListGraph<TVertex, TEdge> : IAdjacencyListGraph<TVertex, TEdge> { }
    public interface ISortableUndirectedAdjacencyListGraph<TVertex, TEdge> : IUndirectedAdjacencyListGraph<TVertex, TEdge> { }
}

namespace i2.NuGraph.Predicates
{
    /// <summary>A test on vertices.</summary>
    public interface IVertexPredicate<TVertex>
    {
        bool Test(TVertex v);
    }

    /// <summary>A test on edges.</summary>
    public interface IEdgePredicate<TVertex, TEdge>
    {
        bool Test(TEdge e);
    }

    /// <summary>
    /// True for edges that join two given vertices; either way round unless the graph is directed.
    /// </summary>
    public class ConnectsEdgePredicate<TVertex, TEdge> : IEdgePredicate<TVertex, TEdge>
        where TEdge : IEdge<TVertex>
    {
        private readonly TVertex mU;
        private readonly TVertex mV;
        private readonly bool mDirected;

        public ConnectsEdgePredicate(TVertex u, TVertex v, IGraph<TVertex, TEdge> graph)
        {
            mU = u;
            mV = v;
            mDirected = graph.IsDirected;
        }

        public bool Test(TEdge e)
        {
            if (Equals(e.Vertex1, mU) && Equals(e.Vertex2, mV))
                return true;
            return !mDirected && Equals(e.Vertex1, mV) && Equals(e.Vertex2, mU);
        }
    }

    /// <summary>True for every edge.</summary>
    public class AnyEdgePredicate<TVertex, TEdge> : IEdgePredicate<TVertex, TEdge>
    {
        public bool Test(TEdge e)
        {
            return true;
        }
    }
}

namespace i2.NuGraph.Collections
{
    /// <summary>
    /// Helpers on sequences.
    /// </summary>
    public static class CollectionUtilities
    {
        /// <summary>The first item, or the default value for an empty sequence.</summary>
        public static T FindFirst<T>(IEnumerable<T> items)
        {
            foreach (T item in items)
                return item;
            return default(T);
        }

        /// <summary>The vertices that pass the predicate, lazily.</summary>
        public static IEnumerable<TVertex> FindWhere<TVertex>(this IEnumerable<TVertex> vertices, IVertexPredicate<TVertex> predicate)
        {
            foreach (TVertex v in vertices)
            {
                if (predicate.Test(v))
                    yield return v;
            }
        }

        /// <summary>The edges that pass the predicate, lazily.</summary>
        public static IEnumerable<TEdge> FindWhere<TVertex, TEdge>(this IEnumerable<TEdge> edges, IEdgePredicate<TVertex, TEdge> predicate)
        {
            foreach (TEdge e in edges)
            {
                if (predicate.Test(e))
                    yield return e;
            }
        }

        /// <summary>Whether the sequence holds any item.</summary>
        public static bool Exists<T>(this IEnumerable<T> items)
        {
            using (IEnumerator<T> enumerator = items.GetEnumerator())
                return enumerator.MoveNext();
        }
    }
}

namespace i2.NuGraph.Exceptions
{
    /// <summary>A vertex is not in the graph.</summary>
    public class VertexNotFoundException : Exception
    {
        public VertexNotFoundException(string message) : base(message) { }
    }

    /// <summary>The graph takes no self loops.</summary>
    public class SelfLoopsNotAllowedException : Exception
    {
        public SelfLoopsNotAllowedException(string message) : base(message) { }
    }

    /// <summary>The graph takes no parallel edges.</summary>
    public class ParallelEdgeNotAllowedException : Exception
    {
        public ParallelEdgeNotAllowedException(string message) : base(message) { }
    }
}

namespace i2.NuGraph.Algorithms
{
    /// <summary>
    /// An algorithm that visits one graph; Compute runs it.
    /// </summary>
    public abstract class AlgorithmBase<TGraph, TVertex, TEdge>
    {
        private readonly TGraph mVisitedGraph;

        protected AlgorithmBase(TGraph visitedGraph)
        {
            mVisitedGraph = visitedGraph;
        }

        /// <summary>The graph the algorithm visits.</summary>
        public TGraph VisitedGraph
        {
            get { return mVisitedGraph; }
        }

        /// <summary>Runs the algorithm.</summary>
        public void Compute()
        {
            InternalCompute();
        }

        protected abstract void InternalCompute();
    }
}

namespace i2.NuGraph.Algorithms.Component
{
    /// <summary>
    /// Numbers the connected components of a graph 0..n-1, following its edges either way, in the
    /// order of each component's first vertex in the graph's vertex list.
    /// </summary>
    public class ConnectedComponentsAlgorithm<TGraph, TVertex, TEdge> : AlgorithmBase<TGraph, TVertex, TEdge>
        where TGraph : IVertexListGraph<TVertex, TEdge>, IEdgeListGraph<TVertex, TEdge>
        where TEdge : IEdge<TVertex>
    {
        private readonly Dictionary<TVertex, int> mComponents = new Dictionary<TVertex, int>();

        public ConnectedComponentsAlgorithm(TGraph visitedGraph) : base(visitedGraph) { }

        /// <summary>How many components the last Compute found.</summary>
        public int ComponentCount { get; private set; }

        /// <summary>The number of the component that holds v.</summary>
        public int VertexComponent(TVertex v)
        {
            return mComponents[v];
        }

        protected override void InternalCompute()
        {
            var neighbours = new Dictionary<TVertex, List<TVertex>>();
            foreach (TVertex v in VisitedGraph.Vertices)
                neighbours[v] = new List<TVertex>();
            foreach (TEdge e in VisitedGraph.Edges)
            {
                neighbours[e.Vertex1].Add(e.Vertex2);
                neighbours[e.Vertex2].Add(e.Vertex1);
            }

            mComponents.Clear();
            ComponentCount = 0;
            foreach (TVertex start in VisitedGraph.Vertices)
            {
                if (mComponents.ContainsKey(start))
                    continue;
                var stack = new Stack<TVertex>();
                mComponents.Add(start, ComponentCount);
                stack.Push(start);
                while (stack.Count > 0)
                {
                    foreach (TVertex next in neighbours[stack.Pop()])
                    {
                        if (!mComponents.ContainsKey(next))
                        {
                            mComponents.Add(next, ComponentCount);
                            stack.Push(next);
                        }
                    }
                }
                ComponentCount++;
            }
        }
    }
}

namespace i2.NuGraph.Representations
{
    /// <summary>
    /// An undirected graph kept in two lists, vertices and edges in the order they were added.
    /// </summary>
    public class UndirectedListGraph<TVertex, TEdge> : IMutableGraph<TVertex, TEdge>
    {
        private readonly List<TVertex> mVertices = new List<TVertex>();
        private readonly List<TEdge> mEdges = new List<TEdge>();

        public bool IsDirected
        {
            get { return false; }
        }

        public IEnumerable<TVertex> Vertices
        {
            get { return mVertices; }
        }

        public IEnumerable<TEdge> Edges
        {
            get { return mEdges; }
        }

        public virtual bool AddVertex(TVertex v)
        {
            mVertices.Add(v);
            return true;
        }

        public virtual bool AddEdge(TEdge e)
        {
            mEdges.Add(e);
            return true;
        }
    }
}
