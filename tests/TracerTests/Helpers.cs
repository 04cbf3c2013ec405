/*
 * Answer runs an action while a WinForms timer clicks through the dialogs it opens, using Controls
 * to walk each window depth first. Cell builds an IV curve by solving the one-diode equation. The
 * assembly attribute runs tests one at a time, since Answer treats every form opened during the
 * action as its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DordaLor.Tracer.TracerExtensions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TracerTests
{
    public static class Helpers
    {
        /// <summary>
        /// While the action runs, clicks in each new window the first button whose text is given,
        /// and records the title and buttons of each window it answered.
        /// </summary>
        public static List<string> Answer(Action action, params string[] buttons)
        {
            List<string> answered = new List<string>();
            // Forms already open before the action are never clicked. The WinForms timer ticks on
            // the UI thread, so it fires only while the action pumps messages, as inside a modal
            // dialog.
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Copied with ToArray because a click can close a form during the loop. Forms
                // without a matching button are checked again on the next tick.
                foreach (Form form in Application.OpenForms.Cast<Form>().Except(before).ToArray())
                {
                    Button b = Controls(form).OfType<Button>().FirstOrDefault(c => buttons.Contains(c.Text));
                    if (b == null)
                        continue;
                    answered.Add(form.Text + ": " + string.Join(" ", Controls(form).Select(c => c.Text)));
                    b.PerformClick();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return answered;
        }

        public static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in Controls(c))
                    yield return child;
            }
        }

        /// <summary>One-diode cell at 25 °C, sampled from start to stop.</summary>
        public static TracerIvCurve Cell(double iph, double i0, double n, double rs, double rsh, double start = -0.05, double stop = 0.68, int points = 80)
        {
            TracerIvCurve curve = new TracerIvCurve();
            curve.CurveData.Temperature = 25;
            curve.CurveData.Name = "Cell " + iph;
            // This is the thermal voltage kT/q at 298.15 K, about 0.0257 V.
            double vt = 1.380649e-23 * 298.15 / 1.602176634e-19;
            for (int k = 0; k < points; k++)
            {
                double v = start + (stop - start) * k / (points - 1), lo = -100, hi = 100;
                // Bisection on [-100, 100] A. The expression falls as i rises, so a positive value
                // means the current lies above i. Eighty halvings shrink the interval far below
                // double precision.
                for (int j = 0; j < 80; j++)
                {
                    double i = (lo + hi) / 2;
                    if (iph - i0 * (Math.Exp((v + i * rs) / (n * vt)) - 1) - (v + i * rs) / rsh - i > 0) lo = i; else hi = i;
                }
                curve.IvData.Voltages.Add(v);
                curve.IvData.Currents.Add((lo + hi) / 2);
            }
            return curve;
        }
    }
}
