/*
 * Holds the parameters of one measured IV curve as plain settable properties, with no logic or
 * validation between them.
 */
using System;

namespace DordaLor.Tracer.TracerExtensions
{
    public class IvCurveData
    {
        public double Isc { get; set; }
        public double Jsc { get; set; }
        public double Voc { get; set; }
        public double Vmpp { get; set; }
        public double Impp { get; set; }
        public double FF { get; set; }
        public double Eta { get; set; }
        public double Size { get; set; }
        public String Name { get; set; }
        public bool IsDarkCurve { get; set; }
        public String Comments { get; set; }
        public double Irradiance { get; set; }
        public bool IsCorrectedForIrradiance { get; set; }
        public int MaterialId { get; set; }
        public System.DateTime TimeStamp { get; set; }
        public double Temperature { get; set; }

        /// <summary>
        /// Leaves every property at its default: zero numbers, false flags, null strings and
        /// DateTime.MinValue.
        /// </summary>
        public IvCurveData()
        {
        }
    }
}
