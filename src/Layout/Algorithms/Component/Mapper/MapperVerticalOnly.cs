/*
 * Stacks components in a single column from top to bottom, each at x 0 and starting where the
 * previous one ends, with no gaps; with FixedComponentOrder false they are first sorted tallest
 * first.
 */
using System.Collections.Generic;

namespace i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper
{
    public class MapperVerticalOnly<TMapping>
        : IComponentMapper<TMapping>
        where TMapping : class, IComponentMapping, new()
    {
        public bool FixedComponentOrder { get; private set; }

        public MapperVerticalOnly()
            : this(true)
        {
        }

        public MapperVerticalOnly(bool fixedComponentOrder)
        {
            FixedComponentOrder = fixedComponentOrder;
        }

        public TMapping Mapping(IEnumerable<IComponentInfo> compInfos)
        {
            var sortedInfos = compInfos;
            if (!FixedComponentOrder)
            {
                sortedInfos = MapperUtilities.OrderComponentsHighestFirst(compInfos);
            }

            TMapping answer = new TMapping();
            var y = 0.0;
            foreach (IComponentInfo compInfo in sortedInfos)
            {
                var mappedCompInfo = new MappedComponentInfo(0.0, y, compInfo);
                answer.AddMappedComponent(mappedCompInfo);
                // Example: heights 30, 20 and 50 are placed at y 0, 30 and 50.
                y += compInfo.Height;
            }
            return answer;
        }
    }
}
