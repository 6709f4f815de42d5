using i2.Notebook;
using i2.NuGraph;
using i2.NuGraph.Charts;
using i2.NuGraph.Collections;
using i2.Notebook.Internal.Models;
using i2.NuGraph.Concepts;
using i2.NuGraph.Predicates;
using i2.NuGraph.Exceptions;
using i2.NuGraph.Representations;
using i2.NuGraph.Algorithms.Component;
using i2.NuGraph.Layout;
using i2.NuGraph.Concepts.Layout;


namespace i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper
{
    /// <summary>
    /// ComponentInfo contract for description of the objects that are needed to model a hierarchically layed out graph.
    /// </summary>
    public interface IComponentInfo
    {
        /// <summary>
        /// The size the component takes when it is placed.
        /// </summary>
        double Width { get; }
        double Height { get; }
    }

    /// <summary>
    /// A tuple that contains info about what shape component is.
    /// </summary>
    public interface IMappedComponentInfo
    {
        /// <summary>
        /// The city block X coord.
        /// </summary>
        double X { get; }
        /// <summary>
        /// The City block Y coord.
        /// </summary>
        double Y { get; }

        /// <summary>
        /// The size of the component.
        /// </summary>
        IComponentInfo ComponentInfo { get; }
    }
}
