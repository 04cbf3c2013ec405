namespace DordaLor.Instruments {
	public class GPIBParameters : IInstrumentParameters {
		public byte SecondaryAddress = 0; //indicates a secondary address exists
		/// <summary>
		/// Defaults to primary address 24 on board 0 unless changed.
		/// </summary>
		public byte PrimaryAddress = 24;  //contains the primary address of an instrument
		public int Board = 0; //contains the board index of a GPIB interface
		/// <summary>
		/// Starts empty rather than null.
		/// </summary>
		public string IDN = "";
	}
}
