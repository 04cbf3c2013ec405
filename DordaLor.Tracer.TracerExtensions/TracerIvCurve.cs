using System;

namespace DordaLor.Tracer.TracerExtensions
{
    public class TracerIvCurve
    {
        /// <summary>
        /// Both parts are created here so a new curve never has null data; Environment stays null
        /// until set.
        /// </summary>
        public TracerIvCurve()
        {
            IvData = new IvDataExtension(); // Rohdatenstruktur mit Referenz
            CurveData = new IvCurveData(); // Kurvenparameter
        }

        public IvDataExtension IvData { get; set; }
        public IvCurveData CurveData { get; set; }
        /// <summary>
        /// Can be used for further information about the measurement environment.
        /// </summary>
        public IEnvironment Environment { get; set; }
    }
}
