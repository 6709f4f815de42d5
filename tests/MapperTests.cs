/*
 * Tests the component mappers, which place component boxes of given width and height within one
 * rectangle, along with the width adjusters and utilities they use. Boxes builds inputs from flat
 * width and height pairs, and Places reads back each placed box's top left. The expected values
 * are worked by hand from those sizes.
 */
using System.Collections.Generic;
using System.Linq;
using i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper;
using Xunit;

public class MapperTests
{
    class Box : IComponentInfo
    {
        public Box(double width, double height) { Width = width; Height = height; }
        public double Width { get; private set; }
        public double Height { get; private set; }
    }

    static List<IComponentInfo> Boxes(params double[] sizes)
    {
        var boxes = new List<IComponentInfo>();
        for (int i = 0; i < sizes.Length; i += 2)
            boxes.Add(new Box(sizes[i], sizes[i + 1]));
        return boxes;
    }

    static double[][] Places(IComponentMapping mapping)
    {
        return mapping.MappedComponents.Select(m => new[] { m.X, m.Y }).ToArray();
    }

    static ComponentMapping FixedWidth(List<IComponentInfo> boxes, double width)
    {
        return new MapperFixedWidthTileToRows<ComponentMapping>(width).Mapping(boxes);
    }

    [Fact]
    public void OneLineMappersPlaceEachAfterThePrevious()
    {
        // Boxes 10×5, 20×30 and 5×10 in a row land at x 0, 10 and 30, giving a width of 35 and the
        // tallest height of 30. Stacked tallest first, the heights are 30, 10 and 5, at y 0, 30
        // and 40.
        var boxes = Boxes(10, 5, 20, 30, 5, 10);

        var row = new MapperHorizontalOnly<ComponentMapping>().Mapping(boxes);
        Assert.Equal(new[] { new[] { 0.0, 0 }, new[] { 10.0, 0 }, new[] { 30.0, 0 } }, Places(row));
        Assert.Equal(new[] { 35.0, 30 }, new[] { row.Width, row.Height });

        var tallestFirst = new MapperVerticalOnly<ComponentMapping>(false).Mapping(boxes);
        Assert.Equal(new[] { 30.0, 10, 5 }, tallestFirst.MappedComponents.Select(m => m.ComponentInfo.Height));
        Assert.Equal(new[] { new[] { 0.0, 0 }, new[] { 0.0, 30 }, new[] { 0.0, 40 } }, Places(tallestFirst));
    }

    [Fact]
    public void FixedWidthSpreadsFullRowsAndGivesAWideComponentItsOwnRow()
    {
        // At width 100, two 40-wide boxes fit and a third would make 120, so it starts row two at
        // y 20, the first row's tallest. The full first row is spread so that its second box ends
        // at 100, at x 60. The last row, 40 and 30, is not spread.
        var rows = FixedWidth(Boxes(40, 10, 40, 20, 40, 10, 30, 10), 100);
        Assert.Equal(new[] { new[] { 0.0, 0 }, new[] { 60.0, 0 }, new[] { 0.0, 20 }, new[] { 40.0, 20 } }, Places(rows));

        // The 150-wide box takes row one alone and widens the mapping to 150. The two 40s share
        // row two at y 10.
        var wide = FixedWidth(Boxes(150, 10, 40, 10, 40, 10), 100);
        Assert.Equal(new[] { new[] { 0.0, 0 }, new[] { 0.0, 10 }, new[] { 40.0, 10 } }, Places(wide));
        Assert.Equal(150, wide.Width);
    }

    [Fact]
    public void AspectRatioMappersTileSquaresToASquare()
    {
        // Four 10×10 squares at ratio 1 are expected to come out as two rows of two, 20 high, at
        // four distinct positions.
        var squares = Boxes(10, 10, 10, 10, 10, 10, 10, 10);
        var mappings = new List<ComponentMapping>
        {
            new MapperOptimalTileToRows<ComponentMapping>(1.0).Mapping(squares),
            new MapperTileToRows<ComponentMapping>(1.0).Mapping(squares),
            new MapperGrowingRectangle<ComponentMapping>(1.0).Mapping(squares),
        };
        // The bisection stops within its width tolerance, so its rows may be spread a little.
        Assert.All(mappings, m => Assert.InRange(m.Width, 20, 21.25));
        Assert.All(mappings, m => Assert.Equal(20, m.Height));
        Assert.All(mappings, m => Assert.Equal(4, m.MappedComponents.Select(p => p.X + "," + p.Y).Distinct().Count()));
    }

