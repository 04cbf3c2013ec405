/*
 * Fits a one-diode or two-diode solar cell model to a measured current–voltage curve. The
 * constructor copies the curve's points, derives the thermal voltage from the temperature in
 * degrees Celsius, and estimates start values from the curve's shape. It then maps these into a
 * fit space, refines them by Levenberg–Marquardt and maps the result back into Parameters. Every
 * model evaluation goes through Current, which is public so callers can draw the fitted curve from
 * Parameters.
 */
using System;
using System.Linq;
using DordaLor.Tracer.TracerExtensions;

namespace IvCurveFitting
{
    /// <summary>
    /// Least-squares fit of the one-diode model (Iph, I0, n, Rs, Rsh) or the two-diode model
    /// (Iph, I01 with ideality 1, I02 with ideality 2, Rs, Rsh) to a measured curve.
    /// </summary>
    public class DiodeFit
    {
        /// <summary>
        /// N and I02 share index 2: the one-diode fit uses that slot for the ideality factor, and
        /// the two-diode fit uses it for the second saturation current.
        /// </summary>
        public const int Iph = 0, I0 = 1, N = 2, I02 = 2, Rs = 3, Rsh = 4;

        private readonly double[] voltages, currents;
        private readonly double thermalVoltage;
        private readonly bool twoDiodes;

        /// <summary>The fitted parameters, indexed by Iph, I0 (I01), N or I02, Rs and Rsh.</summary>
        public double[] Parameters { get; private set; }

        public DiodeFit(IvDataExtension data, double temperature, bool twoDiodes)
        {
            voltages = data.Voltages.ToArray();
            currents = data.Currents.ToArray();
            // This is the Boltzmann constant times the absolute temperature over the elementary
            // charge; at 25 °C it is about 0.02569 V.
            thermalVoltage = 1.380649e-23 * (temperature + 273.15) / 1.602176634e-19;
            this.twoDiodes = twoDiodes;
            Parameters = FromFitSpace(LevenbergMarquardt(ToFitSpace(StartValues())));
        }

        /// <summary>
        /// Iph and Rsh from the straight line through the points near 0 V, Rs from the slope near
        /// the open-circuit voltage, and the saturation currents from that voltage.
        /// </summary>
        private double[] StartValues()
        {
            // The first tenth of the points, but at least three, is taken as the region near 0 V:
            // 50 points use 5 and 20 points use 3.
            int n = voltages.Length, end = Math.Max(3, n / 10);
            double slope, offset, slopeVoc, offsetVoc;
            ExtensionMath.LeastSquares(voltages.Take(end).ToArray(), currents.Take(end).ToArray(), out slope, out offset);
            // The intercept at 0 V gives Iph and the negative slope gives Rsh; a slope not below
            // -1e-6 falls back to 1e4 ohm.
            double iph = offset, rsh = slope < -1e-6 ? -1 / slope : 1e4;
            // The first point whose current is zero or negative marks the crossing. If there is no
            // such point (-1) or it is the first point (0), the last point is used.
            int past = Array.FindIndex(currents, i => i <= 0);
            if (past < 1) past = n - 1;
            // Linear interpolation between the points on either side of the crossing: from (0.60
            // V, 0.10 A) to (0.62 V, -0.10 A) it gives 0.60 - 0.10 × 0.02 / -0.20 = 0.61 V.
            double voc = voltages[past - 1] - currents[past - 1] * (voltages[past] - voltages[past - 1]) / (currents[past] - currents[past - 1]);
            int from = Math.Max(0, past - 2), to = Math.Min(n, past + 2);
            ExtensionMath.LeastSquares(voltages.Skip(from).Take(to - from).ToArray(), currents.Skip(from).Take(to - from).ToArray(), out slopeVoc, out offsetVoc);
            // Half the inverse of the slope near the crossing is taken as Rs, at least 1e-4 ohm; a
            // slope that is not negative gives 1e-3 ohm.
            double rs = slopeVoc < 0 ? Math.Max(1e-4, -0.5 / slopeVoc) : 1e-3;
            if (twoDiodes)
                return new[] { iph, 0.5 * iph / Math.Exp(voc / thermalVoltage), 0.5 * iph / Math.Exp(voc / (2 * thermalVoltage)), rs, rsh };
            return new[] { iph, iph / Math.Exp(voc / (1.5 * thermalVoltage)), 1.5, rs, rsh };
        }

        // Saturation currents are fitted by their logarithms, which keeps them positive and of
        // comparable scale, and the shunt by its conductance, on which the current depends
        // linearly.
        private double[] ToFitSpace(double[] p)
        {
            return new[] { p[Iph], Math.Log(p[I0]), twoDiodes ? Math.Log(p[I02]) : p[N], p[Rs], 1 / p[Rsh] };
        }

        private double[] FromFitSpace(double[] q)
        {
            return new[] { q[0], Math.Exp(q[1]), twoDiodes ? Math.Exp(q[2]) : q[2], q[3], 1 / q[4] };
        }

