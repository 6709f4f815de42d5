/*
 * Tiles components into rows, choosing for each one in turn the row that keeps the overall
 * bounding box closest to DesiredAspectRatio, or a new row when that scores better. FindBestRow
 * measures the layout so far from the RowStruct totals and compares the adjusted efficiency of
 * every option. Once all rows are filled, components are placed left to right in each row with no
 * gaps, and rows stack downward by their tallest member. Rows are not stretched to a common width.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper
{
    public class MapperTileToRows<TMapping>
        : IComponentMapper<TMapping>
        where TMapping : class, IComponentMapping, new()
    {
        public double DesiredAspectRatio { get; private set; }
        public bool FixedComponentOrder { get; private set; }

        public MapperTileToRows(double desiredAspectRatio)
            : this(desiredAspectRatio, true)
        {
        }

        public MapperTileToRows(double desiredAspectRatio, bool fixedComponentOrder)
        {
            DesiredAspectRatio = desiredAspectRatio;
            FixedComponentOrder = fixedComponentOrder;
        }

        public TMapping Mapping(IEnumerable<IComponentInfo> compInfos)
        {
            var sortedInfos = compInfos;
            if (!FixedComponentOrder)
            {
                sortedInfos = MapperUtilities.OrderComponentsHighestFirst(compInfos);
            }

            var rows = new List<RowStruct>();
            foreach (var compInfo in sortedInfos)
            {
                // A null result means there are no rows yet or a new row scored best.
                var bestRow = FindBestRow(compInfo, rows);
                if (bestRow == null)
                {
                    bestRow = new RowStruct();
                    rows.Add(bestRow);
                }
                bestRow.AddComponent(compInfo);
            }

            //-- Iterate over the rows
            var answer = new TMapping();
            var y = 0.0;
            foreach (var row in rows)
            {
                var x = 0.0;
                foreach (var compInfo in row.Components)
                {
                    var mappedCompInfo = new MappedComponentInfo(x, y, compInfo);
                    answer.AddMappedComponent(mappedCompInfo);
                    x += compInfo.Width;
                }
                // Each row's height is that of its tallest member, so the next row starts just
                // below it.
                y += row.MaxHeight;
            }

            return answer;
        }

        private RowStruct FindBestRow(IComponentInfo compInfo, List<RowStruct> rows)
        {
            // The current bounding box is as wide as the widest row and as tall as all row heights
            // added together.
            var currentWidth = 0.0;
            var currentHeight = 0.0;
            var currentArea = 0.0;
            foreach (var row in rows)
            {
                currentWidth = Math.Max(currentWidth, row.Width);
                currentHeight += row.MaxHeight;
                currentArea += row.ComponentArea;
            }

            RowStruct bestRow = null;
            // The baseline is a new row below the others: width grows only if the component is
            // wider than every row, and height grows by its full height. A row must beat this
            // score strictly, so a tie goes to a new row, and among rows with equal scores the
            // first wins.
            var maxEfficiency = MapperUtilities.AdjustedEfficiency(
                Math.Max(currentWidth, compInfo.Width),
                currentHeight + compInfo.Height,
                DesiredAspectRatio);
            foreach (var row in rows)
            {
                var width = Math.Max(currentWidth, row.Width + compInfo.Width);
                var height = currentHeight;
                // Joining a row adds only the part of the component's height that rises above that
                // row's current tallest member.
                if (compInfo.Height > row.MaxHeight)
                {
                    height += compInfo.Height - row.MaxHeight;
                }

                // Example: ratio 1, one row 100 wide and 50 tall, and a 50x50 component. A new row
                // gives 100x100, aspect 1 and efficiency 1; joining gives 150x50, aspect 3 and
                // efficiency 1/3, so a new row is chosen.
                var efficiency = MapperUtilities.AdjustedEfficiency(width, height, DesiredAspectRatio);
                if (efficiency > maxEfficiency)
                {
                    maxEfficiency = efficiency;
                    bestRow = row;
                }
            }
            return bestRow;
        }

        /// <summary>
        /// Per-row totals are updated on each add and read by FindBestRow for every placement.
        /// </summary>
        private class RowStruct
        {
            private double mWidth;
            private double mMaxHeight;
            private double mComponentArea;
            private List<IComponentInfo> mComponents;

            public double Width { get { return mWidth; } }
            public double MaxHeight { get { return mMaxHeight; } }
            public double ComponentArea { get { return mComponentArea; } }

            public RowStruct()
            {
                mMaxHeight = 0.0;
                mWidth = 0.0;
                mComponentArea = 0.0;
                mComponents = new List<IComponentInfo>();
            }

            public void AddComponent(IComponentInfo compInfo)
            {
                mComponents.Add(compInfo);
                mMaxHeight = Math.Max(mMaxHeight, compInfo.Height);
                mWidth += compInfo.Width;
                mComponentArea += compInfo.Width * compInfo.Height;
            }

            public int ComponentCount { get { return mComponents.Count; } }

            public IEnumerable<IComponentInfo> Components { get { return mComponents; } }
        }
    }
}
