/*
 * Groups GPIB address settings, the probe connection type and a beep flag for one instrument
 * setup.
 */
using DordaLor;
using DordaLor.Enumerations;

namespace DordaLor.Instruments {
	public class Keithley2700SetupParameters {
		public GPIBParameters GPIBParameters { get; set; }
		public ConnectionType ProbeConnection { get; set; }
		public bool UseBeep { get; set; }
	}
}
