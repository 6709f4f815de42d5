/*
 * Packs components into rows no wider than a target width, then stretches each full row so its
 * right edge lines up with the widest. Mapping first raises the target to the widest component,
 * then fills rows greedily in order, opening a new row whenever the next component would overflow
 * the current one. A second pass places components: rows stack downward by their tallest member,
 * and in every row but the last, leftover width becomes equal gaps between components. RowStruct
 * keeps each row's running width, tallest height and members.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper
{
    public class MapperFixedWidthTileToRows<TMapping>
        : IComponentMapper<TMapping>
        where TMapping : class, IComponentMapping, new()
    {
        public double MaximumWidth { get; private set; }
        public bool FixedComponentOrder { get; private set; }

        public MapperFixedWidthTileToRows(double maximumWidth)
            : this(maximumWidth, true)
        {
        }

        public MapperFixedWidthTileToRows(double maximumWidth, bool fixedComponentOrder)
        {
            MaximumWidth = maximumWidth;
            FixedComponentOrder = fixedComponentOrder;
        }

        public TMapping Mapping(IEnumerable<IComponentInfo> compInfos)
        {
            var sortedInfos = compInfos;
            if (!FixedComponentOrder)
            {
                // With FixedComponentOrder false, components are sorted tallest first before rows
                // are filled; otherwise the caller's order is kept.
                sortedInfos = MapperUtilities.OrderComponentsHighestFirst(compInfos);
            }

            var maximumWidth = MaximumWidth;
            foreach (var compInfo in sortedInfos)
            {
                // This raises only a local limit, and MaximumWidth stays unchanged for use below.
                // Example: MaximumWidth 80 with widths 120, 50 and 60 gives a limit of 120 and
                // rows [120] and [50, 60], where 80 would give three rows.
                maximumWidth = Math.Max(maximumWidth, compInfo.Width);
            }

            var rows = new List<RowStruct>();
            RowStruct row = null;
            foreach (var compInfo in sortedInfos)
            {
                // A new row opens for the first component or when adding this one would pass the
                // limit, so every row holds at least one component.
                if (row == null || row.Width + compInfo.Width > maximumWidth)
                {
                    row = new RowStruct();
                    rows.Add(row);
                }
                row.AddComponent(compInfo);
            }

            //-- Now we have the rows filled out.
            //-- Compute maxWidth 
            {
                var maxWidth = 0.0;
                foreach (var r in rows)
                {
                    maxWidth = Math.Max(maxWidth, r.Width);
                }
                // The width to match is the larger of the configured width and the widest row, so
                // rows are stretched to at least MaximumWidth.
                maxWidth = Math.Max(MaximumWidth, maxWidth);

                var answer = new TMapping();
                var y = 0.0;
                foreach (var r in rows)
                {
                    // Example: maxWidth 100 and a row of widths 30, 30 and 20 has 20 to spare, and
                    // interSpace 10 places them at x 0, 40 and 80, so the last ends at 100. The
                    // last row and single-component rows keep interSpace 0 and stay packed to the
                    // left.
                    var rowWidth = Math.Max(maxWidth - r.Width, 0.0);
                    var interSpace = 0.0;
                    var isLastRow = (r == rows.Last());
                    if (!isLastRow && r.ComponentCount > 1)
                    {
                        interSpace = rowWidth / (r.ComponentCount - 1);
                    }

                    var x = 0.0;
                    foreach (var compInfo in r.Components)
                    {
                        var mappedCompInfo = new MappedComponentInfo(x, y, compInfo);
                        answer.AddMappedComponent(mappedCompInfo);
                        x += interSpace + compInfo.Width;
                    }
                    // Rows stack with no vertical gap; each row is as tall as its tallest
                    // component, and every component in it shares the row's top y.
                    y += r.MaxHeight;
                }

                return answer;
            }
        }

        /// <summary>
        /// Running totals are updated as components are added, so row width and height are read
        /// without scanning the members again.
        /// </summary>
        private class RowStruct
        {
            private double mWidth;
            private double mMaxHeight;
            private List<IComponentInfo> mComponents;

            public double Width { get { return mWidth; } }
            public double MaxHeight { get { return mMaxHeight; } }

            public RowStruct()
            {
                mMaxHeight = 0.0;
                mWidth = 0.0;
                mComponents = new List<IComponentInfo>();
            }

            public void AddComponent(IComponentInfo compInfo)
            {
                mComponents.Add(compInfo);
                mMaxHeight = Math.Max(mMaxHeight, compInfo.Height);
                mWidth += compInfo.Width;
            }

            public int ComponentCount { get { return mComponents.Count; } }

            public IEnumerable<IComponentInfo> Components { get { return mComponents; } }
        }
    }
}
