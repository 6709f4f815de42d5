/*
 * Collects placed components and tracks the size they cover measured from the origin, from which
 * the area and aspect ratio of the mapping follow.
 */
using System.Collections.Generic;

namespace i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper
{
  public class ComponentMapping : IComponentMapping
  {
    private double mWidth;
    private double mHeight;

    private List<IMappedComponentInfo> mMappedComponents;
    public List<IMappedComponentInfo> MappedComponents
    {
      get { return mMappedComponents; }
    }

    public double Width
    {
      get { return mWidth; }
    }

    public double Height
    {
      get { return mHeight; }
    }

    public double Area
    {
      get { return mWidth * mHeight; }
    }

    public double AspectRatio
    {
      // With no components both sizes are 0, so the ratio is NaN.
      get { return mWidth / mHeight; }
    }

    public ComponentMapping()
    {
      mMappedComponents = new List<IMappedComponentInfo>();
      mWidth = 0;
      mHeight = 0;
    }

    /// <summary>
    /// Width and height only grow. A component at (10, 20) sized 30 by 40 raises them to at least
    /// 40 and 60, giving an aspect ratio of about 0.67.
    /// </summary>
    public void AddMappedComponent(IMappedComponentInfo mappedComponent)
    {
      mMappedComponents.Add(mappedComponent);
      IComponentInfo info = mappedComponent.ComponentInfo;
      double bottom = mappedComponent.Y + info.Height;
      double right = mappedComponent.X + info.Width;
      if (mHeight < bottom)
        mHeight = bottom;
      if (mWidth < right)
        mWidth = right;
    }
  }
}
