/*
 * Searches for a width whose mapping has an aspect ratio close to the desired one by bisecting a
 * width interval. The caller supplies a function that builds a mapping for a given width. Compute
 * calls it at both bounds and then at midpoints, keeping the mapping with the smallest absolute
 * error as BestMapping and BestError. The search runs only when the error signs at the two bounds
 * differ. It stops on the error tolerance, the width tolerance or the mapping limit.
 */
using System;

namespace i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper
{
  public class BisectionWidthAdjuster<TMapping> where TMapping : class, IComponentMapping, new()
  {
    private readonly i2.NuGraph.Func<double, TMapping> mGetMappingFunc;

    private readonly double mDesiredAspectRatio;

    private readonly double mLowerWidth;
    private readonly double mUpperWidth;
    private readonly double mWidthTolerance;
    private readonly double mErrorTolerance;

    private readonly int mMaxMappings;

    /// <summary>
    /// Number of mapping calls made by the last Compute, counting the two at the bounds.
    /// </summary>
    private int mMappingCount;
    public double DesiredAspectRatio
    {
      get { return mDesiredAspectRatio; }
    }
    public int MappingCount
    {
      get { return mMappingCount; }
    }

    private TMapping mBestMapping;
    private double mBestError;

    public TMapping BestMapping
    {
      get { return mBestMapping; }
    }

    public double BestError
    {
      get { return mBestError; }
    }

    public BisectionWidthAdjuster(
        i2.NuGraph.Func<double, TMapping> getMappingFunc,
        double desiredAspectRatio,
        double lowerWidth,
        double upperWidth,
        double widthTolerance,
        double errorTolerance,
        int maxMappings)
    {
      mGetMappingFunc = getMappingFunc;
      mDesiredAspectRatio = desiredAspectRatio;
      mLowerWidth = lowerWidth;
      mUpperWidth = upperWidth;
      mWidthTolerance = widthTolerance;
      mErrorTolerance = errorTolerance;
      mMaxMappings = maxMappings;
      mMappingCount = 0;
      mBestMapping = default(TMapping);
      // Until Compute runs, BestMapping is null and BestError is MaxValue.
      mBestError = double.MaxValue;
    }

    public TMapping Compute()
    {
      double lowerWidth = mLowerWidth;
      TMapping lowerMapping = mGetMappingFunc(lowerWidth);
      double lowerError = MapperUtilities.GetAspectRatioError(
          lowerMapping.AspectRatio, DesiredAspectRatio);
      int lowerSign = Math.Sign(lowerError);
      mMappingCount = 1;

      double upperWidth = mUpperWidth;
      TMapping upperMapping = mGetMappingFunc(upperWidth);
      double upperError = MapperUtilities.GetAspectRatioError(
          upperMapping.AspectRatio, DesiredAspectRatio);
      int upperSign = Math.Sign(upperError);
      mMappingCount = 2;

      mBestMapping = lowerMapping;
      mBestError = lowerError;

      // On a tie, the lower-bound mapping is kept.
      if (Math.Abs(upperError) < Math.Abs(lowerError))
      {
        mBestMapping = upperMapping;
        mBestError = upperError;
      }

      // The function needs to change signs.
      if (lowerSign * upperSign >= 0)
        return mBestMapping;

      // The two bound calls count toward mMaxMappings, so with a limit of 5 this loop makes at
      // most three more calls.
      while (mMappingCount++ < mMaxMappings)
      {
        double midWidth = (lowerWidth + upperWidth) / 2;
        TMapping midMapping = mGetMappingFunc(midWidth);
        double midError = MapperUtilities.GetAspectRatioError(
            midMapping.AspectRatio, DesiredAspectRatio);
        int midSign = Math.Sign(midError);

        if (Math.Abs(midError) < Math.Abs(mBestError))
        {
          mBestMapping = midMapping;
          mBestError = midError;

          // The error tolerance is tested only when the midpoint improves on the best so far.
          if (Math.Abs(mBestError) < mErrorTolerance)
            break;
        }

        // The root stays bracketed because the midpoint replaces whichever bound has the same
        // sign. For example, with bounds 100 and 500, a midpoint of 300 that has the lower bound's
        // sign gives bounds 300 and 500, and the next midpoint is 400.
        if (midSign == lowerSign)
        {
          lowerWidth = midWidth;
          lowerError = midError;
          lowerSign = midSign;
          lowerMapping = midMapping;
        }
        else
        {
          upperWidth = midWidth;
          upperError = midError;
          upperSign = midSign;
          upperMapping = midMapping;
        }

        // Width tolerance is already reached, midWidth won't change in the
        // subsequent loops.
        if (upperWidth - lowerWidth < mWidthTolerance)
          break;
      }

      return mBestMapping;
    }
  }
}
