/*
 * Searches for the row width whose tiled layout best meets DesiredAspectRatio, reusing
 * MapperFixedWidthTileToRows for each trial width. Mapping stores the ordered components in
 * mSortedCompInfos, measures them, and hands BisectionWidthAdjuster a width range from the widest
 * component to the sum of all widths, along with GetFixedWidthMapping. That callback builds a row
 * tiling for a given width from the stored list. The field must be set before the adjuster runs,
 * and each Mapping call overwrites it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper
{
    public class MapperOptimalTileToRows<TMapping>
        : IComponentMapper<TMapping>
        where TMapping : class, IComponentMapping, new()
    {
        private IEnumerable<IComponentInfo> mSortedCompInfos;

        public double DesiredAspectRatio { get; private set; }
        public bool FixedComponentOrder { get; private set; }

        public MapperOptimalTileToRows(double desiredAspectRatio)
            : this(desiredAspectRatio, true)
        {
            mSortedCompInfos = null;
        }

        public MapperOptimalTileToRows(double desiredAspectRatio, bool fixedComponentOrder)
        {
            DesiredAspectRatio = desiredAspectRatio;
            FixedComponentOrder = fixedComponentOrder;
        }

        public TMapping Mapping(IEnumerable<IComponentInfo> compInfos)
        {
            mSortedCompInfos = compInfos;
            if (!FixedComponentOrder)
            {
                mSortedCompInfos = MapperUtilities.OrderComponentsHighestFirst(compInfos);
            }

            var widthTolerance = double.MaxValue;
            var maxComponentWidth = 0.0;
            var totalWidth = 0.0;
            // No row can be narrower than the widest component, and putting every component in one
            // row gives the total width, so these two bound the search.
            foreach (var compInfo in mSortedCompInfos)
            {
                totalWidth += compInfo.Width;
                maxComponentWidth = Math.Max(maxComponentWidth, compInfo.Width);
                widthTolerance = Math.Min(widthTolerance, compInfo.Width);
            }

            // The width tolerance is half the narrowest component width; 0.01 and 22 go to the
            // bisector unchanged.
            widthTolerance = 0.5 * widthTolerance;
            var bisector = new BisectionWidthAdjuster<TMapping>(
                new i2.NuGraph.Func<double,TMapping>(GetFixedWidthMapping),
                DesiredAspectRatio, maxComponentWidth, totalWidth, widthTolerance, 0.01, 22);
            var answer = bisector.Compute();

            return answer;
        }

        private TMapping GetFixedWidthMapping(double width)
        {
            // Each trial builds a fresh mapper with its default fixed order, so the order chosen
            // in Mapping is kept.
            var mapping = new MapperFixedWidthTileToRows<TMapping>(width).Mapping(mSortedCompInfos);
            return mapping;
        }
    }
}
