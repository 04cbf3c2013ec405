/*
 * Command-line driver for the Tracer libraries. Main picks a command by its first argument and
 * returns 0 on success, 1 when a plug-in or a measurement setup fails, or 2 with the usage text.
 * The plugin command loads the extensions from the user's Addins folder, gives each this Program
 * as its host and opens the named one with curves read from files. The sweep command runs a curve
 * tracer through configure, setup and sweep, waits for its curve event, then prints the points,
 * Isc and Voc. The switch and temperature commands drive the 2700 switch unit and the temperature
 * readout the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DordaLor.Instruments;
using DordaLor.IV;
using DordaLor.Tracer.TracerExtensions;

namespace TracerExample
{
    /// <summary>
    /// Does the Tracer program's part for the plug-ins, the instruments and the temperature unit.
    /// </summary>
    public class Program : IPluginHost
    {
        [STAThread]
        static int Main(string[] args)
        {
            // An empty argument list falls through to the usage text. Each command reads its later
            // arguments by position without checking how many there are, and numbers are parsed in
            // the current culture.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "plugin": return RunPlugin(args[1], args.Skip(2).ToArray());
                case "sweep": return Sweep(args[1], double.Parse(args[2]), double.Parse(args[3]), int.Parse(args[4]), args.Skip(5).ToArray());
                case "switch": return Switch(args.Skip(1).ToArray());
                case "temperature": return Temperature(args.Length > 1 ? args[1] : "channel1");
            }
            Console.Error.WriteLine("Usage: TracerExample plugin NAME [CURVEFILE...]\n" +
                "       TracerExample sweep mock|keithley|daq START STOP POINTS [dialog] [V=volts] [I=amperes]\n" +
                "       TracerExample switch [dialog] [close N[,N...]] [open N[,N...]|all] [defaults]\n" +
                "       TracerExample temperature channel1|channel2|ambient");
            return 2;
        }

        /// <summary>
        /// Part of IPluginHost: it only prints what the plug-in reports about itself and keeps
        /// nothing.
        /// </summary>
        public void Register(IPlugin ipi)
        {
            Console.WriteLine("Registered {0} ({1}, version {2}): {3}", ipi.Name, ipi.FileName, ipi.Version, ipi.Description);
        }

        /// <summary>
        /// Loads the extensions from the Addins folder, registers them and shows the main dialog
        /// of the one whose class is named, with the curves of the files given.
        /// </summary>
        static int RunPlugin(string name, string[] curveFiles)
        {
            string addins = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DordaLor", "Tracer", "Addins");
            Program host = new Program();
            ITracerExtension chosen = null;
            foreach (string file in Directory.GetFiles(addins).Where(f => f.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)))
            {
                // Every non-abstract ITracerExtension in every DLL is created through its
                // parameterless constructor and given this host, not only the one asked for. If
                // several classes share the name, compared case-insensitively and without
                // namespace, the last one found wins.
                foreach (Type type in Assembly.LoadFrom(file).GetTypes().Where(t => typeof(ITracerExtension).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    ITracerExtension extension = (ITracerExtension)Activator.CreateInstance(type);
                    extension.Host = host;
                    if (string.Equals(type.Name, name, StringComparison.OrdinalIgnoreCase))
                        chosen = extension;
                }
            }
            if (chosen == null)
            {
                Console.Error.WriteLine("No extension " + name + " in " + addins);
                return 1;
            }
            // Only when files are given is the collection replaced and the first file's curve made
            // current; otherwise the extension's properties are left untouched.
            if (curveFiles.Length > 0)
            {
                chosen.TracerIvCurveCollection = new TracerIvCurveCollection();
                chosen.TracerIvCurveCollection.AddRange(curveFiles.Select(ReadCurve));
                chosen.CurrentIvCurve = chosen.TracerIvCurveCollection[0];
            }
            chosen.ShowMainDialog();
            return 0;
        }

        /// <summary>
        /// A curve file holds a voltage TAB current line per point; other lines are passed over.
        /// </summary>
        static TracerIvCurve ReadCurve(string file)
        {
            TracerIvCurve curve = new TracerIvCurve();
            curve.CurveData.Name = Path.GetFileNameWithoutExtension(file);
            curve.CurveData.Temperature = 25;
            // Only lines with exactly two tab-separated fields that both parse are kept:
            // "0.5\t0.93" adds the point (0.5 V, 0.93 A), while a header "V\tI" is passed over.
            // Each voltage is added together with its current, so the indexes stay paired.
            foreach (string[] fields in File.ReadAllLines(file).Select(l => l.Split('\t')))
            {
                double v, i;
                if (fields.Length == 2 && double.TryParse(fields[0], out v) && double.TryParse(fields[1], out i))
                {
                    curve.IvData.Voltages.Add(v);
                    curve.IvData.Currents.Add(i);
                }
            }
            return curve;
        }

        static int Sweep(string tracerName, double start, double stop, int points, string[] options)
        {
            // Any name other than mock or keithley gives the DAQ tracer.
            ICurveTracer tracer = tracerName == "mock" ? new MockCurveTracer()
                : tracerName == "keithley" ? (ICurveTracer)new Keithley24xx() : new DAQDeviceCurveTracer();
            // Only tracers that are also Instruments get their messages printed and are closed at
            // the end.
            Instrument instrument = tracer as Instrument;
            if (instrument != null)
                instrument.UpdateOutputEvent += (s, e) => Console.Write(e.Message);
            ManualResetEvent done = new ManualResetEvent(false);
            // Subscribed before the sweep starts; it prints one voltage TAB current line per
            // point, then releases the wait below.
            tracer.IvCurveEvent += (s, e) =>
            {
                for (int k = 0; k < e.IvCurve.Data.Voltages.Count; k++)
                    Console.WriteLine(e.IvCurve.Data.Voltages[k] + "\t" + e.IvCurve.Data.Currents[k]);
                done.Set();
            };

            tracer.Configure(options.Contains("dialog"));
            Console.WriteLine(tracer.Name + (tracer.isAvailable ? " is available" : " is not available"));
            if (!tracer.SetupMeasurement(new SweepSetupParameters { StartVoltage = start, StopVoltage = stop, Points = points, UseShutter = true }))
                return 1;
            tracer.PerformSweep();
            // The DAQ tracer raises the event when its reading ends, after PerformSweep returns.
            done.WaitOne(60000);
            // The result of the wait is not checked, so after 60 seconds without a curve, Isc and
            // Voc are still read.
            Console.WriteLine("Isc: " + tracer.GetShortCircuitCurrent() + " A");
            Console.WriteLine("Voc: " + tracer.GetOpenVoltage() + " V");
            Keithley24xx keithley = tracer as Keithley24xx;
            // V= and I= options are parsed for every tracer, but only the Keithley answers them:
            // "V=0.5" asks for the current at 0.5 V, and "I=0" asks for the voltage at zero
            // current.
            foreach (string option in options.Where(o => o.StartsWith("V=") || o.StartsWith("I=")))
            {
                double level = double.Parse(option.Substring(2));
                if (keithley == null)
                    continue;
                if (option[0] == 'V')
                    Console.WriteLine("Current at " + level + " V: " + keithley.GetCurrentAtVoltage(level) + " A");
                else
                    Console.WriteLine("Voltage at " + level + " A: " + keithley.GetVoltageAtCurrent(level) + " V");
            }
            if (instrument != null)
                instrument.Close();
            return 0;
        }

        static int Switch(string[] commands)
        {
            Keithley2700 unit = new Keithley2700();
            unit.UpdateOutputEvent += (s, e) => Console.Write(e.Message);
            if (commands.Contains("dialog"))
            {
                unit.Configure(true);
            }
            else
            {
                unit.LoadConfiguration();
                Console.WriteLine("Initialize: " + unit.Initialize());
            }
            for (int k = 0; k < commands.Length; k++)
            {
                // The argument after each word is read as a channel list, dropping pieces that are
                // not all digits: "1,2,x" gives [1, 2], and "all" or a missing next argument gives
                // an empty list. The list arguments themselves match no command word and so do
                // nothing.
                List<int> channels = k + 1 < commands.Length && commands[k + 1] != "all"
                    ? commands[k + 1].Split(',').Where(c => c.All(char.IsDigit) && c.Length > 0).Select(int.Parse).ToList() : new List<int>();
                // Commands run in the order given, so "close 1 open all" ends with every channel
                // open. One channel uses the single-channel call; any other count, empty included,
                // uses the list call.
                if (commands[k] == "close")
                    Console.WriteLine("Close: " + (channels.Count == 1 ? unit.CloseChannel7705(channels[0]) : unit.CloseChannels7705(channels)));
                else if (commands[k] == "open" && k + 1 < commands.Length && commands[k + 1] == "all")
                    Console.WriteLine("Open all: " + unit.OpenAllChannels7705());
                else if (commands[k] == "open")
                    Console.WriteLine("Open: " + (channels.Count == 1 ? unit.OpenChannel7705(channels[0]) : unit.OpenChannels7705(channels)));
                else if (commands[k] == "defaults")
                    unit.RestoreDefaults();
            }
            Console.Write("Closed channels: ");
            unit.Query("ROUT:CLOS?");
            return 0;
        }

        static int Temperature(string channel)
        {
            // The class is found by its assembly-qualified name, so no compile-time reference to
            // TemperatureReadout is needed. If the assembly cannot be loaded, Type.GetType gives
            // null and CreateInstance throws.
            ITemperatureReadout readout = (ITemperatureReadout)Activator.CreateInstance(Type.GetType("TemperatureReadout.TemperatureReadoutUnit, TemperatureReadout"));
            readout.Configure(true);
            readout.CustomizedSettings(channel);
            double? temperature = readout.Temperature;
            Console.WriteLine("Temperature of " + channel + ": " + (temperature.HasValue ? temperature + " °C" : "none"));
            Console.WriteLine("Temperatures: " + string.Join(", ", readout.Temperatures));
            readout.Close();
            return 0;
        }
    }
}
