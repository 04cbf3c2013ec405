/*
 * A list of TracerIvCurve objects adding nothing beyond List behaviour.
 */
using System.Collections.Generic;

namespace DordaLor.Tracer.TracerExtensions
{
    public class TracerIvCurveCollection : List<TracerIvCurve>
    {
        public TracerIvCurveCollection() : base()
        {

        }
    }
}
