using System;

namespace DordaLor.Instruments
{
    /// <summary>
    /// Marks the settings that an instrument's Initialize takes (GPIBParameters, DaqParameters).
    /// </summary>
    public interface IInstrumentParameters
    {
    }

    /// <summary>
    /// Something that sends its text output to the listeners of UpdateOutputEvent.
    /// </summary>
    public interface IConsoleWriter
    {
        event EventHandler<ConsoleEventArgs> UpdateOutputEvent;
        void Write(string message);
        void WriteLine(string message);
    }

    /// <summary>
    /// The text written by Instrument.Write and Instrument.WriteLine.
    /// </summary>
    public class ConsoleEventArgs : EventArgs
    {
        public ConsoleEventArgs(string Message)
        {
            this.Message = Message;
        }

        public string Message { get; private set; }
    }
}
