/*
 * Finds the same kind of width as the bisection adjuster, using a root search that mixes inverse
 * quadratic interpolation and bisection. Every width evaluation goes through brent_func, which
 * builds the mapping, counts the call and keeps the mapping with the smallest absolute error.
 * Compute returns that tracked best mapping, not the root zbrent finds. The search runs only when
 * the errors at the two bounds have opposite signs; otherwise the better bound is returned.
 */
using System;

namespace i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper
{
  public class BrentWidthAdjuster<TMapping> where TMapping : class, IComponentMapping, new()
  {
    private readonly i2.NuGraph.Func<double, TMapping> mGetMappingFunc;

    private readonly double mDesiredAspectRatio;

    private readonly double mLowerWidth;
    private readonly double mUpperWidth;
    private readonly double mWidthTolerance;
    private readonly double mErrorTolerance;

    private readonly int mMaxMappings;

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

    public BrentWidthAdjuster(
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
      mBestError = double.MaxValue;
    }

    public TMapping Compute()
    {
      double lowerWidth = mLowerWidth;
      double lowerError = brent_func(lowerWidth);
      int lowerSign = Math.Sign(lowerError);

      double upperWidth = mUpperWidth;
      double upperError = brent_func(upperWidth);
      int upperSign = Math.Sign(upperError);

      if (lowerSign * upperSign < 0)
      {
        // The two bound evaluations are subtracted from the limit so the total number of mappings
        // stays within mMaxMappings.
        zbrent(brent_func,
               lowerWidth, lowerError, upperWidth, upperError, mWidthTolerance, mErrorTolerance, mMaxMappings - 2);
      }

      return mBestMapping;
    }

    /// <summary>
    /// Used for the bound checks and for each trial point, so BestMapping reflects every width
    /// tried. The first call always becomes the best because mBestError starts at MaxValue.
    /// </summary>
    private double brent_func(double width)
    {
      mMappingCount++;

      TMapping mapping = mGetMappingFunc(width);
      double error = MapperUtilities.GetAspectRatioError(
          mapping.AspectRatio, DesiredAspectRatio);

      if (Math.Abs(error) < Math.Abs(mBestError))
      {
        mBestMapping = mapping;
        mBestError = error;
      }

      return error;
    }

    // see http://numerical.recipes/book.html
    private double zbrent(i2.NuGraph.Func<double, double> func, double x1, double f1, double x2, double f2, double xtol, double ftol, int itmax)
    {
      const double EPS = double.Epsilon;
      int iter;
      // b holds the current estimate, c a point whose error has the opposite sign so the root lies
      // between b and c, and a the previous b. d is the last step and e the step before it.
      double a = x1, b = x2, c = x2, d = 0, e = 0, fa = f1, fb = f2, fc, p, q, r, s, tol1, xm;
      fc = fb;
      for (iter = 0; iter < itmax; iter++)
      {
        if ((fb > 0.0 && fc > 0.0) || (fb < 0.0 && fc < 0.0))
        {
          c = a; //Rename a, b, c and adjust bounding interval d.
          fc = fa;
          e = d = b - a;
        }
        if (Math.Abs(fc) < Math.Abs(fb))
        {
          a = b;
          b = c;
          c = a;
          fa = fb;
          fb = fc;
          fc = fa;
        }
        // The search stops when xm, half the bracket width, is within tol1 (about half of xtol),
        // or when the error at b is within ftol.
        tol1 = 2.0 * EPS * Math.Abs(b) + 0.5 * xtol; //Convergence check.
        xm = 0.5 * (c - b);
        if (Math.Abs(xm) <= tol1 || Math.Abs(fb) <= ftol)
        {
          return b;
        }
        if (Math.Abs(e) >= tol1 && Math.Abs(fa) > Math.Abs(fb))
        {
          s = fb / fa; //Attempt inverse quadratic interpolation.
          if (a == c)
          {
            p = 2.0 * xm * s;
            q = 1.0 - s;
          }
          else
          {
            q = fa / fc;
            r = fb / fc;
            p = s * (2.0 * xm * q * (q - r) - (b - a) * (r - 1.0));
            q = (q - 1.0) * (r - 1.0) * (s - 1.0);
          }
          if (p > 0.0) q = -q; //Check whether in bounds.
          p = Math.Abs(p);
          double min1 = 3.0 * xm * q - Math.Abs(tol1 * q);
          double min2 = Math.Abs(e * q);
          // The interpolated step is accepted only if it stays inside the bracket and is smaller
          // than half the step before last; otherwise a bisection step of xm is taken.
          if (2.0 * p < (min1 < min2 ? min1 : min2))
          {
            e = d; //Accept interpolation.
            d = p / q;
          }
          else
          {
            d = xm; //Interpolation failed, use bisection.
            e = d;
          }
        }
        else //Bounds decreasing too slowly, use bisection.
        {
          d = xm;
          e = d;
        }
        a = b; //Move last best guess to a.
        fa = fb;
        // A step never shrinks below tol1, so a tiny step still moves b by tol1 toward c.
        if (Math.Abs(d) > tol1)
          b += d;
        else
          b += CopySign(tol1, xm); //Evaluate new trial root.
        fb = func(b);
      }
      return 0.0;
    }

    /// <summary>
    /// Returns the magnitude of x with the sign of y, with a zero y counted as positive;
    /// CopySign(0.5, -3) gives -0.5.
    /// </summary>
    private double CopySign(double x, double y)
    {
      return y >= 0 ? Math.Abs(x) : (-Math.Abs(x));
    }
  }
}
