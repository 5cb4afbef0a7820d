/*
 * Numeric helpers: Clamp limits a double to [min, max] but passes NaN through, and the Equals
 * extension treats two doubles as equal when they differ by less than 10^-precision.
 */
using System;

namespace AntiRansomware.Helper
{
    public static class MathHelper
    {
        public static double Clamp(double value, double min, double max)
        {
            if (Double.IsNaN(value))
                return Double.NaN;
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }
        
        public static bool Equals(this double value, double other, byte precision = 12) {
            double diff = Math.Abs(value - other);
            double margin = Math.Pow(10, -precision);
            return(diff < margin);
        }
    }
}
