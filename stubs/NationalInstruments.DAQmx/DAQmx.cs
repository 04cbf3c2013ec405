// Stand-in for the NI-DAQmx .NET API, which no registry serves: only the members that
// DordaLor.Instruments.DAQDeviceCurveTracer calls. It simulates one device, "Dev1": its analog
// output drives a solar cell, ai0 reads the cell voltage and ai1 the voltage over a 1 ohm shunt
// in series with the cell; its digital lines keep the level last written. Any other device is
// not present.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Stubs;

namespace NationalInstruments.DAQmx
{
    public enum AITerminalConfiguration { Differential, Rse, Nrse }
    public enum AIVoltageUnits { Volts }
    public enum AOVoltageUnits { Volts }
    public enum ChannelLineGrouping { OneChannelForEachLine, OneChannelForAllLines }
    public enum SampleClockActiveEdge { Rising, Falling }
    public enum SampleQuantityMode { FiniteSamples, ContinuousSamples }

    public class DaqException : Exception
    {
        public DaqException(string message) : base(message) { }
    }

    public class Device
    {
        internal Device(string productType)
        {
            ProductType = productType;
        }

        public string ProductType { get; private set; }
    }

    public class DaqSystem
    {
        private static readonly DaqSystem local = new DaqSystem();

        public static DaqSystem Local { get { return local; } }

        /// <summary>
        /// Always lists only Dev1, whereas NI-DAQmx lists the devices actually installed.
        /// </summary>
        public string[] Devices { get { return new[] { SimulatedDevice.Name }; } }

        public Device LoadDevice(string deviceName)
        {
            if (!Devices.Contains(deviceName, StringComparer.OrdinalIgnoreCase))
                throw new DaqException("Device identifier is invalid: " + deviceName);
            // Every accepted name gets the fixed product type "Simulated USB-6211", whereas
            // NI-DAQmx reports the model of the loaded device.
            return new Device("Simulated USB-6211");
        }
    }

    /// <summary>
    /// The state of the simulated device, shared by all tasks.
    /// </summary>
    internal static class SimulatedDevice
    {
        public const string Name = "Dev1";
        public const double Shunt = 1.0;
        public static double[] AnalogOutput = new double[] { 0.0 };
        public static readonly Dictionary<string, bool> Lines = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Splits "Dev1/ai0" into its terminal, or throws for a device that is not there.</summary>
        public static string Terminal(string physicalChannel)
        {
            string[] parts = physicalChannel.TrimStart('/').Split(new[] { '/' }, 2);
            if (parts.Length < 2 || !string.Equals(parts[0], Name, StringComparison.OrdinalIgnoreCase))
                throw new DaqException("Physical channel name is invalid: " + physicalChannel);
            return parts[1].ToLowerInvariant();
        }

        /// <summary>Reading k of an input terminal while the output plays its sample k.</summary>
        public static double Read(string terminal, int k)
        {
            double v = AnalogOutput[Math.Min(k, AnalogOutput.Length - 1)];
            switch (terminal)
            {
                case "ai0": return v;
                case "ai1": return SolarCell.Current(v) * Shunt;
                default: return 0.0;
            }
        }
    }

    internal class Channel
    {
        public string Terminal;
        public double Minimum, Maximum;
    }

    public class AIChannelCollection
    {
        internal readonly List<Channel> Channels = new List<Channel>();

        public void CreateVoltageChannel(string physicalChannelName, string nameToAssignChannel, AITerminalConfiguration terminalConfiguration, double minimumValue, double maximumValue, AIVoltageUnits units)
        {
            Channels.Add(new Channel { Terminal = SimulatedDevice.Terminal(physicalChannelName), Minimum = minimumValue, Maximum = maximumValue });
        }
    }

    public class AOChannelCollection
    {
        internal readonly List<Channel> Channels = new List<Channel>();

        public void CreateVoltageChannel(string physicalChannelName, string nameToAssignChannel, double minimumValue, double maximumValue, AOVoltageUnits units)
        {
            Channels.Add(new Channel { Terminal = SimulatedDevice.Terminal(physicalChannelName), Minimum = minimumValue, Maximum = maximumValue });
        }
    }

