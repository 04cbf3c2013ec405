/*
 * Simulates a curve tracer: PerformSweep waits one second, reads tab-separated voltage/current
 * pairs from an embedded text resource, shifts every current by one random offset, cleans the
 * curve and raises IvCurveEvent with it. Configuration, setup and shutter calls do nothing,
 * availability is always true, and the two getters return fixed numbers.
 */
using DordaLor.Instruments.Properties;
using DordaLor.IV;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace DordaLor.Instruments
{
    public class MockCurveTracer : ICurveTracer
    {
        public event EventHandler<IvCurveEventArgs> IvCurveEvent;

        public string Name
        {
            get
            {
                return "Mock Curve Tracer";
            }
        }

        public bool isAvailable
        {
            get
            {
                return true;
            }
        }

        public void Configure(bool ShowSetupDialog)
        {
        }

        public bool SetupMeasurement(SweepSetupParameters SweepSetupParameters)
        {
            return true;
        }

        public void PerformSweep()
        {
            StringReader reader = null;
            // Created before the try so the event still carries whatever points were parsed,
            // possibly none, if reading fails.
            IvData ivdata = new IvData();

            //simulate measurement time
            Thread.Sleep(1000);

            try
            {
                string line;
                reader = new StringReader(Resources.SiCell);
                while ((line = reader.ReadLine()) != null)
                {
                    string[] fields = line.Split(new char[] { '\t' });

                    // Only lines with exactly two fields, both parsing as invariant-culture
                    // numbers, become points; other lines are skipped.
                    if (fields.Length >= 2 && fields.Length < 4)
                        if (fields.Length == 2)
                        {
                            double voltage, current;
                            if (Double.TryParse(fields[0], NumberStyles.Float, CultureInfo.InvariantCulture, out voltage) && Double.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out current))
                            {
                                ivdata.Voltages.Add(voltage);
                                ivdata.Currents.Add(current);
                            }
                        }
                }
                //move the values (add noise)
                double max = ivdata.Currents.Max();
                double delta = 0.1 * max;

                Random random = new Random();
                // The offset is ten percent of the peak current times a factor in [-0.5, 0.5); for
                // a peak of 0.95 it lies between -0.0475 and +0.0475 and is the same for every
                // point.
                delta = (random.NextDouble() - 0.5) * delta;

                DoubleCollection cols = new DoubleCollection();
                foreach (double cur in ivdata.Currents)
                {
                    cols.Add(cur + delta);
                }
                ivdata.Currents = cols;
                reader.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

            IvCurve ivCurve = new IvCurve();
            ivCurve.Data = ivdata;

            ivCurve.CleanCurve(new SimpleCleanCurve(ivCurve));
            ivCurve.BackupRawMeasuredData();

            IvCurveEventArgs e = new IvCurveEventArgs(ivCurve);

            //raise the event            
            if (IvCurveEvent != null)
                IvCurveEvent(this, e);
        }

        /// <summary>
        /// These values do not depend on the swept data.
        /// </summary>
        public double GetShortCircuitCurrent()
        {
            return 0.9536;
        }

        public double GetOpenVoltage()
        {
            return 0.6290;
        }

        public void OpenShutter()
        {
        }

        public void CloseShutter()
        {
        }
    }
}
