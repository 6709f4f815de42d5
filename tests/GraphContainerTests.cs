/*
 * Tests two graph containers over string vertices: UGraph, an undirected graph with per-vertex
 * edge lists, and VertexAndEdgeListGraph, a plain list graph. The tests check the order in which
 * edges are listed, degrees that count a self loop twice, the rejection of self loops, parallel,
 * duplicate and dangling edges, and the order of add and remove events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using i2.Notebook.NuGraph.Extensions;
using i2.NuGraph.Concepts;
using i2.NuGraph.Exceptions;
using i2.NuGraph.Predicates;
using Xunit;

public class GraphContainerTests
{
    /// <summary>
    /// ToString joins the two vertex names, so event text and failures read as "ab".
    /// </summary>
    class Edge : IEdge<string>
    {
        public Edge(string v1, string v2) { Vertex1 = v1; Vertex2 = v2; }
        public string Vertex1 { get; private set; }
        public string Vertex2 { get; private set; }
        public override string ToString() { return Vertex1 + Vertex2; }
    }

    /// <summary>
    /// Used by RemoveEdgeIf to match every edge with either end on Vertex.
    /// </summary>
    class TouchesVertex : IEdgePredicate<string, Edge>
    {
        public string Vertex;
        public bool Test(Edge e) { return e.Vertex1 == Vertex || e.Vertex2 == Vertex; }
    }

    static UGraph<string, Edge> Triangle(out Edge ab, out Edge bc, out Edge ca)
    {
        var graph = new UGraph<string, Edge>();
        // The vertices are added as c, a, b, and ca, ab and bc sit in the lists of c, a and b, so
        // Edges lists them as ca, ab, bc.
        graph.AddVertices(new[] { "c", "a", "b" });
        graph.AddEdges(new[] { ab = new Edge("a", "b"), bc = new Edge("b", "c"), ca = new Edge("c", "a") });
        return graph;
    }

    [Fact]
    public void UGraphKeepsAdjacencyAndRemovesWithEvents()
    {
        Edge ab, bc, ca;
        var graph = Triangle(out ab, out bc, out ca);
        var events = new List<string>();
        graph.EdgeRemoved += e => events.Add("edge " + e);
        graph.VertexRemoved += v => events.Add("vertex " + v);

        Assert.Equal(new[] { ca, ab, bc }, graph.Edges);   // each edge once, from its Vertex1's list
        Assert.Equal(2, graph.UDegree("a"));
        // Asking for b to a still finds ab, which was added as a to b.
        Assert.Equal(new[] { ab }, graph.UEdges("b", "a"));
        Assert.Equal(new[] { "a", "b", "c" }, graph.SortVertices(Comparer<string>.Default));

        // Removing b removes ab and bc first, with their events ahead of the vertex event, so only
        // ca is left.
        Assert.True(graph.RemoveVertex("b"));
        Assert.Equal(new[] { "edge ab", "edge bc", "vertex b" }, events);
        Assert.Equal(1, graph.EdgeCount);
        Assert.Equal(1, graph.UDegree("c"));
        Assert.False(graph.RemoveVertex("b"));
        Assert.Equal(1, graph.RemoveEdgeIf(new TouchesVertex { Vertex = "a" }));
        Assert.True(graph.IsEdgesEmpty);
    }

    [Fact]
    public void UGraphSelfLoopsCountTwiceWhereAllowed()
    {
        var strict = new UGraph<string, Edge>();
        strict.AddVertex("a");
        Assert.Throws<SelfLoopsNotAllowedException>(() => strict.AddEdge(new Edge("a", "a")));

        // With these two flags the graph takes the self loop that the default constructor rejects.
        var graph = new UGraph<string, Edge>(true, true);
        graph.AddVertices(new[] { "a", "b" });
        var loop = new Edge("a", "a");
        graph.AddEdge(loop);
        graph.AddEdge(new Edge("a", "b"));
        // The loop counts 2 and ab counts 1, giving a degree of 3. UEdgeCount counts 2 distinct
        // edges, while UEdges lists the loop twice.
        Assert.Equal(3, graph.UDegree("a"));
        Assert.Equal(2, graph.UEdgeCount("a"));
        Assert.Equal(2, graph.UEdges("a").Count(e => e == loop));
        Assert.True(graph.RemoveEdge(loop));
        Assert.Equal(1, graph.UDegree("a"));
        Assert.Equal(0, graph.SelfLoopCount("a"));
    }

    [Fact]
    public void UGraphRejectsParallelDuplicateAndDanglingEdges()
    {
        // With false, an edge between a and b is refused even when given the other way round.
        var graph = new UGraph<string, Edge>(false);
        graph.AddVertices(new[] { "a", "b" });
        var ab = new Edge("a", "b");
        graph.AddEdge(ab);
        Assert.Throws<ParallelEdgeNotAllowedException>(() => graph.AddEdge(new Edge("b", "a")));
        Assert.Throws<VertexNotFoundException>(() => graph.AddEdge(new Edge("a", "x")));
        Assert.Throws<VertexNotFoundException>(() => graph.UDegree("x"));
        Assert.Throws<ArgumentException>(() => graph.AddVertex("a"));

        // The default graph takes the reversed parallel edge. Setting CheckDuplicateEdges then
        // refuses the same edge object a second time.
        var parallel = new UGraph<string, Edge>();
        parallel.AddVertices(new[] { "a", "b" });
        parallel.AddEdge(ab);
        parallel.AddEdge(new Edge("b", "a"));
        Assert.Equal(2, parallel.UDegree("a"));
        parallel.CheckDuplicateEdges = true;
        Assert.Throws<ArgumentException>(() => parallel.AddEdge(ab));
    }

    [Fact]
    public void ListGraphAddsRemovesAndSortsWithEvents()
    {
        var graph = new VertexAndEdgeListGraph<string, Edge>();
        var events = new List<string>();
        graph.VertexAdded += v => events.Add("+" + v);
        graph.VertexRemoved += v => events.Add("-" + v);
        graph.EdgeAdded += e => events.Add("+" + e);
        graph.EdgeRemoved += e => events.Add("-" + e);
        // The duplicate "b" is kept: it fires a second add event and is still there after one
        // removal.
        graph.AddVertices(new[] { "b", "a", "b" });
        var ab = new Edge("a", "b");
        graph.AddEdge(ab);

        // Only "b" and "a" are removed, so the count is 2. Edge ab stays, because this graph does
        // not remove edges with their vertices.
        Assert.Equal(2, graph.RemoveVertices(new[] { "b", "x", "a" }));
        Assert.Equal(new[] { "+b", "+a", "+b", "+ab", "-b", "-a" }, events);
        Assert.Equal(new[] { "b" }, graph.Vertices);
        Assert.True(graph.RemoveEdge(ab));
        Assert.False(graph.RemoveEdge(ab));
        Assert.Equal(new[] { "-b", "-a", "-ab" }, events.Skip(4));
        graph.AddVertices(new[] { "c", "a" });
        Assert.Equal(new[] { "a", "b", "c" }, graph.SortVertices(Comparer<string>.Default));
    }
}
