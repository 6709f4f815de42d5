/*
 * Lays components out in a single row from left to right, each at y 0 and starting where the
 * previous one ends, with no gaps; with FixedComponentOrder false they are first sorted tallest
 * first.
 */
using System.Collections.Generic;

namespace i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper
{
    public class MapperHorizontalOnly<TMapping>
        : IComponentMapper<TMapping>
        where TMapping : class, IComponentMapping, new()
    {
        public bool FixedComponentOrder { get; private set; }

        public MapperHorizontalOnly()
            : this(true)
        {
        }

        public MapperHorizontalOnly(bool fixedComponentOrder)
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

            var answer = new TMapping();
            var x = 0.0;
            foreach (var compInfo in sortedInfos)
            {
                var mappedCompInfo = new MappedComponentInfo(x, 0.0, compInfo);
                answer.AddMappedComponent(mappedCompInfo);
                // Example: widths 40, 25 and 10 are placed at x 0, 40 and 65.
                x += compInfo.Width;
            }
            return answer;
        }
    }
}
