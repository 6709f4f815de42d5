/*
 * Packs the separate connected parts of a laid-out graph side by side so they do not overlap.
 * Vertices are grouped into Component sub-graphs by a caller-supplied index function, and each
 * group caches the layout bounding box of its members. The groups are split into multi-vertex
 * primaries and single-vertex singletons and sorted. A mapper from the Component.Mapper namespace
 * then assigns each group a position, and ApplyMapping moves every vertex and edge of the group
 * there through the shared Layout. Optional steps, applied in a fixed order, realign each group
 * first or pick a single-row, border or baseline arrangement for singletons.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using i2.NuGraph.Concepts;
using i2.NuGraph.Layout;
using i2.NuGraph.Layout.Algorithms;
using i2.NuGraph.Layout.Algorithms.Miscellaneous;
using i2.NuGraph.Collections;
using i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper;

namespace i2.Notebook.NuGraph.Extensions
{    
    public sealed class PackedComponentLayoutAlgorithm<TGraph, TVertex, TEdge>
        : LayoutAlgorithmBase<TGraph, TVertex, TEdge>
            where TGraph : IVertexListGraph<TVertex, TEdge>, IEdgeListGraph<TVertex, TEdge>
            where TEdge : IEdge<TVertex>
    {
        private Point mOrigin;
        private double mOffset;
        private bool mAutoAlign;
        private bool mOrderByHeight;
        private bool mSingleRow;
        private SingletonFormat mSingletonFormat;
        private double mAspectRatio;
        /// <summary>
        /// Returns the zero-based component index of a vertex; BuildComponentList uses it as a list
        /// index, so the indices must be non-negative.
        /// </summary>
        private i2.NuGraph.Func<TVertex, int> mVertexComponent;
        /// <summary>
        /// Orders two vertices; used only to break ties between single-vertex components, so
        /// singletons land in a stable order.
        /// </summary>
        private i2.NuGraph.Func<TVertex, TVertex, int> mVertexCompare;

        /// <summary>
        /// Defaults: 40 units between components, origin at (0,0), no realignment, ordering by
        /// counts, singletons along a baseline, and a square target aspect ratio.
        /// </summary>
        public PackedComponentLayoutAlgorithm(TGraph visitedGraph, Layout<TVertex, TEdge> visitedLayout,
            i2.NuGraph.Func<TVertex, int> vertexComponent, i2.NuGraph.Func<TVertex, TVertex, int> vertexCompare)
                : base(visitedGraph, visitedLayout)
        {
            mOrigin = new Point(0, 0);
            mOffset = 40;
            mAutoAlign = false;
            mSingleRow = false;
            mOrderByHeight = false;
            mSingletonFormat = SingletonFormat.Baseline;
            mAspectRatio = 1.0;

            mVertexComponent = vertexComponent;
            mVertexCompare = vertexCompare;
        }

        #region Properties

        public Point Origin { get { return mOrigin; } set { mOrigin = value; } }
        public double Offset { get { return mOffset; } set { mOffset = value; } }
        /// <summary>
        /// Half the offset goes around each component on every side, so two neighbours end up
        /// Offset apart; with the default 40 each component gets a 20-unit margin.
        /// </summary>
        public double Margin { get { return mOffset / 2; } }
        public bool AutoAlign { get { return mAutoAlign; } set { mAutoAlign = value; } }
        public bool OrderByHeight { get { return mOrderByHeight; } set { mOrderByHeight = value; } }
        public bool SingleRow { get { return mSingleRow; } set { mSingleRow = value; } }
        public SingletonFormat SingletonFormat { get { return mSingletonFormat; } set { mSingletonFormat = value; } }
        public double AspectRatio { get { return mAspectRatio; } set { mAspectRatio = value; } }

        #endregion


        #region Algorithm Steps

        /// <summary>
        /// Stops at the first layout that applies: single row, then border or baseline singletons,
        /// then the standard tiling. Auto-alignment runs before any of them because it changes
        /// component sizes.
        /// </summary>
        protected override void InternalCompute()
        {
            List<Component> componentList = BuildComponentList(mVertexComponent);
            if (componentList.Count == 0)
                return;

            List<Component> primaryComponents = null;
            List<Component> singletonComponents = null;
            List<Component> sortedComponents = ExtractSortedComponentLists(componentList, out primaryComponents, out singletonComponents);

            if (mAutoAlign)
                DoAutoAlignment(sortedComponents);

            // Single-row mode takes precedence over the singleton formats and uses the unsplit
            // list, which it re-sorts by counts.
            if (mSingleRow)
            {
                DoSingleRowLayout(componentList);
                return;
            }

            // The singleton formats need both kinds present; with only primaries or only
            // singletons, the standard tiling is used.
            bool doSpecialSingletonLayout = primaryComponents.Count != 0 && singletonComponents.Count != 0;
            if (doSpecialSingletonLayout && mSingletonFormat == SingletonFormat.Border)
            {
                DoSingletonBorderLayout(primaryComponents, singletonComponents);
                return;
            }
            
            if (doSpecialSingletonLayout && mSingletonFormat == SingletonFormat.Baseline)
            {
                DoSingletonBaselineLayout(primaryComponents, singletonComponents);
                return;
            }

            DoStandardLayout(sortedComponents);
        }

        /// <summary>
        /// Each component is realigned in place as a graph of its own, so its cached box is stale
        /// afterwards and must be rebuilt before any mapping reads Width or Height.
        /// </summary>
        private void DoAutoAlignment(List<Component> componentList)
        {
            foreach (Component component in componentList)
            {
                var aligner = new AxialAlignmentLayoutAlgorithm<Component, TVertex, TEdge>(component, base.Layout);
                // A target ratio below 1.0 asks for taller-than-wide packing, so each component is
                // aligned in portrait orientation to match.
                aligner.PortraitMode = (mAspectRatio < 1.0);
                aligner.Compute();

                component.RecalculateBoundingBox();
            }
        }

        private void DoSingleRowLayout(List<Component> componentList)
        {
            // Always sorted by vertex and edge counts here, even when OrderByHeight is set.
            componentList.Sort(new Comparison<Component>(CompareComponentCounts));

            var simpleComponentList = new List<IComponentInfo>(componentList.Count);
            foreach (var component in componentList)
                simpleComponentList.Add(component);

            var mapper = new MapperHorizontalOnly<ComponentMapping>();
            var mapping = mapper.Mapping(simpleComponentList);

            ApplyMapping(mapping);
        }

        private void DoSingletonBorderLayout(List<Component> primaryComponents, List<Component> singletonComponents)
        {
            var helper = new SingletonBorderLayoutHelper(primaryComponents, singletonComponents, mAspectRatio);
            ComponentMapping mapping = helper.Run();

            ApplyMapping(mapping);
        }

        private void DoSingletonBaselineLayout(List<Component> primaryComponents, List<Component> singletonComponents)
        {
            var helper = new SingletonBaselineLayoutHelper(primaryComponents, singletonComponents, mAspectRatio);
            ComponentMapping mapping = helper.Run();

            ApplyMapping(mapping);
        }

        /// <summary>
        /// Tiles primaries followed by singletons into rows aimed at the desired aspect ratio.
        /// </summary>
        private void DoStandardLayout(List<Component> sortedComponents)
        {
            var simpleComponentList = new List<IComponentInfo>(sortedComponents.Count);
            foreach (var component in sortedComponents)
                simpleComponentList.Add(component);

            var mapper = new MapperOptimalTileToRows<ComponentMapping>(mAspectRatio);
            var mapping = mapper.Mapping(simpleComponentList);

            ApplyMapping(mapping);
        }

        /// <summary>
        /// Moves each component so that its box's top-left corner sits at the mapped position
        /// offset by Origin. For example, with Origin (0,0), mapped position (200,50) and a current
        /// box corner of (30,10), the component is translated by (170,40).
        /// </summary>
        private void ApplyMapping(IComponentMapping mapping)
        {            
            foreach (var mappedComponent in mapping.MappedComponents)
            {
                double newLeft = mOrigin.X + mappedComponent.X;
                double newTop = mOrigin.Y + mappedComponent.Y;

                // Mappings can contain DummyComponent placeholders, which own no vertices and are
                // skipped here.
                var component = mappedComponent.ComponentInfo as Component;
                if (component != null)
                {
                    double oldLeft = component.BoundingBox.Left;
                    double oldTop = component.BoundingBox.Top;                    
                    component.Translate(newLeft - oldLeft, newTop - oldTop);
                }
            }
        }

        #endregion


        #region Building Components

        /// <summary>
        /// Makes two passes over the vertices: the first sizes the list and the second fills it.
        /// For example, indices 0 and 2 give a count of 3, so index 1 also gets a Component.
        /// </summary>
        private List<Component> BuildComponentList(i2.NuGraph.Func<TVertex, int> vertexComponent)
        {
            int componentCount = 0;
            foreach (TVertex vertex in VisitedGraph.Vertices)
            {
                int index = vertexComponent(vertex);
                componentCount = Math.Max(componentCount, index + 1);
            }

            List<Component> componentList = new List<Component>(componentCount);
            for (int i = 0; i < componentCount; i++)
                componentList.Add(new Component(base.VisitedGraph, base.Layout, this.Margin));

            foreach (TVertex vertex in VisitedGraph.Vertices)
            {
                int index = vertexComponent(vertex);
                // Vertices must be added before edges so that each component's bounding box starts
                // from vertex geometry.
                componentList[index].AddVertex(vertex);
            }            

            foreach (TEdge edge in VisitedGraph.Edges)
            {
                // An edge is filed under the component of its first endpoint, which assumes both
                // endpoints share a component.
                int index = vertexComponent(edge.Vertex1);
                componentList[index].AddEdge(edge);
            }

            return componentList;
        }


        #endregion


        #region Utilities

        /// <summary>
        /// Returns primaries followed by singletons. The two out lists hold the same Component
        /// objects, so later changes made through either view are seen by both.
        /// </summary>
        private List<Component> ExtractSortedComponentLists(List<Component> componentList,
            out List<Component> primaryComponents, out List<Component> singletonComponents)
        {
            primaryComponents = new List<Component>();
            singletonComponents = new List<Component>();
            foreach (Component component in componentList)
            {
                // Anything with at most one vertex counts as a singleton.
                if (component.VertexCount > 1)
                    primaryComponents.Add(component);
                else
                    singletonComponents.Add(component);
            }

            if (mOrderByHeight)
                primaryComponents.Sort(new Comparison<Component>(CompareComponentHeights));
            else
                primaryComponents.Sort(new Comparison<Component>(CompareComponentCounts));

            // Without height ordering, singletons are sorted only by the vertex comparer, since
            // their vertex and edge counts do not separate them.
            if (mOrderByHeight)
                singletonComponents.Sort(new Comparison<Component>(CompareComponentHeights));
            else
                singletonComponents.Sort(new Comparison<Component>(CompareSingletonComponents));

            List<Component> sortedComponents = new List<Component>(componentList.Count);
            sortedComponents.AddRange(primaryComponents);
            sortedComponents.AddRange(singletonComponents);
            return sortedComponents;
        }
        
        /// <summary>
        /// Sorts in descending order: more vertices first, then more edges. Equal singletons fall
        /// back to the vertex comparer. For example, a component with 3 vertices against one with 5
        /// gives 5-3=2 &gt; 0, so the larger one sorts first.
        /// </summary>
        private int CompareComponentCounts(Component comp1, Component comp2)
        {            
            int diff = comp2.VertexCount - comp1.VertexCount;
            if (diff == 0)
                diff = comp2.EdgeCount - comp1.EdgeCount;
            if (diff == 0 && comp1.VertexCount == 1) 
                diff = CompareSingletonComponents(comp1, comp2);

            return diff;
        }

        private int CompareComponentHeights(Component comp1, Component comp2)
        {
            // Math.Sign turns the fractional height difference into -1, 0 or 1, so tallest comes
            // first. Equal heights fall back to ordering by counts.
            int diff = Math.Sign(comp2.Height - comp1.Height);
            if (diff == 0)
                diff = CompareComponentCounts(comp1, comp2);

            return diff;
        }

        /// <summary>
        /// Compares the first vertex of each component, which is its only vertex when it is a
        /// singleton.
        /// </summary>
        private int CompareSingletonComponents(Component comp1, Component comp2)
        {
            TVertex vertex1 = CollectionUtilities.FindFirst<TVertex>(comp1.Vertices);
            TVertex vertex2 = CollectionUtilities.FindFirst<TVertex>(comp2.Vertices);
            int diff = mVertexCompare(vertex1, vertex2);

            return diff;
        }

        #endregion

        #region Component Layout Helper

        /// <summary>
        /// A sub-graph holding one component's vertices and edges. It keeps a bounding box of their
        /// current layout geometry, which sizes it for the mappers and anchors it for Translate.
        /// </summary>
        private class Component : VertexAndEdgeListGraph<TVertex, TEdge>, IComponentInfo
        {
            private TGraph mVisitedGraph;
            private Layout<TVertex, TEdge> mVisitedLayout;
            private Rect mBoundingBox;
            private double mMargin;

            public double Margin { get { return mMargin; } }
            public Rect BoundingBox { get { return mBoundingBox; } }            
            /// <summary>
            /// Width and Height include the margin on both sides; for example, a 100-wide box with
            /// margin 20 reports a Width of 140.
            /// </summary>
            public double Width { get { return mBoundingBox.Width + 2 * mMargin; } }
            public double Height { get { return mBoundingBox.Height + 2 * mMargin; } }
            
            public Component(TGraph visitedGraph, Layout<TVertex, TEdge> visitedLayout, double margin)
            {
                mVisitedGraph = visitedGraph;
                mVisitedLayout = visitedLayout;
                // The first vertex or edge added sets the box outright; Union only widens it after
                // that, since a union with Rect.Empty gives NaN sizes under Mono.
                mBoundingBox = Rect.Empty;
                mMargin = margin;
            }

            public override bool AddVertex(TVertex v)
            {                
                bool added = base.AddVertex(v);
                // Only a newly added vertex changes the box, so adding a duplicate leaves it as it
                // was.
                if (added && mBoundingBox.IsEmpty)
                    mBoundingBox = mVisitedLayout.BoundingBox(v);
                else if (added)
                    mBoundingBox.Union(mVisitedLayout.BoundingBox(v));

                return added;
            }

            public override bool AddEdge(TEdge e)
            {                
                bool added = base.AddEdge(e);
                if (added && mBoundingBox.IsEmpty)
                    mBoundingBox = mVisitedLayout.BoundingBox(e);
                else if (added)
                    mBoundingBox.Union(mVisitedLayout.BoundingBox(e));

                return added;
            }

            /// <summary>
            /// Moves every vertex and edge by the vector and shifts the cached box by the same
            /// amount, so Translate never has to rebuild it from the layout.
            /// </summary>
            public void Translate(double x, double y)
            {                                
                var vec = new Vector(x, y);
                mVisitedLayout.Translate(Vertices, Edges, vec);
                mBoundingBox = GeometryExtensions.Offset(mBoundingBox, vec);
            }

            /// <summary>
            /// Rebuilds the box from the current layout of all members; it is needed after anything
            /// other than Translate has moved them.
            /// </summary>
            public Rect RecalculateBoundingBox()
            {
                mBoundingBox = mVisitedLayout.BoundingBox(Vertices, Edges);
                return mBoundingBox;
            }
        }

        #endregion


        #region Dummy Component Layout Helper

        /// <summary>
        /// A size-only placeholder in a mapping that stands for a block already packed; it holds no
        /// vertices, so ApplyMapping ignores it.
        /// </summary>
        private class DummyComponent : IComponentInfo
        {
            private double mWidth;
            private double mHeight;

            public double Width { get { return mWidth; } }
            public double Height { get { return mHeight; } }
            public double Area { get { return mWidth * mHeight; } }

            public DummyComponent()
            {
                mWidth = 0.0;
                mHeight = 0.0;
            }

            public DummyComponent(double width, double height)
            {
                mWidth = width;
                mHeight = height;
            }
        }

        #endregion

        
        #region Singleton-Border Layout Helper

        /// <summary>
        /// Packs the primaries first, then packs the singletons around a placeholder the size of
        /// that primary block, so singletons fill the space around it.
        /// </summary>
        private class SingletonBorderLayoutHelper
        {
            private List<Component> mPrimaryComponents;
            private List<Component> mSingletonComponents;

            private double mDesiredAspectRatio;

            public SingletonBorderLayoutHelper(List<Component> primaryComponents,
                List<Component> singletonComponents, double desiredAspectRatio)
            {
                mPrimaryComponents = primaryComponents;
                mSingletonComponents = singletonComponents;

                mDesiredAspectRatio = desiredAspectRatio;
            }

            public ComponentMapping Run()
            {                                
                // The first pass uses a zero-area dummy, which PackComponentList leaves out, so
                // only the primaries are packed.
                var dummyComponent = new DummyComponent();                
                var primaryMapping = PackComponentList(dummyComponent, mPrimaryComponents);

                dummyComponent = new DummyComponent(primaryMapping.Width, primaryMapping.Height);
                var singletonMapping = PackComponentList(dummyComponent, mSingletonComponents);
                
                // The `as Component` test drops the placeholder from the second mapping; the
                // singleton positions are added to the primary mapping with their coordinates
                // unchanged.
                foreach (var mappedComponent in singletonMapping.MappedComponents)
                {
                    var component = mappedComponent.ComponentInfo as Component;
                    if (component != null)
                        primaryMapping.AddMappedComponent(new MappedComponentInfo(mappedComponent.X, mappedComponent.Y, mappedComponent.ComponentInfo));
                }
                return primaryMapping;
            }

            private ComponentMapping PackComponentList(DummyComponent dummyComponent, List<Component> componentList)
            {
                // An empty list gives an empty mapping without calling the mapper.
                if (componentList.Count == 0)
                    return new ComponentMapping();

                var simpleComponentList = new List<IComponentInfo>(componentList.Count);
                // A placeholder with no area is left out so it takes up no slot.
                if (dummyComponent.Area > 0.0)
                    simpleComponentList.Add(dummyComponent);
                foreach (var component in componentList)
                    simpleComponentList.Add(component);

                var mapper = new MapperOptimalTileToRows<ComponentMapping>(mDesiredAspectRatio);
                var mapping = mapper.Mapping(simpleComponentList);

                return mapping;
            }
        }

        #endregion


        #region Singleton-Baseline Layout Helper

        /// <summary>
        /// Searches over one shared row width: for each candidate width, the primaries are tiled
        /// into rows and the singletons are tiled into rows below them, and the search aims at the
        /// desired aspect ratio.
        /// </summary>
        private class SingletonBaselineLayoutHelper
        {
            private List<Component> mPrimaryComponents;
            private List<Component> mSingletonComponents;

            private double mDesiredAspectRatio;

            public SingletonBaselineLayoutHelper(List<Component> primaryComponents,
                List<Component> singletonComponents, double desiredAspectRatio)
            {
                mPrimaryComponents = primaryComponents;
                mSingletonComponents = singletonComponents;

                mDesiredAspectRatio = desiredAspectRatio;
            }

            public ComponentMapping Run()
            {                
                double minPrimaryWidth = Double.MaxValue;
                double maxPrimaryWidth = 0.0;
                double totalPrimaryWidth = 0.0;
                GetWidthInfo(mPrimaryComponents, out minPrimaryWidth, out maxPrimaryWidth, out totalPrimaryWidth);

                double minSingletonWidth = Double.MaxValue;
                double maxSingletonWidth = 0.0;
                double totalSingletonWidth = 0.0;
                GetWidthInfo(mSingletonComponents, out minSingletonWidth, out maxSingletonWidth, out totalSingletonWidth);

                // Worked figures: primary widths 100 and 60 with singletons 20, 20 and 20 give
                // maxMaxWidth 100, maxTotalWidth 160 and startWidth 10.
                double maxMaxWidth = Math.Max(maxPrimaryWidth, maxSingletonWidth);
                double maxTotalWidth = Math.Max(totalPrimaryWidth, totalSingletonWidth);
                double startWidth = 0.5 * Math.Min(minPrimaryWidth, minSingletonWidth);

                // GetFixedWidthMapping is handed over as the function to evaluate at each
                // candidate width; the two trailing numbers are further settings of the search.
                var widthAdjuster = new BisectionWidthAdjuster<ComponentMapping>(
                    GetFixedWidthMapping, mDesiredAspectRatio,
                    maxMaxWidth, maxTotalWidth, startWidth, 0.01, 22);

                ComponentMapping mapping = widthAdjuster.Compute();
                
                return mapping;
            }

            /// <summary>
            /// For an empty list the outputs stay at MaxValue, 0 and 0; the Math.Min in Run then
            /// takes the other list's minimum.
            /// </summary>
            private void GetWidthInfo(List<Component> componentList,
                out double minWidth, out double maxWidth, out double totalWidth)
            {
                minWidth = Double.MaxValue;
                maxWidth = 0.0;                
                totalWidth = 0.0;                
                foreach (var component in componentList)
                {
                    // These are margin-inclusive widths, which match what the mappers receive.
                    totalWidth += component.Width;

                    maxWidth = Math.Max(maxWidth, component.Width);
                    minWidth = Math.Min(minWidth, component.Width);
                }
            }

            /// <summary>
            /// The singleton rows start at the primary block's height, so the two groups never
            /// overlap vertically and both use the same width.
            /// </summary>
            private ComponentMapping GetFixedWidthMapping(double width)
            {
                ComponentMapping primaryMapping = GetFixedWidthMapping(mPrimaryComponents, width);
                ComponentMapping singletonMapping = GetFixedWidthMapping(mSingletonComponents, width);

                double yShift = primaryMapping.Height;
                foreach (var component in singletonMapping.MappedComponents)
                    primaryMapping.AddMappedComponent(new MappedComponentInfo(component.X, component.Y + yShift, component.ComponentInfo));

                return primaryMapping;
            }

            /// <summary>
            /// Tiles the components into rows that fit the given width.
            /// </summary>
            private ComponentMapping GetFixedWidthMapping(List<Component> componentList, double width)
            {
                var simpleComponentList = new List<IComponentInfo>(componentList.Count);
                foreach (var component in componentList)
                    simpleComponentList.Add(component);

                var mapper = new MapperFixedWidthTileToRows<ComponentMapping>(width);                
                var mapping = mapper.Mapping(simpleComponentList);

                return mapping;
            }
        }

        #endregion
    }
}
