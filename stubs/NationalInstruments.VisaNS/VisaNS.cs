// Stand-in for the VisaNS .NET API of NI-VISA, which no registry serves: only the members that
// DordaLor.Instruments.GPIBInstrument calls. Its sessions act as simulated instruments:
// GPIB0::24::INSTR is a 24xx source-meter wired to a solar cell, GPIB0::20::INSTR a 2700 switch
// unit with a 7700 and a 7705 card. Any other resource is not found.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Stubs;

namespace NationalInstruments.VisaNS
{
    [Flags]
    public enum StatusByteFlags
    {
        MessageAvailable = 16,
        EventStatusRegister = 32,
        RequestingService = 64
    }

    public class VisaException : Exception
    {
        public VisaException(string message) : base(message) { }
    }

    public class ResourceManager
    {
        private static readonly ResourceManager local = new ResourceManager();

        public static ResourceManager GetLocalManager()
        {
            return local;
        }

        public Session Open(string resourceName)
        {
            switch (resourceName.ToUpperInvariant())
            {
                case "GPIB0::24::INSTR": return new MessageBasedSession(resourceName, new SourceMeter());
                case "GPIB0::20::INSTR": return new MessageBasedSession(resourceName, new SwitchUnit());
                default: throw new VisaException("Insufficient location information or the requested device or resource is not present in the system: " + resourceName);
            }
        }
    }

    public abstract class Session : IDisposable
    {
        protected Session(string resourceName)
        {
            ResourceName = resourceName;
        }

        public string ResourceName { get; private set; }

        public bool Disposed { get; private set; }

        public void Dispose()
        {
            Disposed = true;
        }
    }

    public class MessageBasedSession : Session
    {
        private readonly SimulatedInstrument instrument;
        private readonly Queue<string> output = new Queue<string>();

        internal MessageBasedSession(string resourceName, SimulatedInstrument instrument) : base(resourceName)
        {
            this.instrument = instrument;
        }

        /// <summary>
        /// Sends one message; several commands may be joined by ';'. Each query adds a reply.
        /// </summary>
        public void Write(string message)
        {
            if (Disposed)
                throw new VisaException("The session is closed.");
            foreach (string command in message.Split(';').Select(c => c.Trim()).Where(c => c.Length > 0))
            {
                string reply = instrument.Execute(command);
                if (reply != null)
                    output.Enqueue(reply + "\n");
            }
        }

        public string ReadString()
        {
            if (Disposed || output.Count == 0)
                throw new VisaException("Timeout expired before operation completed.");
            return output.Dequeue();
        }

        public string Query(string message)
        {
            Write(message);
            return ReadString();
        }

        /// <summary>
        /// Message available while a reply waits; service is requested when *SRE enables a set bit.
        /// </summary>
        public StatusByteFlags ReadStatusByte()
        {
            int status = output.Count > 0 ? (int)StatusByteFlags.MessageAvailable : 0;
            if ((status & (int)instrument.Number("*SRE", 0)) != 0)
                status |= (int)StatusByteFlags.RequestingService;
            return (StatusByteFlags)status;
        }
    }

    /// <summary>
    /// Keeps every "HEADER value" command as state and answers "HEADER?" from it; headers are
    /// taken in upper case without the leading colon.
    /// </summary>
    internal abstract class SimulatedInstrument
    {
        protected readonly Dictionary<string, string> State = new Dictionary<string, string>();
        protected abstract string Identity { get; }

        public string Execute(string command)
        {
            int space = command.IndexOf(' ');
            string header = (space < 0 ? command : command.Substring(0, space)).TrimStart(':').ToUpperInvariant();
            string argument = space < 0 ? "" : command.Substring(space + 1).Trim().Trim('"').ToUpperInvariant();
            if (header == "*IDN?")
                return Identity;
            if (header == "*RST")
            {
                State.Clear();
                return null;
            }
            string reply = Special(header, argument);
            if (reply != null || header.EndsWith("?") == false)
            {
                if (reply == null && !Handled(header, argument))
                    State[header] = argument;
                return reply;
            }
            string value;
            return State.TryGetValue(header.TrimEnd('?'), out value) ? value : "0";
        }

