using System;
using System.Collections.Generic;
using System.Linq;

namespace DordaLor.IV
{
    /// <summary>
    /// Sweep range and point count; kept in the user settings, so it serializes as XML.
    /// </summary>
    public class SweepSetupParameters
    {
        public int Points { get; set; }
        public double StartVoltage { get; set; }
        public double StopVoltage { get; set; }
        public bool UseShutter { get; set; }
    }

    public class DoubleCollection : List<double>
    {
    }

    /// <summary>
    /// Measured points; Voltages[i] belongs to Currents[i].
    /// </summary>
    public class IvData
    {
        public IvData()
        {
            Voltages = new DoubleCollection();
            Currents = new DoubleCollection();
        }

        public DoubleCollection Voltages { get; set; }
        public DoubleCollection Currents { get; set; }
    }

    public class IvCurve
    {
        public IvCurve()
        {
            Data = new IvData();
        }

        public IvData Data { get; set; }

        /// <summary>
        /// Copy of the data as it was when BackupRawMeasuredData was called.
        /// </summary>
        public IvData RawMeasuredData { get; private set; }

        public void CleanCurve(SimpleCleanCurve cleaner)
        {
            Data = cleaner.Clean();
        }

        public void BackupRawMeasuredData()
        {
            RawMeasuredData = new IvData();
            RawMeasuredData.Voltages.AddRange(Data.Voltages);
            RawMeasuredData.Currents.AddRange(Data.Currents);
        }
    }

    /// <summary>
    /// Sorts the points of a curve by voltage and drops points that are not numbers or that repeat
    /// a voltage already taken.
    /// </summary>
    public class SimpleCleanCurve
    {
        private readonly IvCurve curve;

        public SimpleCleanCurve(IvCurve curve)
        {
            this.curve = curve;
        }

        public IvData Clean()
        {
            IvData clean = new IvData();
            var points = curve.Data.Voltages.Zip(curve.Data.Currents, (v, i) => new { v, i })
                .Where(p => !double.IsNaN(p.v) && !double.IsNaN(p.i) && !double.IsInfinity(p.v) && !double.IsInfinity(p.i))
                .OrderBy(p => p.v);
            foreach (var p in points)
            {
                if (clean.Voltages.Count > 0 && clean.Voltages[clean.Voltages.Count - 1] == p.v)
                    continue;
                clean.Voltages.Add(p.v);
                clean.Currents.Add(p.i);
            }
            return clean;
        }
    }

    /// <summary>
    /// Hands a measured curve to the handlers of IvCurveEvent.
    /// </summary>
    public class IvCurveEventArgs : EventArgs
    {
        public IvCurveEventArgs(IvCurve IvCurve)
        {
            this.IvCurve = IvCurve;
        }

        public IvCurve IvCurve { get; private set; }
    }
}
