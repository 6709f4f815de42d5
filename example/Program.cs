// The host's part, done as the charting program does it: reads a chart file into the stand-in
// chart, builds the grouped graph, lays it out with the packed component layout, draws the
// result back onto the chart and prints the chart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using i2.Notebook.Internal.Models;
using i2.Notebook.NuGraph.Extensions;
using i2.NuGraph.Algorithms.Component;
using i2.NuGraph.Charts;
using i2.NuGraph.Layout;
using Interop.i2NotebookData;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Returns 1 for a wrong argument count or an unreadable chart and 0 after printing;
            // exceptions thrown later, during layout or rendering, are not caught here.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono Example.exe CHART-FILE");
                return 1;
            }
            LNChart6 chart;
            try
            {
                chart = ReadChart(args[0]);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidDataException)
            {
                Console.Error.WriteLine(args[0] + ": " + e.Message);
                return 1;
            }

            // The populator's Compute must run before the components are numbered, since
            // ConnectedComponentsAlgorithm reads the graph's vertex and edge lists when it runs.
            var graph = new UndirectedChartGraph(ManagedChartUtilities.GetChartModel(chart));
            var populator = new ChartGroupedGraphPopulator<UndirectedChartGraph>(chart, graph, true);
            populator.Compute();
            var layout = new Layout<ChartVertex, ChartEdge>();
            new ChartGroupedLayoutPopulator<UndirectedChartGraph>(chart, graph, layout).Compute();
            // Components are numbered from 0 in the order of each one's first vertex in the
            // graph's list.
            var components = new ConnectedComponentsAlgorithm<UndirectedChartGraph, ChartVertex, ChartEdge>(graph);
            components.Compute();
            // VertexComponent is handed over as a method, so the layout reads the numbers filled
            // in by the Compute above; a vertex not in the graph at that point throws
            // KeyNotFoundException.
            var algorithm = new PackedComponentLayoutAlgorithm<UndirectedChartGraph, ChartVertex, ChartEdge>(
                graph, layout, components.VertexComponent, ExtensionMethods.CompareChartVerticesByTypeAndLabelEnhanced);
            algorithm.Compute();
            // Render replaces each link's corners with the edge's control points rounded to whole
            // numbers, reversed when the edge's Vertex1 is not the link's first end.
            new ChartGroupedLayoutRenderer<UndirectedChartGraph, PackedComponentLayoutAlgorithm<UndirectedChartGraph, ChartVertex, ChartEdge>>(chart, algorithm).Render();

            foreach (LNEnd end in chart.Ends)
                Console.WriteLine("end {0} {1} {2} {3}", end.Id, end.Model.Label, end.X, end.Y);
            foreach (LNLink link in chart.Links)
            {
                // Corners print as "x,y" in order from the link's first end, the same form
                // ReadItem reads back; a corner at 3, 4 prints as "3,4".
                var corners = Enumerable.Range(0, link.CornerCount).Select(i => link.get_Corner(i).X + "," + link.get_Corner(i).Y);
                Console.WriteLine(string.Join(" ", new[] { "link", link.Model.ItemId.ToString(), link.Model.EndA.ItemId.ToString(), link.Model.EndB.ItemId.ToString() }.Concat(corners)));
            }
            // With no avoided items this prints just "avoided:"; otherwise each id follows after
            // one space.
            Console.WriteLine("avoided:" + string.Concat(populator.AvoidItems.Select(e => " " + e.ItemId)));
            return 0;
        }

        /// <summary>
        /// Reads a chart file: one item a line, fields split by white space, '#' starts a comment.
        /// </summary>
        static LNChart6 ReadChart(string path)
        {
            var chart = new LNChart6();
            var ends = new Dictionary<int, LNEnd>();
            string[] lines = File.ReadAllLines(path);
            for (int n = 0; n < lines.Length; n++)
            {
                // Text from the first '#' on is dropped, and a null separator splits on any white
                // space, so "end 1 A x # note" gives end, 1, A and x; blank and comment-only lines
                // yield no fields.
                string[] fields = lines[n].Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0)
                    continue;
                try
                {
                    ReadItem(chart, ends, fields);
                }
                catch (Exception e)
                {
                    // Line numbers count from 1; the message is kept but the exception type is
                    // replaced.
                    throw new InvalidDataException("line " + (n + 1) + ": " + e.Message);
                }
            }
            return chart;
        }

        static void ReadItem(LNChart6 chart, Dictionary<int, LNEnd> ends, string[] fields)
        {
            switch (fields[0])
            {
                case "end":
                    if (fields.Length < 10)
                        throw new FormatException("an end needs id, type, label, x, y, left, top, width and height");
                    // numbers[0] is the id, numbers[1] and [2] are x and y, and [3] to [6] are
                    // left, top, width and height; fields 2 and 3 stay text, so a type or label
                    // cannot hold a space.
                    int[] numbers = new[] { 1, 4, 5, 6, 7, 8, 9 }.Select(i => int.Parse(fields[i])).ToArray();
                    // A repeated id is rejected before AddEnd, so the chart never gets two ends
                    // with one id.
                    if (ends.ContainsKey(numbers[0]))
                        throw new FormatException("end " + numbers[0] + " is already there");
                    LNEnd end = chart.AddEnd(numbers[0], fields[2], fields[3], numbers[1], numbers[2], numbers[3], numbers[4], numbers[5], numbers[6]);
                    ends.Add(end.Id, end);
                    // Words after the ninth field are flags; any other word must name a
                    // Representation, and the last such word wins.
                    foreach (string flag in fields.Skip(10))
                    {
                        if (flag == "hidden")
                            end.Model.IsVisible = false;
                        else if (flag == "ordered")
                            end.Model.IsOrdered = true;
                        else if (flag == "selected")
                            end.Selected = true;
                        else
                            end.Model.Representation = ParseName<Representation>(flag);
                    }
                    break;
                case "link":
                    if (fields.Length < 4)
                        throw new FormatException("a link needs id and two end ids");
                    // Both ends must appear on earlier lines, since FindEnd sees only ends read so
                    // far.
                    LNLink link = chart.AddLink(int.Parse(fields[1]), FindEnd(ends, fields[2]), FindEnd(ends, fields[3]), LinkDirection.None);
                    foreach (string word in fields.Skip(4))
                    {
                        // A word with exactly one comma is a corner, such as "10,20"; "1,2,3"
                        // falls through to ParseName and fails.
                        string[] xy = word.Split(',');
                        if (xy.Length == 2)
                            link.AddCorner(int.Parse(xy[0]), int.Parse(xy[1]));
                        else if (word == "hidden")
                            link.Model.IsVisible = false;
                        else
                            link.Model.Direction = ParseName<LinkDirection>(word);
                    }
                    break;
                case "group":
                    // Each listed end's Group is set to the new group, replacing any group it had;
                    // a bare "group" line makes an empty group.
                    chart.AddGroup(fields.Skip(1).Select(id => FindEnd(ends, id)).ToArray());
                    break;
                default:
                    throw new FormatException("unknown item '" + fields[0] + "'");
            }
        }

        static LNEnd FindEnd(Dictionary<int, LNEnd> ends, string id)
        {
            LNEnd end;
            if (!ends.TryGetValue(int.Parse(id), out end))
                throw new FormatException("no end " + id);
            return end;
        }

        static T ParseName<T>(string name)
        {
            // IsDefined matches names exactly and case-sensitively, so "box" and numeric words
            // such as "1" are rejected.
            if (!Enum.IsDefined(typeof(T), name))
                throw new FormatException("unknown word '" + name + "'");
            return (T)Enum.Parse(typeof(T), name);
        }
    }
}
