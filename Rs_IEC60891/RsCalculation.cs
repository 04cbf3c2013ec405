using System;
using System.Linq;
using DordaLor.Tracer.TracerExtensions;

namespace Rs_IEC60891
{
    /// <summary>
    /// Series resistance per IEC 60891 from two curves of one cell at equal temperature: the
    /// curve at the lower irradiance is corrected to the higher one (current shifted by the
    /// difference of the short-circuit currents, voltage by -Rs times that shift), and Rs is the
    /// value at which the corrected curve's maximum power equals the measured one.
    /// </summary>
    public static class RsCalculation
    {
        public static double SeriesResistance(IvDataExtension first, IvDataExtension second)
        {
            IvDataExtension low = ShortCircuitCurrent(first) < ShortCircuitCurrent(second) ? first : second;
            IvDataExtension high = low == first ? second : first;
            double deltaI = ShortCircuitCurrent(high) - ShortCircuitCurrent(low);
            double target = MaximumPower(high.Voltages, high.Currents);
            double[] correctedCurrents = low.Currents.Select(i => i + deltaI).ToArray();
            // The corrected maximum power falls as Rs grows, so Rs is found by bisection.
            double lo = 0, hi = 10;
            for (int k = 0; k < 60; k++)
            {
                double rs = (lo + hi) / 2;
                double power = MaximumPower(low.Voltages.Select(v => v - rs * deltaI).ToList(), correctedCurrents);
                if (power > target) lo = rs; else hi = rs;
            }
            return (lo + hi) / 2;
        }

        /// <summary>The current at 0 V, interpolated between the points around it.</summary>
        public static double ShortCircuitCurrent(IvDataExtension data)
        {
            int k = Math.Max(1, data.Voltages.FindIndex(v => v >= 0));
            double v0 = data.Voltages[k - 1], v1 = data.Voltages[k];
            return data.Currents[k - 1] + (data.Currents[k] - data.Currents[k - 1]) * (0 - v0) / (v1 - v0);
        }

        /// <summary>
        /// The largest power of the points, refined by the parabola through the largest one and
        /// its neighbours.
        /// </summary>
        public static double MaximumPower(System.Collections.Generic.IList<double> voltages, System.Collections.Generic.IList<double> currents)
        {
            double[] p = voltages.Select((v, k) => v * currents[k]).ToArray();
            int m = Array.IndexOf(p, p.Max());
            if (m == 0 || m == p.Length - 1)
                return p[m];
            double h1 = voltages[m] - voltages[m - 1], h2 = voltages[m + 1] - voltages[m];
            double d1 = (p[m] - p[m - 1]) / h1, d2 = (p[m + 1] - p[m]) / h2;
            double curvature = (d2 - d1) / ((h1 + h2) / 2);
            double slope = (d1 * h2 + d2 * h1) / (h1 + h2);
            return curvature < 0 ? p[m] - slope * slope / (2 * curvature) : p[m];
        }
    }
}