    [Fact]
    public void GrowingRectangleGrowsTowardTheAspectRatio()
    {
        var squares = Boxes(10, 10, 10, 10, 10, 10);

        // Three 10×10 squares at ratio 10 make one row of 30×10, and at ratio 0.1 one column of
        // 10×30.
        var wide = new MapperGrowingRectangle<ComponentMapping>(10.0).Mapping(squares);
        Assert.Equal(new[] { 30.0, 10 }, new[] { wide.Width, wide.Height });
        var tall = new MapperGrowingRectangle<ComponentMapping>(0.1).Mapping(squares);
        Assert.Equal(new[] { 10.0, 30 }, new[] { tall.Width, tall.Height });
        // A component taller than the root can only grow it downward.
        var down = new MapperGrowingRectangle<ComponentMapping>(10.0).Mapping(Boxes(10, 10, 10, 20));
        Assert.Equal(new[] { 0.0, 10 }, Places(down)[1]);
        // A later component wider and taller than the root takes the root's height and goes right.
        var larger = new MapperGrowingRectangle<ComponentMapping>(1.0).Mapping(Boxes(10, 10, 20, 20));
        Assert.Equal(new[] { 10.0, 0 }, Places(larger)[1]);
        // An empty list gives null rather than an empty mapping.
        Assert.Null(new MapperGrowingRectangle<ComponentMapping>(1.0).Mapping(Boxes()));
    }

    [Fact]
    public void WidthAdjustersFindTheWidthNearestTheAspectRatio()
    {
        // Nine 10×10 squares in fixed-width rows: width 30 makes three rows of three, 30×30, which
        // is ratio 1.
        var boxes = Boxes(10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10);
        i2.NuGraph.Func<double, ComponentMapping> map = w => FixedWidth(boxes, w);

        var bisection = new BisectionWidthAdjuster<ComponentMapping>(map, 1.0, 10, 90, 1, 0.01, 22);
        var brent = new BrentWidthAdjuster<ComponentMapping>(map, 1.0, 10, 90, 1, 0.01, 22);
        Assert.Equal(1.0, bisection.Compute().AspectRatio);
        Assert.Equal(1.0, brent.Compute().AspectRatio);
        Assert.True(bisection.MappingCount > 2 && brent.MappingCount > 2);
        // The middle width's rows come out narrower than it; the bound still moves to the middle.
        var optimal = new MapperOptimalTileToRows<ComponentMapping>(1.0).Mapping(Boxes(50, 20, 50, 10, 20, 20, 20, 50));
        Assert.InRange(optimal.AspectRatio, 0.99, 1.01);

        // Both ends too wide: no sign change, so the better end comes back after two mappings.
        var noChange = new BisectionWidthAdjuster<ComponentMapping>(map, 0.1, 30, 90, 1, 0.01, 22);
        Assert.Equal(30, noChange.Compute().Width);
        Assert.Equal(2, noChange.MappingCount);
        var brentNoChange = new BrentWidthAdjuster<ComponentMapping>(map, 0.1, 30, 90, 1, 0.01, 22);
        Assert.Equal(30, brentNoChange.Compute().Width);
        Assert.Equal(2, brentNoChange.MappingCount);
    }

    [Fact]
    public void UtilitiesScoreAspectRatioAndMappingGrowsFromZero()
    {
        // The error is positive above the target and negative below it, and 2 and 0.5 are expected
        // to be equally far from 1.
        Assert.Equal(0.5, MapperUtilities.GetAspectRatioError(2, 1));
        Assert.Equal(-0.5, MapperUtilities.GetAspectRatioError(0.5, 1));
        Assert.Equal(0.5, MapperUtilities.AdjustedEfficiency(20, 10, 1.0));
        Assert.Equal(0.25, MapperUtilities.AdjustedEfficiency(10, 20, 100, 1.0));
        Assert.Equal(new[] { 3.0, 2 }, MapperUtilities.OrderComponentsHighestFirst(Boxes(1, 2, 1, 3)).Select(b => b.Height));

        // The mapping starts at zero size, so one 30×15 box placed at (10, 5) makes it 40×20, with
        // an aspect ratio of 2.
        var mapping = new ComponentMapping();
        mapping.AddMappedComponent(new MappedComponentInfo(10, 5, new Box(30, 15)));
        Assert.Equal(new[] { 40.0, 20, 2 }, new[] { mapping.Width, mapping.Height, mapping.AspectRatio });
    }
}
