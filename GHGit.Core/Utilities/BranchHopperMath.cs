/*
 * Clamps float and double values into an inclusive range.
 */
using System.Runtime.CompilerServices;
using System;

namespace GHGit.Core.Utilities
{
    public static class BranchHopperMath
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float Clamp(float value, float min, float max)
        {
            // An inverted range throws, while min equal to max is allowed and pins ordinary values
            // to it.
            if (min > max)
            {
                throw new ArgumentException($"{min} > {max} !");
            }

            // Clamp(5, 0, 3) returns 3 and Clamp(-1, 0, 3) returns 0; NaN fails both comparisons
            // and is returned unchanged.
            if (value < min)
            {
                return min;
            }
            else if (value > max)
            {
                return max;
            }
            else
            {
                return value;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double Clamp(double value, double min, double max)
        {
            if (min > max)
            {
                throw new ArgumentException($"{min} > {max} !");
            }

            if (value < min)
            {
                return min;
            }
            else if (value > max)
            {
                return max;
            }
            else
            {
                return value;
            }
        }
    }
}
