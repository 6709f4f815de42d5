/*
 * Contracts for packing layout components: a mapper takes component sizes and returns a mapping
 * that holds each placed component with its position, plus the overall width, height, area and
 * aspect ratio.
 */
using System.Collections.Generic;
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

namespace i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper
{
    /// <summary>
    /// Basic interface for application specific ComponentMapping objects.
    /// </summary>
    public interface IComponentMapping
    {
        double Width { get; }
        double Height { get; }

        double Area { get; }
        double AspectRatio { get; }

        List<IMappedComponentInfo> MappedComponents { get; }

        void AddMappedComponent(IMappedComponentInfo mappedComponent);
    }

    /// <summary>
    /// Interface for the component mapper utilities.
    /// </summary>
    public interface IComponentMapper<TMapping>
        where TMapping : class, IComponentMapping, new()
    {
        /// <summary>
        /// The class and new() constraints let an implementation create the returned TMapping
        /// itself with a parameterless constructor, then fill it through AddMappedComponent.
        /// </summary>
        TMapping Mapping(IEnumerable<IComponentInfo> compInfos);
    }

}
