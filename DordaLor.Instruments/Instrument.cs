/*
 * Abstract base for instrument drivers: subclasses implement reset, close, initialize and
 * configuration load and save, each reporting success as a bool. The shared Write and WriteLine
 * pass text to whoever subscribes to UpdateOutputEvent, with WriteLine adding a CR-LF line ending.
 */
using System;
using log4net;

namespace DordaLor.Instruments {
	public abstract class Instrument : IConsoleWriter {
		private ILog log = LogManager.GetLogger( "DordaLor.Instruments.Instrument" );

		public event EventHandler<ConsoleEventArgs> UpdateOutputEvent;

		public bool isOnline;

		/// <summary>
		/// Provides abstract outline for all classes that represent instruments.
		/// </summary>
		/// <returns>True if reset successfull, false if not.</returns>
		public abstract bool Reset();
		public abstract bool Close();
		public abstract bool Initialize( IInstrumentParameters InstrumentParameters );
		public abstract bool LoadConfiguration();
		public abstract bool SaveConfiguration();


		public void WriteLine( string message ) {
			// With no subscribers the message is dropped; the null check keeps the raise from
			// throwing.
			if ( UpdateOutputEvent != null )
				UpdateOutputEvent( this, new ConsoleEventArgs( message + "\r\n") );
		}

		public void Write( string message ) {
			if ( UpdateOutputEvent != null )
				UpdateOutputEvent( this, new ConsoleEventArgs( message ) );
		}
	}
}
