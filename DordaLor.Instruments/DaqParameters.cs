/*
 * Instrument parameters carrying only the device string for DAQ hardware.
 */
namespace DordaLor.Instruments {
	public class DaqParameters : IInstrumentParameters {
		public string Device;
	}
}
