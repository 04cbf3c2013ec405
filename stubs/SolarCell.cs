// Stand-in physics for the instrument stand-ins under stubs/: the solar cell that the simulated
// source-meter and DAQ device are wired to. Not part of the product.
using System;

namespace Stubs
{
    /// <summary>
    /// One-diode cell under constant light at 25 °C; currents are given as the cell delivers them
    /// (positive at short circuit).
    /// </summary>
    internal static class SolarCell
    {
        const double Iph = 0.95, I0 = 1e-8, N = 1.3, Rs = 0.02, Rsh = 40.0;
        const double Vt = 1.380649e-23 * 298.15 / 1.602176634e-19;

        static double Residual(double v, double i)
        {
            return Iph - I0 * (Math.Exp((v + i * Rs) / (N * Vt)) - 1) - (v + i * Rs) / Rsh - i;
        }

        /// <summary>Current at the given terminal voltage.</summary>
        public static double Current(double v)
        {
            return Bisect(i => Residual(v, i));
        }

        /// <summary>Terminal voltage at the given current.</summary>
        public static double Voltage(double i)
        {
            return Bisect(v => Residual(v, i));
        }

        // Both residuals fall as their argument grows, so the root is bracketed in [-100, 100].
        static double Bisect(Func<double, double> f)
        {
            double lo = -100, hi = 100;
            for (int k = 0; k < 100; k++)
            {
                double mid = (lo + hi) / 2;
                if (f(mid) > 0) lo = mid; else hi = mid;
            }
            return (lo + hi) / 2;
        }
    }
}