        /// <summary>
        /// The model current at voltage v, found by bisection: the model's residual falls as the
        /// current grows.
        /// </summary>
        public double Current(double[] p, double v)
        {
            // The current is searched between -100 A and 100 A. After 80 halvings the bracket is
            // 200 / 2^80 wide, and a current outside the range ends at the nearer bound.
            double lo = -100, hi = 100;
            for (int k = 0; k < 80; k++)
            {
                double i = (lo + hi) / 2, vd = v + i * p[Rs];
                double diodes = twoDiodes
                    ? p[I0] * (Math.Exp(vd / thermalVoltage) - 1) + p[I02] * (Math.Exp(vd / (2 * thermalVoltage)) - 1)
                    : p[I0] * (Math.Exp(vd / (p[N] * thermalVoltage)) - 1);
                // A positive residual means the trial current is too small, so the lower bound
                // moves up.
                if (p[Iph] - diodes - vd / p[Rsh] - i > 0) lo = i; else hi = i;
            }
            return (lo + hi) / 2;
        }

        private double[] Residuals(double[] q)
        {
            double[] p = FromFitSpace(q);
            return voltages.Select((v, k) => Current(p, v) - currents[k]).ToArray();
        }

        private static double SumOfSquares(double[] r)
        {
            return r.Sum(x => x * x);
        }

        private double[] LevenbergMarquardt(double[] q)
        {
            double lambda = 1e-3;
            double[] r = Residuals(q);
            double cost = SumOfSquares(r);
            // The loop stops after 200 outer iterations, or once the damping has grown to 1e12
            // without finding a cheaper step.
            for (int iteration = 0; iteration < 200 && lambda < 1e12; iteration++)
            {
                int m = q.Length;
                double[][] jacobian = new double[m][];
                for (int j = 0; j < m; j++)
                {
                    double[] shifted = (double[])q.Clone();
                    // Forward differences use a step scaled to the parameter but never below 1e-6.
                    // jacobian[j] holds the derivatives of all residuals with respect to parameter
                    // j.
                    double h = 1e-6 * Math.Max(1, Math.Abs(q[j]));
                    shifted[j] += h;
                    jacobian[j] = Residuals(shifted).Select((x, k) => (x - r[k]) / h).ToArray();
                }
                double[,] a = new double[m, m];
                double[] g = new double[m];
                for (int j = 0; j < m; j++)
                {
                    // g is minus the transposed Jacobian times the residuals and a is the
                    // transposed Jacobian times the Jacobian, so each step d solves (a +
                    // λ·diag(a)) d = g.
                    g[j] = -jacobian[j].Select((x, k) => x * r[k]).Sum();
                    for (int l = 0; l < m; l++)
                        a[j, l] = jacobian[j].Select((x, k) => x * jacobian[l][k]).Sum();
                }
                while (lambda < 1e12)
                {
                    double[,] damped = (double[,])a.Clone();
                    for (int j = 0; j < m; j++)
                        damped[j, j] += lambda * (a[j, j] + 1e-12);
                    double[] trial = Solve(damped, g).Select((d, j) => q[j] + d).ToArray();
                    double[] trialResiduals = Residuals(trial);
                    double trialCost = SumOfSquares(trialResiduals);
                    if (trialCost < cost)
                    {
                        bool converged = cost - trialCost < 1e-12 * cost;
                        q = trial; r = trialResiduals; cost = trialCost;
                        lambda = Math.Max(lambda / 10, 1e-12);
                        if (converged)
                            return q;
                        break;
                    }
                    lambda *= 10;
                }
            }
            return q;
        }

        /// <summary>Gaussian elimination with partial pivoting.</summary>
        private static double[] Solve(double[,] a, double[] b)
        {
            int n = b.Length;
            // b is copied, but a is reduced in place, which is why the caller passes a cloned
            // matrix.
            b = (double[])b.Clone();
            for (int c = 0; c < n; c++)
            {
                int pivot = c;
                for (int row = c + 1; row < n; row++)
                    if (Math.Abs(a[row, c]) > Math.Abs(a[pivot, c])) pivot = row;
                for (int col = 0; col < n; col++)
                {
                    double t = a[c, col]; a[c, col] = a[pivot, col]; a[pivot, col] = t;
                }
                double tb = b[c]; b[c] = b[pivot]; b[pivot] = tb;
                for (int row = c + 1; row < n; row++)
                {
                    double f = a[row, c] / a[c, c];
                    for (int col = c; col < n; col++)
                        a[row, col] -= f * a[c, col];
                    b[row] -= f * b[c];
                }
            }
            double[] x = new double[n];
            for (int row = n - 1; row >= 0; row--)
            {
                double s = b[row];
                for (int col = row + 1; col < n; col++)
                    s -= a[row, col] * x[col];
                x[row] = s / a[row, row];
            }
            return x;
        }
    }
}