    public class DOChannelCollection
    {
        internal readonly List<string> Lines = new List<string>();

        public void CreateChannel(string lines, string nameToAssignChannel, ChannelLineGrouping lineGrouping)
        {
            Lines.Add(SimulatedDevice.Terminal(lines));
        }
    }

    public class Timing
    {
        internal double Rate = 1000;

        public void ConfigureSampleClock(string signalSource, double rate, SampleClockActiveEdge activeEdge, SampleQuantityMode sampleMode, int samplesPerChannel)
        {
            // Only the rate is kept. The clock source, edge, sample mode and sample count are
            // ignored, whereas NI-DAQmx applies them to the task's timing.
            Rate = rate;
        }
    }

    public class DaqStream
    {
        internal DaqStream(Task task)
        {
            Task = task;
        }

        internal Task Task { get; private set; }
    }

    public class Task : IDisposable
    {
        internal double[] Pending;

        public Task()
        {
            AIChannels = new AIChannelCollection();
            AOChannels = new AOChannelCollection();
            DOChannels = new DOChannelCollection();
            Timing = new Timing();
            Stream = new DaqStream(this);
        }

        public AIChannelCollection AIChannels { get; private set; }
        public AOChannelCollection AOChannels { get; private set; }
        public DOChannelCollection DOChannels { get; private set; }
        public Timing Timing { get; private set; }
        public DaqStream Stream { get; private set; }

        /// <summary>Starts playing the samples written to an output task, clipped to its range.</summary>
        public void Start()
        {
            if (Pending != null && AOChannels.Channels.Count > 0)
            {
                Channel channel = AOChannels.Channels[0];
                SimulatedDevice.AnalogOutput = Pending.Select(v => Math.Max(channel.Minimum, Math.Min(channel.Maximum, v))).ToArray();
            }
        }

        /// <summary>
        /// Does nothing here, so the analog output keeps playing its last samples; in NI-DAQmx,
        /// Stop stops the running task.
        /// </summary>
        public void Stop()
        {
        }

        /// <summary>
        /// Releases nothing here, whereas NI-DAQmx frees the task when it is disposed.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AnalogSingleChannelWriter
    {
        private readonly Task task;

        public AnalogSingleChannelWriter(DaqStream stream)
        {
            task = stream.Task;
        }

        public void WriteMultiSample(bool autoStart, double[] data)
        {
            task.Pending = (double[])data.Clone();
            if (autoStart)
                task.Start();
        }
    }

    public class AnalogMultiChannelReader
    {
        private readonly Task task;

        public AnalogMultiChannelReader(DaqStream stream)
        {
            task = stream.Task;
        }

        /// <summary>Takes as long as the samples take at the configured rate.</summary>
        public double[,] ReadMultiSample(int samplesPerChannel)
        {
            Thread.Sleep((int)(1000 * samplesPerChannel / task.Timing.Rate));
            List<Channel> channels = task.AIChannels.Channels;
            double[,] data = new double[channels.Count, samplesPerChannel];
            for (int c = 0; c < channels.Count; c++)
                for (int k = 0; k < samplesPerChannel; k++)
                    data[c, k] = Math.Max(channels[c].Minimum, Math.Min(channels[c].Maximum, SimulatedDevice.Read(channels[c].Terminal, k)));
            return data;
        }

        public IAsyncResult BeginReadMultiSample(int samplesPerChannel, AsyncCallback callback, object state)
        {
            var read = System.Threading.Tasks.Task.Factory.StartNew(s => ReadMultiSample(samplesPerChannel), state);
            if (callback != null)
                read.ContinueWith(r => callback(r));
            return read;
        }

        public double[,] EndReadMultiSample(IAsyncResult asyncResult)
        {
            return ((System.Threading.Tasks.Task<double[,]>)asyncResult).Result;
        }
    }

    public class DigitalSingleChannelWriter
    {
        private readonly Task task;

        public DigitalSingleChannelWriter(DaqStream stream)
        {
            task = stream.Task;
        }

        public void WriteSingleSampleSingleLine(bool autoStart, bool data)
        {
            foreach (string line in task.DOChannels.Lines)
                SimulatedDevice.Lines[line] = data;
        }
    }
}
