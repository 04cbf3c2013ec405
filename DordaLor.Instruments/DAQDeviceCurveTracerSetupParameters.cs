/*
 * Plain settings holder for a DAQ-device curve tracer, with no logic. It names the channels that
 * read current and voltage and drive the sweep, and says how the shutter line is driven. It also
 * holds the sample rate, the shunt, a min/max range for each channel and the sweep to run.
 */
using DordaLor.IV;

namespace DordaLor.Instruments
{
    public class DAQDeviceCurveTracerSetupParameters
    {
        public string CurrentChannel { get; set; }
        public string VoltageChannel { get; set; }
        public string SweepChannel { get; set; }
        public string ShutterLine { get; set; }
        public bool InvertShutter { get; set; }
        public int SampleRate { get; set; }
        public double Shunt { get; set; }
        public double CurrentMin { get; set; }
        public double CurrentMax { get; set; }
        public double VoltageMin { get; set; }
        public double VoltageMax { get; set; }
        public double SweepMin { get; set; }
        public double SweepMax { get; set; }

        public SweepSetupParameters SweepSetupParameters { get; set; }
    }
}
