/*
 * Exercises the three Tracer plug-ins: registration with a host, the warnings shown when no curves
 * are loaded, the diode fits and the series-resistance calculation, and the dialogs that show
 * those results. The test class acts as the plug-in host, so registration can be observed in a
 * plain list. Curves come from Helpers.Cell, so each fitted value can be checked against the
 * parameter the curve was built from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DordaLor.Tracer.TracerExtensions;
using IvCurveFitting;
using Rs_IEC60891;
using Xunit;
using ZedGraph;

namespace TracerTests
{
    public class PlugInTests : IPluginHost
    {
        /// <summary>
        /// Register fills this in call order; xUnit builds a new class instance for each test, so
        /// the list starts empty every time.
        /// </summary>
        private readonly List<IPlugin> registered = new List<IPlugin>();

        void IPluginHost.Register(IPlugin ipi)
        {
            registered.Add(ipi);
        }

        [Fact]
        public void AssigningTheHostRegistersEachPlugIn()
        {
            // Setting Host is what triggers Register, so the list must end up holding these same
            // objects in this same order.
            ITracerExtension[] extensions = { new IvCurveFitting.IvCurveFitting(), new MultiCurve.MultiCurve(), new Rs_IEC60891.Rs_IEC60891() };
            foreach (ITracerExtension extension in extensions)
                extension.Host = this;
            Assert.Equal(extensions, registered);
            Assert.Equal(new[] { "IVCURVEFITTING.DLL", "MULTICURVE.DLL", "RS_IEC60891.DLL" }, registered.Select(p => p.FileName));
            Assert.Equal(new[] { 1, 2, 2 }, registered.Select(p => p.Version));
        }

        [Fact]
        public void WithoutCurvesEachPlugInWarnsAndOpensNothing()
        {
            // Mono draws a message box's text itself, so only its title and buttons can be read.
            Assert.Equal(": OK", Helpers.Answer(new IvCurveFitting.IvCurveFitting().ShowMainDialog, "OK").Single());
            Assert.Equal(": OK", Helpers.Answer(new MultiCurve.MultiCurve().ShowMainDialog, "OK").Single());
            // One instance serves two runs: answering "No" ends with that question as the only
            // dialog, while "Yes" leads on to a second box, answered with OK, which is the last
            // one read.
            Rs_IEC60891.Rs_IEC60891 rs = new Rs_IEC60891.Rs_IEC60891();
            Assert.StartsWith("Cell measurements already done?", Helpers.Answer(rs.ShowMainDialog, "No").Single());
            Assert.Equal(": OK", Helpers.Answer(rs.ShowMainDialog, "Yes", "OK").Last());
        }

        [Fact]
        public void TheOneDiodeFitGivesBackTheParametersOfTheCurve()
        {
            // The five Cell arguments are the values the one-diode fit must return, in the same
            // order.
            TracerIvCurve curve = Helpers.Cell(0.9, 2e-9, 1.25, 0.03, 60);
            double[] p = new DiodeFit(curve.IvData, 25, false).Parameters;
            double[] expected = { 0.9, 2e-9, 1.25, 0.03, 60 };
            // Each parameter must lie within 3% of its input, so for Rs = 0.03 Ω any value from
            // 0.0291 to 0.0309 passes.
            for (int k = 0; k < expected.Length; k++)
                Assert.InRange(p[k] / expected[k], 0.97, 1.03);
        }

        [Fact]
        public void TheTwoDiodeFitFollowsTheCurve()
        {
            TracerIvCurve curve = Helpers.Cell(0.9, 2e-9, 1.25, 0.03, 60);
            DiodeFit fit = new DiodeFit(curve.IvData, 25, true);
            // The two-diode parameters are not compared with the inputs; instead the largest
            // absolute current gap over all measured voltages must stay below 0.01.
            double worst = curve.IvData.Voltages.Select((v, k) => Math.Abs(fit.Current(fit.Parameters, v) - curve.IvData.Currents[k])).Max();
            Assert.True(worst < 0.01, "largest deviation " + worst);
        }

        [Fact]
        public void TheFitDialogShowsTheParametersAndThreeCurves()
        {
            using (IvCurveFitting.MainDialog dialog = new IvCurveFitting.MainDialog { CurrentIvCurve = Helpers.Cell(0.9, 2e-9, 1.25, 0.03, 60) })
            {
                dialog.Show();
                // The fourth Cell argument, 0.03 Ω, appears as 30.000 mΩ in the dialog's only text
                // box.
                Assert.Contains("Rs = 30.000 mΩ", Helpers.Controls(dialog).OfType<TextBox>().Single().Text);
                Assert.Equal(3, Helpers.Controls(dialog).OfType<ZedGraphControl>().Single().GraphPane.CurveList.Count);
            }
        }

        [Fact]
        public void MultiCurveDrawsEveryCurveWithItsName()
        {
            TracerIvCurveCollection curves = new TracerIvCurveCollection { Helpers.Cell(1.0, 1e-8, 1.3, 0.05, 40), Helpers.Cell(0.5, 1e-8, 1.3, 0.05, 40), Helpers.Cell(0.2, 1e-8, 1.3, 0.05, 40) };
            using (MultiCurve.MainDialog dialog = new MultiCurve.MainDialog { TracerIvCurveCollection = curves })
            {
                dialog.Show();
                CurveList drawn = Helpers.Controls(dialog).OfType<ZedGraphControl>().Single().GraphPane.CurveList;
                // Labels follow the first Cell argument, so 1.0 prints as "Cell 1".
                Assert.Equal(new[] { "Cell 1", "Cell 0.5", "Cell 0.2" }, drawn.Select(c => c.Label.Text));
                Assert.Equal(curves[1].IvData.Currents, Enumerable.Range(0, drawn[1].Points.Count).Select(k => drawn[1].Points[k].Y));
            }
        }

        [Fact]
        public void RsFromTwoIrradiancesIsTheCellsSeriesResistance()
        {
            TracerIvCurve high = Helpers.Cell(1.00, 1e-8, 1.3, 0.05, 40), low = Helpers.Cell(0.92, 1e-8, 1.3, 0.05, 40);
            // Rs must come out in range whichever curve is passed first; ±3% around the built-in
            // 0.05 Ω gives 0.0485 to 0.0515.
            Assert.InRange(RsCalculation.SeriesResistance(low.IvData, high.IvData), 0.0485, 0.0515);
            Assert.InRange(RsCalculation.SeriesResistance(high.IvData, low.IvData), 0.0485, 0.0515);
        }

        [Fact]
        public void TheRsDialogCalculatesFromTheSelectedCurves()
        {
            TracerIvCurveCollection curves = new TracerIvCurveCollection { Helpers.Cell(1.00, 1e-8, 1.3, 0.05, 40), Helpers.Cell(0.92, 1e-8, 1.3, 0.05, 40) };
            using (Rs_IEC60891.MainDialog dialog = new Rs_IEC60891.MainDialog { TracerIvCurveCollection = curves })
            {
                dialog.Show();
                Button calculate = Helpers.Controls(dialog).OfType<Button>().Single();
                ComboBox second = Helpers.Controls(dialog).OfType<ComboBox>().Last();
                // With the second box at index 0, the click yields one OK message box and no label
                // starting with "Rs"; only index 1 produces a result.
                second.SelectedIndex = 0;
                Assert.Equal(": OK", Helpers.Answer(calculate.PerformClick, "OK").Single());
                Assert.DoesNotContain(Helpers.Controls(dialog).OfType<System.Windows.Forms.Label>(), l => l.Text.StartsWith("Rs"));
                second.SelectedIndex = 1;
                calculate.PerformClick();
                // Either prefix is accepted because the allowed band straddles 0.05.
                Assert.Contains(Helpers.Controls(dialog).OfType<System.Windows.Forms.Label>(), l => l.Text.StartsWith("Rs = 0.04") || l.Text.StartsWith("Rs = 0.05"));
            }
        }
    }
}
