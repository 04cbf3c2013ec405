/*
 * Tests of the instrument classes. Each tracer test goes through the Sweep helper, which
 * subscribes to the curve event, configures without a dialog, sets up, sweeps and waits, in the
 * order a caller needs, and returns the curve the event carried. The other tests cover the GPIB
 * identity check and session, 2700 channel routing, DAQ device handling, and culture-independent
 * Keithley readings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using DordaLor.Instruments;
using DordaLor.IV;
using Xunit;

namespace TracerTests
{
    public class InstrumentTests
    {
        private static IvCurve Sweep(ICurveTracer tracer, SweepSetupParameters sweep)
        {
            IvCurve measured = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // The handler is added before PerformSweep because a tracer may raise the event after
            // PerformSweep returns. A curve that does not arrive within 30 seconds fails the test.
            tracer.IvCurveEvent += (s, e) => { measured = e.IvCurve; done.Set(); };
            tracer.Configure(false);
            Assert.True(tracer.SetupMeasurement(sweep));
            tracer.PerformSweep();
            Assert.True(done.WaitOne(30000));
            return measured;
        }

        [Fact]
        public void TheMockSweepsItsSiliconCellShiftedAndCleaned()
        {
            IvCurve curve = Sweep(new MockCurveTracer(), new SweepSetupParameters());
            Assert.Equal(75, curve.Data.Voltages.Count);
            // Default parameters give 75 ascending points starting at -0.01 V. The second current
            // must lie within 5 % of 0.9538 A around 0.9536 A, and cleaning must leave the
            // currents as measured.
            Assert.Equal(-0.01, curve.Data.Voltages.First(), 4);
            Assert.Equal(curve.Data.Voltages.OrderBy(v => v), curve.Data.Voltages);
            Assert.InRange(curve.Data.Currents[1] - 0.9536, -0.05 * 0.9538, 0.05 * 0.9538);
            Assert.Equal(curve.Data.Currents, curve.RawMeasuredData.Currents);
        }

        [Fact]
        public void SimpleCleanCurveSortsAndDropsRepeatedAndInvalidPoints()
        {
            IvCurve curve = new IvCurve();
            curve.Data.Voltages.AddRange(new[] { 0.2, 0.1, 0.2, double.NaN });
            curve.Data.Currents.AddRange(new[] { 1.0, 2.0, 3.0, 4.0 });
            // Points stay paired through cleaning. After sorting by voltage, the repeated 0.2 V
            // keeps its first current, 1.0 rather than 3.0, and the NaN point is dropped.
            curve.CleanCurve(new SimpleCleanCurve(curve));
            Assert.Equal(new[] { 0.1, 0.2 }, curve.Data.Voltages);
            Assert.Equal(new[] { 2.0, 1.0 }, curve.Data.Currents);
        }

        [Fact]
        public void Keithley24xxSweepsAndMeasuresTheCell()
        {
            Keithley24xx keithley = new Keithley24xx();
            SweepSetupParameters sweep = new SweepSetupParameters { StartVoltage = -0.1, StopVoltage = 0.6, Points = 8, UseShutter = true };
            IvCurve curve = Sweep(keithley, sweep);
            // Eight points from -0.1 to 0.6 V give steps of 0.1 V; rounding to six places allows
            // for floating-point error in the step.
            Assert.Equal(new[] { -0.1, 0.0, 0.1, 0.2, 0.3, 0.4, 0.5, 0.6 }, curve.Data.Voltages.Select(v => Math.Round(v, 6)));
            double isc = keithley.GetShortCircuitCurrent(), voc = keithley.GetOpenVoltage();
            Assert.InRange(isc, 0.9, 1.0);
            Assert.InRange(voc, 0.55, 0.65);
            // Index 1 is the 0 V point, so its current is Isc, and index 6 is 0.5 V. Voc is the
            // voltage at zero current.
            Assert.Equal(curve.Data.Currents[1], isc, 5);
            Assert.Equal(curve.Data.Currents[6], keithley.GetCurrentAtVoltage(0.5), 5);
            Assert.Equal(voc, keithley.GetVoltageAtCurrent(0), 5);
            Assert.True(keithley.isAvailable);
            keithley.Close();
            // The instrument reads and writes numbers with a point whatever the user's culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The culture is restored in finally so that a failure here does not leave later tests
            // running in German culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Keithley24xx german = new Keithley24xx();
                Assert.Equal(curve.Data.Voltages, Sweep(german, sweep).Data.Voltages);
                Assert.Equal(curve.Data.Currents[6], german.GetCurrentAtVoltage(0.5), 5);
                german.Close();
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void AnInstrumentWithAnotherIdentityFailsInitialize()
        {
            Keithley24xx keithley = new Keithley24xx();
            List<string> output = new List<string>();
            keithley.UpdateOutputEvent += (s, e) => output.Add(e.Message);
            // The unit at address 20 answers as a model 2700, which differs from the requested
            // identity, so Initialize fails and says so.
            Assert.False(keithley.Initialize(new GPIBParameters { PrimaryAddress = 20, IDN = "KEITHLEY INSTRUMENTS INC.,MODEL 24" }));
            Assert.Contains(output, m => m.StartsWith("Returned ID of instrument KEITHLEY INSTRUMENTS INC.,MODEL 2700") && m.Contains("is not as requested"));
            Assert.False(keithley.Initialize(new GPIBParameters { PrimaryAddress = 7 }));
            // After a failed Initialize there is no session, and Query gives an empty string.
            Assert.Equal("", keithley.Query("*IDN?"));
        }

        [Fact]
        public void GpibSessionWritesWaitsForServiceAndReads()
        {
            Keithley24xx keithley = new Keithley24xx();
            List<string> output = new List<string>();
            keithley.UpdateOutputEvent += (s, e) => output.Add(e.Message);
            Assert.True(keithley.Initialize(null));
            // Before *SRE no service request is enabled, so the wait times out. *SRE 16 enables a
            // request when a message is available (bit 4 in IEEE 488.2), which the *IDN? reply
            // then raises.
            Assert.False(keithley.WaitForStatusByte(100));
            Assert.True(keithley.WriteInstrument("*SRE 16"));
            Assert.True(keithley.WriteInstrument("*IDN?"));
            Assert.True(keithley.WaitForStatusByte(1000));
            Assert.StartsWith("KEITHLEY INSTRUMENTS INC.,MODEL 24", keithley.ReadInstrument());
            Assert.Equal(2, output.Count(m => m.StartsWith("KEITHLEY")));
            keithley.Close();
            Assert.False(keithley.WriteInstrument("*RST"));
        }

        [Fact]
        public void Keithley2700SwitchesThe7705ChannelsOnlyOnceInitialized()
        {
            Keithley2700 unit = new Keithley2700();
            List<string> output = new List<string>();
            unit.UpdateOutputEvent += (s, e) => output.Add(e.Message);
            // Switching is refused, with one message, until LoadConfiguration and Initialize have
            // run.
            Assert.False(unit.CloseChannel7705(1));
            Assert.Equal("Module 7705 not installed or initialized\r\n", output.Single());
            unit.LoadConfiguration();
            Assert.True(unit.Initialize());
            Assert.True(unit.CloseChannels7705(new List<int> { 1, 2, 3 }));
            Assert.True(unit.OpenChannel7705(2));
            // Channel n is reported as 200 + n. Closing 5 alone leaves only 205 closed, and an
            // empty list opens every channel.
            Assert.Equal("(@201,203)", unit.Query("ROUT:CLOS?"));
            Assert.True(unit.CloseChannel7705(5));
            Assert.Equal("(@205)", unit.Query("ROUT:CLOS?"));
            Assert.True(unit.OpenChannels7705(new List<int>()));
            Assert.Equal("(@)", unit.Query("ROUT:CLOS?"));
        }

        [Fact]
        public void DaqTracerSweepsAndMeasuresIscAndVoc()
        {
            DAQDeviceCurveTracer tracer = new DAQDeviceCurveTracer();
            IvCurve curve = Sweep(tracer, new SweepSetupParameters { StartVoltage = 0.0, StopVoltage = 0.7, Points = 69, UseShutter = true });
            Assert.Equal(69, curve.Data.Voltages.Count);
            Assert.Equal(0.0, curve.Data.Voltages[0], 9);
            Assert.Equal(curve.Data.Currents[0], tracer.GetShortCircuitCurrent(), 9);
            double voc = tracer.GetOpenVoltage();
            int past = curve.Data.Currents.FindIndex(i => i < 0);
            // Voc must lie between the last point with non-negative current and the first negative
            // one. Without such a crossing FindIndex gives -1, and the indexing throws.
            Assert.InRange(voc, curve.Data.Voltages[past - 1], curve.Data.Voltages[past]);
            Assert.Equal("Simulated USB-6211", DAQDeviceCurveTracer.GetDeviceName("Dev1"));
        }

        [Fact]
        public void DaqTracerOnAMissingDeviceIsNotAvailable()
        {
            DAQDeviceCurveTracer tracer = new DAQDeviceCurveTracer();
            Assert.False(tracer.Initialize(new DaqParameters { Device = "Dev7" }));
            Assert.True(tracer.Initialize(new DaqParameters { Device = "Dev1" }));
            Assert.Equal("", DAQDeviceCurveTracer.GetDeviceName("Dev7"));
            // Default sweep parameters are refused even though Dev1 initialized.
            Assert.False(tracer.SetupMeasurement(new SweepSetupParameters()));
        }
    }
}
