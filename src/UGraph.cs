using System;
using System.Collections.Generic;
using System.Linq;
using i2.NuGraph;
using i2.NuGraph.Concepts;
using i2.NuGraph.Collections;
using i2.NuGraph.Predicates;
using i2.NuGraph.Exceptions;

namespace i2.Notebook.NuGraph.Extensions
{
    /// <summary>
    /// An undirected graph stored as adjacency lists.
    /// </summary>
    public class UGraph<TVertex, TEdge>
        : IMutableGraph<TVertex, TEdge>,
          IMutableVertexListGraph<TVertex, TEdge>,
          IVertexMutableGraph<TVertex, TEdge>,
          IMutableEdgeListGraph<TVertex, TEdge>,
          IEdgeListGraph<TVertex, TEdge>,
          IMutableUndirectedAdjacencyListGraph<TVertex, TEdge>,
          IMutableAdjacencyListGraph<TVertex, TEdge>,
          IEdgeMutableGraph<TVertex, TEdge>,
          ISortableVertexListGraph<TVertex, TEdge>,
          IVertexListGraph<TVertex, TEdge>,
          ISortableUndirectedAdjacencyListGraph<TVertex, TEdge>,
          IUndirectedAdjacencyListGraph<TVertex, TEdge>,
          ISortableAdjacencyListGraph<TVertex, TEdge>,
          IAdjacencyListGraph<TVertex, TEdge>,
          IGraph<TVertex, TEdge>
        where TEdge : IEdge<TVertex>
    {
        /// <summary>
        /// Self loops and parallel edges are fixed at construction; AddEdge checks both on every
        /// add.
        /// </summary>
        private readonly bool mAllowSelfLoops;
        private readonly bool mAllowParallelEdges;
        private int mEdgeCount;
        /// <summary>
        /// Sentinel of a circular doubly linked list of vertex records, giving vertex order
        /// independent of the dictionary. An empty graph has the header pointing at itself.
        /// </summary>
        private readonly VertexRecord mHeaderRecord;
        /// <summary>
        /// Maps each vertex to its record for constant time lookup; the linked list and this
        /// dictionary must always hold the same vertices.
        /// </summary>
        private readonly Dictionary<TVertex, VertexRecord> mVertexRecords;

        #region Initialization
        /// <summary>
        /// Do not allow self loops and allow parallel edges.
        /// </summary>
        public UGraph()
            : this(false, true, 0)
        { }

        /// <summary>
        /// Do not allow self loops. 
        /// </summary>
        /// <param name="allowParallelEdges">when <c>false</c> parallel edges are not allowed</param>
        public UGraph(bool allowParallelEdges)
            : this(false, allowParallelEdges, 0)
        { }

        /// <summary>
        /// Specify if self loops and parallel edges are allowed. 
        /// </summary>
        /// <param name="allowSelfLoops">when <c>false</c> self loops are not allowed</param>
        /// <param name="allowParallelEdges">when <c>false</c> parallel edges are not allowed</param>
        public UGraph(bool allowSelfLoops, bool allowParallelEdges)
            : this(allowSelfLoops, allowParallelEdges, 0)
        { }

        /// <summary>
        /// Specify if self loops and parallel edges are allowed and specity initial allocation for vertices.
        /// </summary>
        /// <param name="allowSelfLoops">when <c>false</c> self loops are not allowed</param>
        /// <param name="allowParallelEdges">when <c>false</c> parallel edges are not allowed</param>
        /// <param name="vertexCapacity">accommodate at-least this many vertices with out allocation</param>
        public UGraph(bool allowSelfLoops, bool allowParallelEdges, int vertexCapacity)
        {
            mAllowSelfLoops = allowSelfLoops;
            mAllowParallelEdges = allowParallelEdges;
            mVertexRecords = new Dictionary<TVertex, VertexRecord>(vertexCapacity);
            mHeaderRecord = new VertexRecord();
            // The header links to itself so insert and unlink never need a null check.
            mHeaderRecord.Next = mHeaderRecord;
            mHeaderRecord.Prev = mHeaderRecord;
            mEdgeCount = 0;
            CheckDuplicateEdges = false;
        }
        #endregion

        #region IGraph<TVertex,TEdge> interface
        /// <summary>
        /// Directed or undirected graph. Always return <c>false</c>
        /// </summary>
        public bool IsDirected
        {
            get { return false; }
        }

        /// <summary>
        /// Self loops are, or are not, allowed
        /// </summary>
        public bool AllowSelfLoops
        {
            get { return mAllowSelfLoops; }
        }

        /// <summary>
        /// Parallel edges are, or are not, allowed
        /// </summary>
        public bool AllowParallelEdges
        {
            get { return mAllowParallelEdges; }
        }
        /// <summary>
        /// When true, AddEdge scans the shorter endpoint list for an equal edge and throws on a
        /// match; off by default because the scan is linear in degree.
        /// </summary>
        public bool CheckDuplicateEdges { get; set; }
        #endregion

        #region IGraphOperations (bootstrap)
        /// <summary>
        /// The source vertex for edge <paramref name="e"/>
        /// </summary>
        public TVertex Source(TEdge e)
        {
            return e.Vertex1;
        }

        /// <summary>
        /// The target vertex for edge <paramref name="e"/>
        /// </summary>
        public TVertex Target(TEdge e)
        {
            return e.Vertex2;
        }

        /// <summary>
        /// The opposite vertex for edge <paramref name="e"/> and vertex <paramref name="v"/>
        /// </summary>
        public TVertex Opposite(TEdge e, TVertex v)
        {
            // For a self loop both ends equal v, so v itself is returned.
            return e.Vertex1.Equals(v) ? e.Vertex2 : e.Vertex1;
        }
        #endregion

        #region IVertexListGraph<TVertex,TEdge> interface
        /// <summary>
        /// The number of vertices in the graph
        /// </summary>
        public int VertexCount
        {
            get { return mVertexRecords.Count; }
        }

        /// <summary>
        /// Is the vertex list empty
        /// </summary>
        public bool IsVerticesEmpty
        {
            get { return mVertexRecords.Count == 0; }
        }

        /// <summary>
        /// Return all vertices in the graph
        /// </summary>
        public IEnumerable<TVertex> Vertices
        {
            get
            {
                VertexRecord vr = mHeaderRecord;
                // Walks until it comes back to the header. Changing the list while enumerating,
                // for example removing a vertex, can break the walk.
                while (vr.Next != mHeaderRecord)
                {
                    vr = vr.Next;
                    yield return vr.Vertex;
                }
            }
        }
        #endregion

        #region IAdjacencyListGraph<TVertex,TEdge> interface
        /// <summary>
        /// Does the graph contain the vertex <paramref name="v"/>
        /// </summary>
        public bool ContainsVertex(TVertex v)
        {
            return mVertexRecords.ContainsKey(v);
        }
        #endregion

        #region IEdgeListGraph<TVertex,TEdge> interface
        /// <summary>
        /// The number of edges in the graph
        /// </summary>
        public int EdgeCount
        {
            get { return mEdgeCount; }
        }

        /// <summary>
        /// Is the edge list empty
        /// </summary>
        public bool IsEdgesEmpty
        {
            get { return mEdgeCount == 0; }
        }

        /// <summary>
        /// Return all edges in the graph
        /// </summary>
        public IEnumerable<TEdge> Edges
        {
            get
            {
                VertexRecord vr = mHeaderRecord;
                while (vr.Next != mHeaderRecord)
                {
                    vr = vr.Next;
                    TVertex v = vr.Vertex;
                    List<TEdge> edges = vr.UEdgeList;
                    for (int i = 0, n = edges.Count; i < n; i++)
                    {
                        TEdge e = edges[i];
                        // Each non-loop edge sits in both endpoint lists; yielding it only from
                        // the list of its Vertex1 returns it once. A self loop is stored once and
                        // also passes this test.
                        if (e.Vertex1.Equals(v))
                            yield return e;
                    }
                }
            }
        }

        /// <summary>
        /// Does the graph contain the edge <paramref name="e"/>
        /// </summary>
        public bool ContainsEdge(TEdge e)
        {
            VertexRecord u1;
            if (!mVertexRecords.TryGetValue(e.Vertex1, out u1))
                return false;
            VertexRecord u2;
            if (!mVertexRecords.TryGetValue(e.Vertex2, out u2))
                return false;
            // Searches the endpoint with fewer edges, since an edge in the graph is in both lists.
            bool contains = (u1.UEdgeList.Count < u2.UEdgeList.Count)
                    ? u1.UEdgeList.Contains(e)
                    : u2.UEdgeList.Contains(e);
            return contains;
        }
        #endregion

        #region IIncidenceGraph<TVertex,TEdge> interface
        /// <summary>
        /// The number of edges adjacent to vertex <paramref name="v"/>.
        /// This is the number of edges for which <paramref name="v"/> is an endpoint.
        /// This is the same as <see cref="UDegree"/>.
        /// </summary>
        public int AdjDegree(TVertex v)
        {
            return UDegree(v);
        }

        /// <summary>
        /// Number of self loops on v. Each one is stored once in the edge list but also counted
        /// here, so it adds two to the degree. Throws VertexNotFoundException when v is absent.
        /// </summary>
        public int SelfLoopCount(TVertex v)
        {
            VertexRecord u;
            if (!mVertexRecords.TryGetValue(v, out u))
                throw new VertexNotFoundException(v.ToString());
            return u.SelfLoopCount;
        }

        /// <summary>
        /// Return <c>true</c> when vertex <paramref name="v"/> has no adjacent edges.
        /// </summary>
        /// <seealso cref="AdjDegree"/>
        public bool IsAdjEdgesEmpty(TVertex v)
        {
            return IsUEdgesEmpty(v);
        }

        /// <summary>
        /// Return all edges adjacent to vertex <paramref name="v"/>.
        /// Each edge is returned once.
        /// This is the same as <see cref="UEdges"/>.
        /// </summary>
        public IEnumerable<TEdge> AdjEdges(TVertex v)
        {
            return UEdges(v);
        }

        /// <summary>
        /// Return all edges adjacent to both vertices <paramref name="u"/> and <paramref name="v"/>
        /// Each edge is returned once.
        /// This is the same as <see cref="UEdges(TVertex, TVertex)"/>.
        /// </summary>
        public IEnumerable<TEdge> AdjEdges(TVertex u, TVertex v)
        {
            return UEdges(u, v);
        }
        #endregion

        #region IUndirectedIncidenceGraph<TVertex,TEdge> interface
        /// <summary>
        /// The degree of vertex <paramref name="v"/>.
        /// This is the number of edges for which <paramref name="v"/> is an endpoint.
        /// This is the same as <see cref="AdjDegree"/>.
        /// </summary>
        public int UDegree(TVertex v)
        {
            VertexRecord u;
            if (!mVertexRecords.TryGetValue(v, out u))
                throw new VertexNotFoundException(v.ToString());
            // A self loop counts twice. Example: one loop and two other edges give a list of 3 and
            // a degree of 3 + 1 = 4.
            return u.UEdgeList.Count + u.SelfLoopCount;
        }

        /// <summary>
        /// Return <c>true</c> when vertex <paramref name="v"/> has no adjacent edges.
        /// </summary>
        /// <seealso cref="UDegree"/>
        public bool IsUEdgesEmpty(TVertex v)
        {
            return UDegree(v) == 0;
        }

        /// <summary>
        /// Return all edges adjacent to vertex <paramref name="v"/>.
        /// Each edge is returned once.
        /// This is the same as <see cref="AdjEdges"/>.
        /// </summary>
        public IEnumerable<TEdge> UEdges(TVertex v)
        {
            VertexRecord u;
            if (!mVertexRecords.TryGetValue(v, out u))
                throw new VertexNotFoundException(v.ToString());
            // When v has self loops each loop is yielded twice, so the count matches UDegree.
            return u.UEdges();
        }

        /// <summary>
        /// Return all edges adjacent to both vertices <paramref name="u"/> and <paramref name="v"/>.
        /// Each edge is returned once.
        /// This is the same as <see cref="AdjEdges(TVertex,TVertex)"/>.
        /// </summary>
        public IEnumerable<TEdge> UEdges(TVertex u, TVertex v)
        {
            var p = new ConnectsEdgePredicate<TVertex, TEdge>(u, v, this);
            return UEdges(u).FindWhere(p);
        }

        /// <summary>
        /// The number of edges stored for vertex <paramref name="v"/>.
        /// </summary>
        public int UEdgeCount(TVertex v)
        {
            VertexRecord u;
            if (!mVertexRecords.TryGetValue(v, out u))
                throw new VertexNotFoundException(v.ToString());
            // Counts each stored edge once, so a self loop counts 1 here but 2 in UDegree.
            return u.UEdgeList.Count;
        }

        /// <summary>
        /// Iterate over edges adjacent to vertex <paramref name="v"/> without allocating an Array.
        /// </summary>
        public IEnumerable<TEdge> UEdgeIterator(TVertex v)
        {
            VertexRecord u;
            if (!mVertexRecords.TryGetValue(v, out u))
                throw new VertexNotFoundException(v.ToString());
            // Returns the live list itself, with no copy; changing the graph during iteration can
            // make enumeration throw.
            return u.UEdgeList;
        }
        #endregion

        #region IMutableVertexListGraph<TVertex,TEdge> interface
        /// <summary>
        /// Raised after vertex <paramref name="v"/> is added
        /// </summary>
        public event VertexAction<TVertex> VertexAdded;

        protected virtual void OnVertexAdded(TVertex v)
        {
            VertexAction<TVertex> a = VertexAdded;
            if (a != null)
                a(v);
        }

        /// <summary>
        /// Adding a vertex that is already present makes Dictionary.Add throw ArgumentException, so
        /// true is returned only for a new vertex. The new record is appended before the header, at
        /// the end of the order.
        /// </summary>
        public virtual bool AddVertex(TVertex v)
        {
            VertexRecord u = new VertexRecord(v);
            // Added to the dictionary before linking, so a duplicate throws without touching the
            // list.
            mVertexRecords.Add(v, u);
            u.Next = mHeaderRecord;
            u.Prev = mHeaderRecord.Prev;
            mHeaderRecord.Prev.Next = u;
            mHeaderRecord.Prev = u;
            OnVertexAdded(v);
            return true;
        }

        /// <summary>
        /// Add multiple vertices to graph. 
        /// </summary>
        /// <returns>The number of vertices added</returns>
        /// <seealso cref="AddVertex"/>
        public int AddVertices(IEnumerable<TVertex> vertices)
        {
            int count = 0;
            foreach (TVertex v in vertices)
            {
                if (AddVertex(v))
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Raised after vertex <paramref name="v"/> is removed.
        /// The vertex <paramref name="v"/> is not in the graph.
        /// </summary>
        public event VertexAction<TVertex> VertexRemoved;

        protected virtual void OnVertexRemoved(TVertex v)
        {
            VertexAction<TVertex> a = VertexRemoved;
            if (a != null)
                a(v);
        }
        /// <summary>
        /// Remove a vertex and all adjacent edges to and from it.
        /// </summary>
        public virtual bool RemoveVertex(TVertex v)
        {
            bool removed = false;
            VertexRecord u;
            if (mVertexRecords.TryGetValue(v, out u))
            {
                // Edges are removed first, while the vertex is still found, so EdgeRemoved fires
                // for each one before VertexRemoved.
                ClearUEdges(v);
                u.Prev.Next = u.Next;
                u.Next.Prev = u.Prev;
                mVertexRecords.Remove(v);
                removed = true;
                OnVertexRemoved(v);
            }
            return removed;
        }

        /// <summary>
        /// Remove the vertices in <paramref name="vertices"/>.
        /// </summary>
        /// <returns>The number of vertices removed</returns>
        /// <seealso cref="RemoveVertex"/>
        public int RemoveVertices(IEnumerable<TVertex> vertices)
        {
            int cnt = 0;
            foreach (TVertex v in vertices)
            {
                if (RemoveVertex(v))
                    cnt++;
            }
            return cnt;
        }
        #endregion

        #region IMutableEdgeListGraph<TVertex,TEdge> interface
        /// <summary>
        /// Raised after edge <paramref name="e"/> is added
        /// </summary>
        public event EdgeAction<TVertex, TEdge> EdgeAdded;

        protected virtual void OnEdgeAdded(TEdge e)
        {
            EdgeAction<TVertex, TEdge> a = EdgeAdded;
            if (a != null)
                a(e);
        }

        /// <summary>
        /// Add an edge to the graph. 
        /// Both vertices have to be already added
        /// </summary>
        /// <returns>Returns <c>true</c> when edge was added, otherwise <c>false</c>.</returns>
        public virtual bool AddEdge(TEdge e)
        {
            TVertex v1 = e.Vertex1;
            VertexRecord u1;
            if (!mVertexRecords.TryGetValue(v1, out u1))
                throw new VertexNotFoundException("Vertex1 not in graph");
            TVertex v2 = e.Vertex2;
            VertexRecord u2;
            if (!mVertexRecords.TryGetValue(v2, out u2))
                throw new VertexNotFoundException("Vertex2 not in graph");
            if (CheckDuplicateEdges)
            {
                bool contains = (u1.UEdgeList.Count < u2.UEdgeList.Count)
                        ? u1.UEdgeList.Contains(e)
                        : u2.UEdgeList.Contains(e);
                if (contains)
                    throw new System.ArgumentException("edge already in graph");
            }

            // The self loop test comes after the vertex lookups, so a missing vertex is reported
            // before a disallowed loop.
            if (!mAllowSelfLoops && v1.Equals(v2))
                throw new SelfLoopsNotAllowedException("Self loops not allowed");
            // Any existing edge between v1 and v2 counts as parallel, whatever its orientation.
            if (!mAllowParallelEdges && UEdges(v1, v2).Exists())
                throw new ParallelEdgeNotAllowedException("Parallel edge not allowed");
            mEdgeCount++;
            u1.UEdgeList.Add(e);
            // A self loop is stored once in its vertex list and counted in SelfLoopCount instead
            // of being added twice.
            if (v1.Equals(v2))
                u1.SelfLoopCount += 1;
            else
                u2.UEdgeList.Add(e);
            OnEdgeAdded(e);
            return true;
        }

        /// <summary>
        /// Add multiple edges to the graph. 
        /// </summary>
        /// <returns>Return the number of edges added.</returns>
        /// <seealso cref="AddEdge"/>
        public int AddEdges(IEnumerable<TEdge> edges)
        {
            int count = 0;
            foreach (TEdge e in edges)
            {
                if (AddEdge(e))
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Raised after edge <paramref name="e"/> was removed.
        /// The edge <paramref name="e"/> is not in the graph.
        /// </summary>
        public event EdgeAction<TVertex, TEdge> EdgeRemoved;

        protected virtual void OnEdgeRemoved(TEdge e)
        {
            EdgeAction<TVertex, TEdge> a = EdgeRemoved;
            if (a != null)
                a(e);
        }

        /// <summary>
        /// Remove an edge from the graph. 
        /// If the edge does not exist this is a no-op.
        /// </summary>
        /// <returns>Return <c>true</c> when edge was removed, otherwise <c>false</c>.</returns>
        public virtual bool RemoveEdge(TEdge e)
        {
            bool removed = false;
            VertexRecord u1;
            VertexRecord u2;
            if (mVertexRecords.TryGetValue(e.Vertex1, out u1)
                && mVertexRecords.TryGetValue(e.Vertex2, out u2))
            {
                // Removal from Vertex1's list decides success; the other list is only touched when
                // the edge was found.
                removed = u1.UEdgeList.Remove(e);
                if (removed)
                {
                    // Must mirror AddEdge: a self loop has one list entry plus one count, and
                    // other edges have an entry in each endpoint list.
                    if (GraphUtilities.IsSelfLoop(e))
                        u1.SelfLoopCount -= 1;
                    else
                        u2.UEdgeList.Remove(e);
                    mEdgeCount--;
                    OnEdgeRemoved(e);
                }
            }
            return removed;
        }

        /// <summary>
        /// Remove multiple edges from the graph. 
        /// This method has no effect if the edge list empty,
        /// or does not contain the edge.
        /// </summary>
        /// <returns>Return the number of edges removed.</returns>
        /// <seealso cref="RemoveEdge"/>
        public int RemoveEdges(IEnumerable<TEdge> edges)
        {
            int cnt = 0;
            foreach (TEdge e in edges)
            {
                if (RemoveEdge(e))
                    cnt++;
            }
            return cnt;
        }
        #endregion

        #region IMutableGraph<TVertex,TEdge> interface
        /// <summary>
        /// Remove all vertices and edges from the graph
        /// </summary>
        public virtual void Clear()
        {
            // No VertexRemoved or EdgeRemoved events are raised here.
            mVertexRecords.Clear();
            mHeaderRecord.Next = mHeaderRecord;
            mHeaderRecord.Prev = mHeaderRecord;
            mEdgeCount = 0;
        }
        #endregion

        #region IMutableVertexAndEdgeListGraph interface
        /// <summary>
        /// Remove vertices that match predicate <paramref name="pred"/>
        /// </summary>
        public int RemoveVertexIf(IVertexPredicate<TVertex> pred)
        {
            // Matches are copied into a list first, since removing while enumerating Vertices
            // would change the linked list being walked.
            var vertices = new List<TVertex>(Vertices.FindWhere(pred));
            RemoveVertices(vertices);
            return vertices.Count;
        }

        /// <summary>
        /// Remove edges that match predicate <paramref name="pred"/>
        /// </summary>
        public int RemoveEdgeIf(IEdgePredicate<TVertex, TEdge> pred)
        {
            if (pred == null)
                throw new ArgumentNullException("predicate");
            // Copied before removal for the same reason; Edges walks the live lists.
            var edges = new List<TEdge>(Edges.FindWhere(pred));
            RemoveEdges(edges);
            return edges.Count;
        }
        #endregion

        #region IMutableIncidenceGraph interface
        /// <summary>
        /// Removes all edges incident to (in or out) <paramref name="v"/>
        /// </summary>
        /// <seealso cref="RemoveAdjEdgeIf"/>
        /// <seealso cref="RemoveUEdgeIf"/>
        public void ClearAdjEdges(TVertex v)
        {
            ClearUEdges(v);
        }

        /// <summary>
        /// Removes all edges incident to (in or out) <paramref name="v"/>
        /// If <paramref name="pred"/> is <c>true</c> remove the edge
        /// </summary>
        /// <seealso cref="RemoveUEdgeIf"/>
        /// <seealso cref="ClearAdjEdges"/>
        public int RemoveAdjEdgeIf(TVertex v, IEdgePredicate<TVertex, TEdge> pred)
        {
            return RemoveUEdgeIf(v, pred);
        }
        #endregion

        #region IMutableUndirectedIncidenceGraph interface
        /// <summary>
        /// Removes all edges incident to (in or out) <paramref name="v"/>
        /// </summary>
        /// <seealso cref="ClearAdjEdges"/>
        /// <seealso cref="RemoveUEdgeIf"/>
        public void ClearUEdges(TVertex v)
        {
            RemoveUEdgeIf(v, new AnyEdgePredicate<TVertex, TEdge>());
        }

        /// <summary>
        /// Removes all edges incident to (in or out) <paramref name="v"/>
        /// If <paramref name="pred"/> is <c>true</c> remove the edge
        /// </summary>
        /// <seealso cref="ClearUEdges"/>
        /// <seealso cref="RemoveAdjEdgeIf"/>
        public int RemoveUEdgeIf(TVertex v, IEdgePredicate<TVertex, TEdge> pred)
        {
            if (pred == null)
                throw new ArgumentNullException("predicate");
            VertexRecord u;
            if (!mVertexRecords.TryGetValue(v, out u))
                throw new VertexNotFoundException(v.ToString());
            // Copied because RemoveEdges changes the UEdgeList being filtered.
            var edges = new List<TEdge>(((IEnumerable<TEdge>)u.UEdgeList).FindWhere(pred));
            RemoveEdges(edges);
            return edges.Count;
        }
        #endregion

        #region ISortableVertexListGraph (Sort methods)
        /// <summary>
        /// Sort the vertex list with comparator <paramref name="comp"/>
        /// </summary>
        public IEnumerable<TVertex> SortVertices(IComparer<TVertex> comp)
        {
            List<TVertex> vertices = new List<TVertex>(Vertices);
            vertices.Sort(comp);

            // Relinks the existing records in sorted order; the dictionary and edge lists are left
            // unchanged.
            mHeaderRecord.Next = mHeaderRecord;
            mHeaderRecord.Prev = mHeaderRecord;
            foreach (TVertex v in vertices)
            {
                VertexRecord vr = mVertexRecords[v];
                vr.Next = mHeaderRecord;
                vr.Prev = mHeaderRecord.Prev;
                mHeaderRecord.Prev.Next = vr;
                mHeaderRecord.Prev = vr;
            }
            return Vertices;
        }
        #endregion

        #region ISortableIncidenceGraph/ISortableUndirectedIncidenceGraph(Sort methods)
        /// <summary>
        /// Sort edges adjacent to vertex <paramref name="v"/> with comparator <paramref name="comp"/>
        /// </summary>
        public IEnumerable<TEdge> SortAdjEdges(TVertex v, IComparer<TEdge> comp)
        {
            return SortUEdges(v, comp);
        }

        /// <summary>
        /// Sort edges adjacent to vertex <paramref name="v"/> with comparator <paramref name="comp"/>
        /// </summary>
        public IEnumerable<TEdge> SortUEdges(TVertex v, IComparer<TEdge> comp)
        {
            VertexRecord u;
            if (!mVertexRecords.TryGetValue(v, out u))
                throw new VertexNotFoundException("v");
            // Sorts the stored list in place and returns it, so the caller sees live data.
            List<TEdge> edges = u.UEdgeList;
            edges.Sort(comp);
            return edges;
        }
        #endregion

        private class VertexRecord
        {
            private readonly List<TEdge> mUEdgeList;

            #region Public members
            public VertexRecord(TVertex v)
            {
                Vertex = v;
                SelfLoopCount = 0;
                mUEdgeList = new List<TEdge>();
                Next = null;
                Prev = null;
            }

            /// <summary>
            /// Used only for the header sentinel, whose Vertex is the default value and is never
            /// yielded.
            /// </summary>
            public VertexRecord()
                : this(default(TVertex))
            { }

            public TVertex Vertex { get; private set; }
            public int SelfLoopCount { get; set; }
            public VertexRecord Next { get; set; }
            public VertexRecord Prev { get; set; }

            public List<TEdge> UEdgeList
            {
                get { return mUEdgeList; }
            }
            #endregion

            #region Private members

            /// <summary>
            /// Adjacent edges, with each self loop returned twice.
            /// </summary>
            public IEnumerable<TEdge> UEdges()
            {
                // The plain list is returned when there are no loops, which avoids building an
                // iterator.
                return (SelfLoopCount != 0) ? UEdgeIterator() : UEdgeList;
            }
 
            IEnumerable<TEdge> UEdgeIterator()
            {
                foreach (TEdge e in UEdgeList)
                {
                    yield return e;
                    if (GraphUtilities.IsSelfLoop(e))
                        yield return e;
                }
            }
            #endregion
        }
   }
}
