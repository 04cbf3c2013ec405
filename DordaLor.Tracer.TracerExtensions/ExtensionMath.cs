using System;

namespace DordaLor.Tracer.TracerExtensions
{
    public static class ExtensionMath
    {
        /// <summary>
        /// Calculates the least squares slope and y-offset for the given x and y values.
        /// </summary>
        /// <param name="xs">X values.</param>
        /// <param name="ys">Y values.</param>
        /// <param name="slope">The determined slope.</param>
        /// <param name="offset">The determined y-offset.</param>
        public static void LeastSquares(double[] xs, double[] ys, out double slope, out double offset)
        {
            // Mismatched lengths would pair x and y values wrongly, so this fails before any sums
            // are taken.
            if (xs.Length != ys.Length)
            {
                throw new Exception("size of xs and ys differ");
            }

            // With no points there is nothing to fit; slope 1 and offset 0 are returned instead of
            // dividing by zero.
            if (xs.Length == 0 || ys.Length == 0)
            {
                slope = 1;
                offset = 0;
                return;
            }
            double xa = 0.0, ya = 0.0;
            int i;
            for (i = 0; i < xs.Length; i++)
            {
                xa += xs[i];
                ya += ys[i];
            }

            xa /= xs.Length;
            ya /= xs.Length;

            // Sums of deviations from the means; if all x values are equal Sxx stays zero and the
            // slope is not finite.
            double Sxy = 0, Sxx = 0;

            for (int j = 0; j < xs.Length; j++)
            {
                Sxy += (xs[j] - xa) * (ys[j] - ya);
                Sxx += (xs[j] - xa) * (xs[j] - xa);
            }
            // Example: xs {0,1,2}, ys {1,3,5} give means 1 and 3, Sxy 4, Sxx 2, so slope 2 and
            // offset 1.
            slope = Sxy / Sxx;
            offset = ya - slope * xa;
        }

    }
}
