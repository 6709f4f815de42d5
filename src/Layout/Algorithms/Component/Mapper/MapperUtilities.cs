/*
 * Helpers shared by the mappers: ordering components by height, and scoring a bounding box against
 * a desired aspect ratio and, optionally, against how much of its area the components fill. Every
 * AdjustedEfficiency overload ends in the four-argument one, with -1 meaning that no total area
 * was given.
 */
using System;
using System.Collections.Generic;

namespace i2.Notebook.NuGraph.Extensions.Layout.Algorithms.Component.Mapper
{
    public static class MapperUtilities
    {
        public static IEnumerable<IComponentInfo> OrderComponentsHighestFirst(
            IEnumerable<IComponentInfo> compInfos)
        {
            // Copies the input into a new list so the caller's sequence is left as it is, then
            // sorts by height descending; List.Sort is not stable, so equal heights may not keep
            // their input order.
            var slist = new List<IComponentInfo>(compInfos);
            slist.Sort(delegate(IComponentInfo x, IComponentInfo y)
                       { return y.Height.CompareTo(x.Height); });
            return slist;
        }

        public static double AdjustedEfficiency<TMapping>(
            TMapping mapping,
            double desiredAspectRatio)
            where TMapping : class, IComponentMapping
        {
            return AdjustedEfficiency(
                mapping.Width,
                mapping.Height,
                -1.0,
                desiredAspectRatio);
        }

        public static double AdjustedEfficiency<TMapping>(
            TMapping mapping,
            double totalAreaAllComponents,
            double desiredAspectRatio)
            where TMapping : class, IComponentMapping
        {
            return AdjustedEfficiency(
                mapping.Width,
                mapping.Height,
                totalAreaAllComponents,
                desiredAspectRatio);
        }

        public static double AdjustedEfficiency(
            double width,
            double height,
            double desiredAspectRatio)
        {
            return AdjustedEfficiency(width, height, -1.0, desiredAspectRatio);
        }

        public static double AdjustedEfficiency(
            double width,
            double height,
            double totalAreaAllComponents,
            double desiredAspectRatio)
        {
            // A negative total area, as passed by the overloads without one, leaves area
            // efficiency at 1 so only the aspect ratio counts.
            var areaEfficiency = (totalAreaAllComponents >= 0)
                              ? totalAreaAllComponents / (width * height)
                              : 1.0;
            var aspectRatio = width / height;
            var aspectRatioAdjustment = aspectRatio / desiredAspectRatio;
            // Dividing the smaller ratio by the larger keeps the factor at most 1, reaching 1 only
            // at the desired ratio. Example: 200x100, desired 1, total area 15000 gives area
            // efficiency 0.75, aspect factor 2 and a result of 0.375.
            var adjustedEfficiency = (aspectRatioAdjustment < 1.0)
                                 ? areaEfficiency * aspectRatioAdjustment
                                 : areaEfficiency / aspectRatioAdjustment;
            return adjustedEfficiency;
        }

        public static double GetAspectRatioError(double actualAspectRatio, double desiredAspectRatio)
        {
            var error = 0.0;
            // The error is signed: positive when wider than desired, negative when narrower, and 0
            // when equal. Example: with desired 1, actual 2 gives 0.5 and actual 0.5 gives -0.5.
            if (actualAspectRatio > desiredAspectRatio)
            {
                error = 1.0 - desiredAspectRatio / actualAspectRatio;
            }
            else
            {
                error = actualAspectRatio / desiredAspectRatio - 1.0;
            }
            return error;
        }
    }
}
