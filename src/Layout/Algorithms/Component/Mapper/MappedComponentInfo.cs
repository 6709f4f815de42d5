/*
 * Immutable record of where one component sits in a mapping: its top-left X and Y and the
 * component it places.
 */
namespace i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper
{
  public class MappedComponentInfo : IMappedComponentInfo
  {
    public double X { get; private set; }
    public double Y { get; private set; }
    public IComponentInfo ComponentInfo { get; private set; }

    public MappedComponentInfo(double x, double y, IComponentInfo componentInfo)
    {
      X = x;
      Y = y;
      ComponentInfo = componentInfo;
    }
  }
}
