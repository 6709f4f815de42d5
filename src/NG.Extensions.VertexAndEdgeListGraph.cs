using System.Collections.Generic;

namespace i2.Notebook.NuGraph.Extensions
{
    /// <summary>
    /// Represents a user extension to an NuGraph graph. 
    /// The extension is a simple in-memory graph object
    /// </summary>
    public partial class VertexAndEdgeListGraph<TVertex, TEdge> 
        : i2.NuGraph.Concepts.IMutableGraph<TVertex, TEdge>
        where TEdge : i2.NuGraph.Concepts.IEdge<TVertex>
    {
        #region "Constructors and fields"
        /// <summary>
        /// Class instance fields
        /// </summary>
        private readonly bool mIsDirected;
        /// <summary>
        /// Plain list, so duplicates are kept and ContainsVertex and removal scan the whole list;
        /// VertexCount counts entries, not distinct vertices.
        /// </summary>
        private readonly List<TVertex> mAllVertices;
        private readonly List<TEdge> mAllEdges;
        
        /// <summary>
        /// Constructors.
        /// </summary>
        public VertexAndEdgeListGraph() : this(false, 0, 0) { }
        public VertexAndEdgeListGraph(bool directed) : this(directed, 0, 0) { }
        public VertexAndEdgeListGraph(bool directed, int vertexCapacity, int edgeCapacity)
        {
            mIsDirected = directed;
            // Capacity only presizes the list; 0 starts empty and the list grows on demand. A
            // negative value throws.
            mAllVertices = new List<TVertex>(vertexCapacity);
            mAllEdges = new List<TEdge>(edgeCapacity);
        }
        #endregion

        #region "i2.NuGraph.Concepts.IMutableGraph implementation"
        //i2.NuGraph.Concepts.IMutableGraph implementation
        //i2.NuGraph.Concepts.IEdgeMutableGraph implementation
        //i2.NuGraph.Concepts.IVertexMutableGraph implementation
        //i2.NuGraph.Concepts.ISortableVertexListGraph implementation
        //i2.NuGraph.Concepts.IVertexListGraph implementation
        //i2.NuGraph.Concepts.ISortableEdgeListGraph implementation
        //i2.NuGraph.Concepts.IEdgeListGraph implementation
        //i2.NuGraph.Concepts.IGraph implementation
        /// <summary>
        /// Directed flag indication
        /// </summary>
        public bool IsDirected
        {
            get { return mIsDirected; }
        }
        public bool AllowSelfLoops
        {
            // Both flags are fixed at true, matching AddEdge, which accepts any edge without
            // checking.
            get { return true; }
        }
        public bool AllowParallelEdges
        {
            get { return true; }
        }
        /// <summary>
        /// Get the source vertex for a given edge.
        /// <remarks>New style notation for Vertex1</remarks>
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public TVertex Source(TEdge e)
        {
            return e.Vertex1;
        }
        /// <summary>
        /// Get the target vertex for a given edge.
        /// <remarks>New style notation for Vertex2</remarks>
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public TVertex Target(TEdge e)
        {
            return e.Vertex2;
        }
        /// <summary>
        /// Given on of the vertexes in an edge, get the one on the other end of the edge.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        public TVertex Opposite(TEdge e, TVertex v)
        {
            // Matches Vertex1 first, so for a self-loop the same vertex comes back; a v on neither
            // end yields Vertex1. Throws if Vertex1 is null.
            return e.Vertex1.Equals(v) ? e.Vertex2 : e.Vertex1;
        }
        /// <summary>
        /// Count of all vertices (distinct count)
        /// </summary>
        public int VertexCount
        {
            get { return mAllVertices.Count;  }
        }
        /// <summary>
        /// Vertex empty flag
        /// </summary>
        public bool IsVerticesEmpty
        {
            get { return mAllVertices.Count == 0;  }
        }
        /// <summary>
        /// iEnumerator of all vertices
        /// </summary>
        public IEnumerable<TVertex> Vertices
        {
            // Returns the live list, not a copy; adding, removing or sorting while a caller
            // enumerates this makes the enumeration throw.
            get { return mAllVertices; }
        }
        /// <summary>
        /// Contains vertex
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public bool ContainsVertex(TVertex v)
        {
            return mAllVertices.Contains(v);
        }
        /// <summary>
        /// Count of all edges (distinct count)
        /// </summary>
        public int EdgeCount
        {
            get { return mAllEdges.Count; }
        }
        /// <summary>
        /// Edge empty flag
        /// </summary>
        public bool IsEdgesEmpty
        {
            get { return mAllEdges.Count == 0; }
        }
        /// <summary>
        /// iEnumerator of all edges
        /// </summary>
        public IEnumerable<TEdge> Edges
        {
            get { return mAllEdges; }
        }
        /// <summary>
        /// Contains edge
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool ContainsEdge(TEdge e)
        {
            return mAllEdges.Contains(e);
        }
        /// <summary>
        /// VertexAdded
        /// </summary>
        public event i2.NuGraph.VertexAction<TVertex> VertexAdded;
        protected virtual void OnVertexAdded(TVertex v)
        {
            // Copying the delegate first stops a handler detached between the null test and the
            // call from causing a null reference.
            i2.NuGraph.VertexAction<TVertex> handler = VertexAdded;
            if (handler != null) handler(v);
        }
        /// <summary>
        /// AddVertex
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public virtual bool AddVertex(TVertex v)
        {
            // No membership check: adding the same vertex twice stores it twice and raises
            // VertexAdded twice, and the method always returns true.
            mAllVertices.Add(v); 
            // The handler runs after the vertex is stored, so it already sees the vertex in
            // Vertices.
            OnVertexAdded(v);
            return (true);
        }
        /// <summary>
        /// AddVertices
        /// </summary>
        /// <param name="vertices"></param>
        /// <returns></returns>
        public int AddVertices(IEnumerable<TVertex> vertices)
        {
            int rtn = 0;
            foreach (TVertex v in vertices)
            {
                // AddVertex is virtual, so an override that returns false keeps the vertex out of
                // the count; with the base version the result equals the number of items
                // enumerated.
                if (AddVertex(v)) ++rtn;
            }
            return (rtn);
        } 
        /// <summary>
        /// VertexRemoved
        /// </summary>
        public event i2.NuGraph.VertexAction<TVertex> VertexRemoved;
        protected virtual void OnVertexRemoved(TVertex v)
        {
            i2.NuGraph.VertexAction<TVertex> handler = VertexRemoved;
            if (handler != null) handler(v);
        }
        /// <summary>
        /// RemoveVertex
        /// </summary>
        /// <remarks>List.Remove drops only the first equal entry, so one call removes one copy.</remarks>
        /// <param name="v"></param>
        /// <returns></returns>
        public virtual bool RemoveVertex(TVertex v)
        {
            bool rtn = mAllVertices.Remove(v);
            if (rtn) OnVertexRemoved(v);
            return (rtn);
        }
        /// <summary>
        /// RemoveVertices
        /// </summary>
        /// <param name="vertices"></param>
        /// <returns></returns>
        public int RemoveVertices(IEnumerable<TVertex> vertices)
        {
            int rtn = 0;
            foreach (TVertex v in vertices)
            {
                // The count only grows for calls that return true.
                if (RemoveVertex(v)) ++rtn;
            }
            return (rtn);
        }
        /// <summary>
        /// EdgeAdded
        /// </summary>
        public event i2.NuGraph.EdgeAction<TVertex, TEdge> EdgeAdded;
        protected virtual void OnEdgeAdded(TEdge e)
        {
            i2.NuGraph.EdgeAction<TVertex, TEdge> handler = EdgeAdded;
            if (handler != null) handler(e);
        }
        /// <summary>
        /// AddEdge
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual bool AddEdge(TEdge e)
        {
            // Edge endpoints are not checked against the vertex list, so an edge may name vertices
            // the graph does not hold.
            mAllEdges.Add(e);
            OnEdgeAdded(e);
            return (true);
        }
        /// <summary>
        /// AddEdges
        /// </summary>
        /// <param name="edges"></param>
        /// <returns></returns>
        public int AddEdges(IEnumerable<TEdge> edges)
        {
            int rtn = 0;
            foreach (TEdge e in edges)
            {
                if (AddEdge(e)) ++rtn;
            }
            return (rtn);
        }
        /// <summary>
        /// EdgeRemoved
        /// </summary>
        public event i2.NuGraph.EdgeAction<TVertex, TEdge> EdgeRemoved;
        protected virtual void OnEdgeRemoved(TEdge e)
        {
            i2.NuGraph.EdgeAction<TVertex, TEdge> handler = EdgeRemoved;
            if (handler != null) handler(e);
        }
        /// <summary>
        /// RemoveEdge
        /// </summary>
        /// <remarks>Just a simple remove.</remarks>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual bool RemoveEdge(TEdge e)
        {
            // List.Remove drops only the first equal entry, so one call removes one copy of a
            // parallel edge.
            bool rtn = mAllEdges.Remove(e);
            if (rtn) OnEdgeRemoved(e);
            return (rtn);
        }   
        /// <summary>
        /// RemoveEdges
        /// </summary>
        /// <param name="edges"></param>
        /// <returns></returns>
        public int RemoveEdges(IEnumerable<TEdge> edges)
        {
            int rtn = 0;
            foreach (TEdge e in edges)
            {
                if (RemoveEdge(e)) ++rtn;
            }
            return (rtn);
        }
        /// <summary>
        /// Clear the graph
        /// </summary>
        public virtual void Clear()
        {
            // Neither list raises VertexRemoved or EdgeRemoved here, so listeners are not told
            // about the cleared items.
            mAllVertices.Clear();
            mAllEdges.Clear();
        }
        /// <summary>
        /// Support ISortable<IVertex> interface, derived from ISortableVertexListGraph
        /// </summary>
        /// <param name="comp"></param>
        /// <returns></returns>
        public IEnumerable<TVertex> SortVertices(IComparer<TVertex> comp)
        {
            // List.Sort is unstable: vertices that compare equal may change order. A null comparer
            // uses the default comparer. The list is reordered in place and that same list is
            // returned.
            mAllVertices.Sort(comp);
            return (Vertices);
        }
        /// <summary>
        /// Support ISortable<IEdge<IVertex>> interface, derived from ISortableEdgeListGraph
        /// </summary>
        /// <param name="comp"></param>
        /// <returns></returns>
        public IEnumerable<TEdge> SortEdges(IComparer<TEdge> comp)
        {
            // Same in-place, unstable sort as SortVertices; every later enumeration of Edges sees
            // the new order.
            mAllEdges.Sort(comp);
            return (Edges);
        }
        #endregion
    }
}