        public double Number(string header, double defaultValue)
        {
            string value;
            double number;
            return State.TryGetValue(header, out value) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : defaultValue;
        }

        /// <summary>Reply to a query this instrument computes, else null.</summary>
        protected virtual string Special(string header, string argument)
        {
            return null;
        }

        /// <summary>True when a command changed state in its own way.</summary>
        protected virtual bool Handled(string header, string argument)
        {
            return false;
        }
    }

    /// <summary>
    /// 24xx source-meter: sources voltage or current, fixed or as a linear sweep, and measures the
    /// cell within the compliance; :READ? gives the elements of :FORM:ELEM for every point.
    /// </summary>
    internal class SourceMeter : SimulatedInstrument
    {
        protected override string Identity
        {
            get { return "KEITHLEY INSTRUMENTS INC.,MODEL 2400,1234567,C30 Mar 17 2006 09:29:29/A02 /K/J"; }
        }

        protected override string Special(string header, string argument)
        {
            if (header != "READ?")
                return null;
            string function = State.ContainsKey("SOUR:FUNC") ? State["SOUR:FUNC"] : "VOLT";
            string[] elements = (State.ContainsKey("FORM:ELEM") ? State["FORM:ELEM"] : "VOLT,CURR").Split(',');
            List<double> levels = new List<double>();
            string mode;
            if (State.TryGetValue("SOUR:" + function + ":MODE", out mode) && mode.StartsWith("SWE"))
            {
                int points = (int)Number("SOUR:SWE:POIN", 2500);
                double start = Number("SOUR:" + function + ":STAR", 0), stop = Number("SOUR:" + function + ":STOP", 0);
                for (int k = 0; k < points; k++)
                    levels.Add(points == 1 ? start : start + (stop - start) * k / (points - 1));
            }
            else
            {
                levels.Add(Number("SOUR:" + function + ":LEV", 0));
            }
            List<string> values = new List<string>();
            bool on = State.ContainsKey("OUTP") && State["OUTP"] == "ON";
            foreach (double level in levels)
            {
                double v, i;
                if (function == "VOLT")
                {
                    double limit = Number("SENS:CURR:PROT", 1.05e-4);
                    v = level;
                    i = Math.Max(-limit, Math.Min(limit, SolarCell.Current(v)));
                }
                else
                {
                    double limit = Number("SENS:VOLT:PROT", 21);
                    i = level;
                    v = Math.Max(-limit, Math.Min(limit, SolarCell.Voltage(i)));
                }
                foreach (string element in elements)
                    values.Add(!on ? "+9.910000E+37" : (element == "CURR" ? i : v).ToString("E6", CultureInfo.InvariantCulture));
            }
            return string.Join(",", values);
        }
    }

    /// <summary>
    /// 2700 switch unit: a 7700 in slot 1 and a 7705 in slot 2; the route commands keep the set of
    /// closed channels that ROUT:CLOS? reports.
    /// </summary>
    internal class SwitchUnit : SimulatedInstrument
    {
        private readonly SortedSet<int> closed = new SortedSet<int>();

        protected override string Identity
        {
            get { return "KEITHLEY INSTRUMENTS INC.,MODEL 2700,1234567,B09  /A02"; }
        }

        protected override string Special(string header, string argument)
        {
            if (header == "*OPT?")
                return "7700,7705";
            if (header == "ROUT:CLOS?")
                return "(@" + string.Join(",", closed) + ")";
            return null;
        }

        protected override bool Handled(string header, string argument)
        {
            IEnumerable<int> channels = argument.Trim('(', ')', '@').Split(',').Where(c => c.Length > 0).Select(int.Parse);
            switch (header)
            {
                case "ROUT:CLOS":
                    // A single close opens all other channels.
                    closed.Clear();
                    closed.UnionWith(channels);
                    return true;
                case "ROUT:MULT:CLOS":
                    closed.UnionWith(channels);
                    return true;
                case "ROUT:OPEN":
                case "ROUT:MULT:OPEN":
                    closed.ExceptWith(channels);
                    return true;
                case "ROUT:OPEN:ALL":
                    closed.Clear();
                    return true;
            }
            return false;
        }
    }
}
