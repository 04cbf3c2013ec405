/*
 * Stores a curve's raw points as three parallel lists of doubles, voltages, currents and
 * references, with Count read from the voltage list alone. The copy constructor gives the new
 * object its own lists.
 */
using System;
using System.Collections.Generic;

namespace DordaLor.Tracer.TracerExtensions
{
    [Serializable()]
    public class IvDataExtension
    {
        public List<double> References { get; set; }
        public List<double> Voltages { get; set; }
        public List<double> Currents { get; set; }

        /// <summary>
        /// Contains the number of points in the curve by using the voltage container.
        /// </summary>
        public int Count
        {
            // Does not check that the other lists have the same length; throws
            // NullReferenceException if Voltages has been set to null.
            get { return Voltages.Count; }
        }

        #region Ctor

        public IvDataExtension()
        {
            Voltages = new List<double>();
            Currents = new List<double>();
            References = new List<double>();

        }

        /// <summary>
        /// Copies element by element into fresh lists, so later changes to either object's lists do
        /// not affect the other; a null r throws.
        /// </summary>
        public IvDataExtension(IvDataExtension r)
        {
            Currents = new List<double>();
            Voltages = new List<double>();
            References = new List<double>();
            foreach (var item in r.Currents)
            {
                Currents.Add(item);
            }

            foreach (var item in r.Voltages)
            {
                Voltages.Add(item);
            }

            foreach (var item in r.References)
            {
                References.Add(item);
            }
        }

        #endregion

    }

}
