/*
 * Drives a DAQ device as a current-voltage tracer: a linear voltage ramp is written to one analog
 * output while two analog inputs, the cell voltage and the shunt voltage, are read at the same
 * sample rate and turned into an IvCurve. Settings are copied from the persisted settings object
 * into ConfigurationParameters by LoadConfiguration and back by SaveConfiguration. Configure must
 * run first because it sets the online flag that SetupMeasurement checks. SetupMeasurement then
 * stores the sweep samples and callback that PerformSweep uses, and the asynchronous read ends in
 * InputRead, which stops the tasks, closes the shutter and raises IvCurveEvent.
 * GetShortCircuitCurrent and GetOpenVoltage instead measure synchronously through Measure, with no
 * shutter handling.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DordaLor.Enumerations;
using System.Xml.Serialization;
using log4net;
using log4net.Config;
using DordaLor.IV;
using System.Linq;
using NationalInstruments.DAQmx;

namespace DordaLor.Instruments
{
    public class DAQDeviceCurveTracer : Instrument, ICurveTracer
    {
        private AsyncCallback inputCallback;
        /// <summary>
        /// Filled by SetupMeasurement and used by PerformSweep; samplesPerChannel always equals
        /// output.Length and is the read length for both inputs.
        /// </summary>
        private double[] output;
        private int samplesPerChannel;
        private SweepSetupParameters m_SweepSetupParameters;
        /// <summary>
        /// Created anew by each StartTasks call and disposed by StopTasks, so they refer to live
        /// tasks only between those two calls.
        /// </summary>
        private Task inputTask, outputTask;

        /// <summary>
        /// Setup parameters
        /// </summary>
        private DAQDeviceCurveTracerSetupParameters ConfigurationParameters;
        /// <summary>
        /// Set only by Configure, so SetupMeasurement returns false until Configure has run and
        /// found the device.
        /// </summary>
        private bool m_IsOnline;

        public event EventHandler<IvCurveEventArgs> IvCurveEvent;

        public DAQDeviceCurveTracer()
        {
            ConfigurationParameters = new DAQDeviceCurveTracerSetupParameters();
        }

        #region IInstrument Members
        public override bool LoadConfiguration()
        {
            // A null SweepSetupParameters is taken to mean no stored settings, so every value is
            // written out before being read back.
            if (DAQDeviceCurveTracer_configuration.Default.SweepSetupParameters == null)
            {
                this.SaveDefaultConfiguration();
            }

            ConfigurationParameters.CurrentChannel = DAQDeviceCurveTracer_configuration.Default.CurrentChannel;
            ConfigurationParameters.CurrentMax = DAQDeviceCurveTracer_configuration.Default.CurrentMax;
            ConfigurationParameters.CurrentMin = DAQDeviceCurveTracer_configuration.Default.CurrentMin;
            ConfigurationParameters.InvertShutter = DAQDeviceCurveTracer_configuration.Default.InvertShutter;
            ConfigurationParameters.SampleRate = DAQDeviceCurveTracer_configuration.Default.SampleRate;
            ConfigurationParameters.Shunt = DAQDeviceCurveTracer_configuration.Default.Shunt;
            ConfigurationParameters.ShutterLine = DAQDeviceCurveTracer_configuration.Default.ShutterLine;
            ConfigurationParameters.SweepChannel = DAQDeviceCurveTracer_configuration.Default.SweepChannel;
            ConfigurationParameters.SweepMax = DAQDeviceCurveTracer_configuration.Default.SweepMax;
            ConfigurationParameters.SweepMin = DAQDeviceCurveTracer_configuration.Default.SweepMin;
            ConfigurationParameters.SweepSetupParameters = DAQDeviceCurveTracer_configuration.Default.SweepSetupParameters;
            ConfigurationParameters.VoltageChannel = DAQDeviceCurveTracer_configuration.Default.VoltageChannel;
            ConfigurationParameters.VoltageMax = DAQDeviceCurveTracer_configuration.Default.VoltageMax;
            ConfigurationParameters.VoltageMin = DAQDeviceCurveTracer_configuration.Default.VoltageMin;

            return true;
        }

        /// <summary>
        /// Name of instrument.
        /// </summary>
        public string Name
        {
            get
            {
                return "DAQ Curve Tracer";
            }
        }

        private void SaveDefaultConfiguration()
        {
            DAQDeviceCurveTracer_configuration.Default.InvertShutter = false;
            // Samples per second; with the 500 default points a full sweep takes half a second.
            DAQDeviceCurveTracer_configuration.Default.SampleRate = 1000;
            DAQDeviceCurveTracer_configuration.Default.Shunt = 1.0;
            // Initialize takes the device name from the part before the first slash, here "Dev1".
            DAQDeviceCurveTracer_configuration.Default.VoltageChannel = "Dev1/ai0";
            DAQDeviceCurveTracer_configuration.Default.CurrentChannel = "Dev1/ai1";
            DAQDeviceCurveTracer_configuration.Default.SweepChannel = "Dev1/ao0";
            DAQDeviceCurveTracer_configuration.Default.ShutterLine = "Dev1/port0/line0";
            DAQDeviceCurveTracer_configuration.Default.CurrentMax = 10.0;
            DAQDeviceCurveTracer_configuration.Default.CurrentMin = -10.0;
            DAQDeviceCurveTracer_configuration.Default.VoltageMax = 10.0;
            DAQDeviceCurveTracer_configuration.Default.VoltageMin = -10.0;
            DAQDeviceCurveTracer_configuration.Default.SweepMax = 10.0;
            DAQDeviceCurveTracer_configuration.Default.SweepMin = -10.0;

            DAQDeviceCurveTracer_configuration.Default.SweepSetupParameters = new SweepSetupParameters
            {
                Points = 500,
                StartVoltage = -0.1,
                StopVoltage = 0.7,
                UseShutter = true
            };

            DAQDeviceCurveTracer_configuration.Default.Save();
            // SweepSetupParameters is set before this reload, so LoadConfiguration does not call
            // back into this method.
            this.LoadConfiguration();
        }



        public override bool SaveConfiguration()
        {

            DAQDeviceCurveTracer_configuration.Default.CurrentChannel = ConfigurationParameters.CurrentChannel;
            DAQDeviceCurveTracer_configuration.Default.CurrentMax = ConfigurationParameters.CurrentMax;
            DAQDeviceCurveTracer_configuration.Default.CurrentMin = ConfigurationParameters.CurrentMin;
            DAQDeviceCurveTracer_configuration.Default.InvertShutter = ConfigurationParameters.InvertShutter;
            DAQDeviceCurveTracer_configuration.Default.SampleRate = ConfigurationParameters.SampleRate;
            DAQDeviceCurveTracer_configuration.Default.Shunt = ConfigurationParameters.Shunt;
            DAQDeviceCurveTracer_configuration.Default.ShutterLine = ConfigurationParameters.ShutterLine;
            DAQDeviceCurveTracer_configuration.Default.SweepChannel = ConfigurationParameters.SweepChannel;
            DAQDeviceCurveTracer_configuration.Default.SweepMax = ConfigurationParameters.SweepMax;
            DAQDeviceCurveTracer_configuration.Default.SweepMin = ConfigurationParameters.SweepMin;
            DAQDeviceCurveTracer_configuration.Default.SweepSetupParameters = ConfigurationParameters.SweepSetupParameters;
            DAQDeviceCurveTracer_configuration.Default.VoltageChannel = ConfigurationParameters.VoltageChannel;
            DAQDeviceCurveTracer_configuration.Default.VoltageMax = ConfigurationParameters.VoltageMax;
            DAQDeviceCurveTracer_configuration.Default.VoltageMin = ConfigurationParameters.VoltageMin;

            DAQDeviceCurveTracer_configuration.Default.Save();
            return true;
        }

        public override bool Reset()
        {
            return true;
        }

        public override bool Close()
        {
            return true;
        }

        /// <summary>
        /// True when the device that DaqParameters.Device names, or else every device that the
        /// channels name, is present.
        /// </summary>
        public override bool Initialize(IInstrumentParameters parameters)
        {
            DaqParameters daqParameters = parameters as DaqParameters;
            // Example: "/Dev1/port0/line0" loses its leading slash and gives "Dev1"; a null
            // channel gives an empty name, which no listed device matches.
            IEnumerable<string> devices = daqParameters != null && daqParameters.Device != null
                ? new[] { daqParameters.Device }
                : new[] { ConfigurationParameters.SweepChannel, ConfigurationParameters.VoltageChannel, ConfigurationParameters.CurrentChannel, ConfigurationParameters.ShutterLine }
                    .Select(channel => (channel ?? "").TrimStart('/').Split('/')[0]);
            // Case is ignored, so "dev1" matches a device listed as "Dev1"; with no DaqParameters
            // all four channel devices must be present.
            return devices.All(device => DaqSystem.Local.Devices.Contains(device, StringComparer.OrdinalIgnoreCase));
        }

        public bool isAvailable
        {
            get { return m_IsOnline; }
        }

        /// <summary>
        /// Configure this instrument. 
        /// </summary>
        public void Configure(bool ShowSetupDialog)
        {
            // Reloaded on every call, so a call without the dialog still picks up the stored
            // settings.
            LoadConfiguration();

            // Initialize runs before the dialog so the dialog only opens when a device is present.
            // It runs again after OK because the channels may have changed.
            this.m_IsOnline = Initialize(null);
            if (ShowSetupDialog && this.m_IsOnline)
            {
                DAQDeviceCurveTracerSetupDialog deviceDialog = new DAQDeviceCurveTracerSetupDialog();
                if (deviceDialog.ShowDialog() == DialogResult.OK)
                {
                    LoadConfiguration();
                    this.m_IsOnline = Initialize(null);

                    if (!this.m_IsOnline)
                    {
                        MessageBox.Show("No DAQ device found in this system");
                    }
                }
                // Disposed whether or not the dialog returned OK.
                deviceDialog.Dispose();
            }
        }
        #endregion


        /// <summary>
        /// Setup this instrument for sweep measurement
        /// </summary>
        /// <param name="SweepSetupParameters"></param>
        /// <returns></returns>
        public bool SetupMeasurement(SweepSetupParameters SweepSetupParameters)
        {
            if (!isAvailable)
                return false;
            // Kept for later: PerformSweep and InputRead read UseShutter from it, and
            // GetOpenVoltage reuses it for its sweep.
            m_SweepSetupParameters = SweepSetupParameters;
            output = GenerateSweep(SweepSetupParameters);
            samplesPerChannel = output.Length;
            inputCallback = new AsyncCallback(InputRead);
            return true;
        }

        /// <summary>
        /// Linear voltage sweep
        /// </summary>
        /// <param name="SweepSetupParameters"></param>
        /// <returns></returns>
        private double[] GenerateSweep(SweepSetupParameters SweepSetupParameters)
        {
            List<double> sweep = new List<double>();

            // Points samples from StartVoltage to StopVoltage, both included. Example: -0.1 to 0.7 V
            // with 501 points gives a step of 0.8/500, 1.6 mV.
            double deltaV = (SweepSetupParameters.StopVoltage - SweepSetupParameters.StartVoltage) / (SweepSetupParameters.Points - 1);

            double V = SweepSetupParameters.StartVoltage;
            // The loop counts samples instead of comparing voltages, so the length is exactly
            // Points whatever the rounding of the repeated additions.
            while (sweep.Count < SweepSetupParameters.Points)
            {
                sweep.Add(V);
                V += deltaV;
            }

            return sweep.ToArray();
        }

        /// <summary>
        /// Perform a sweep using given sweep setup
        /// </summary>
        public void PerformSweep()
        {
            // SetupMeasurement must have run first, since the shutter flag, the samples and the
            // callback all come from it.
            if (m_SweepSetupParameters.UseShutter)
                OpenShutter();
            AnalogMultiChannelReader reader = StartTasks(output);
            // Returns at once; the reader is passed as the state object so InputRead can finish
            // the read on it.
            reader.BeginReadMultiSample(samplesPerChannel, inputCallback, reader);
        }

        /// <summary>
        /// Writes the samples to SweepChannel and starts it, with VoltageChannel and CurrentChannel
        /// read at the same rate.
        /// </summary>
        private AnalogMultiChannelReader StartTasks(double[] samples)
        {
            outputTask = new Task();
            // SweepMin and SweepMax set the output range of the sweep channel, not the sweep
            // itself, which comes from the samples.
            outputTask.AOChannels.CreateVoltageChannel(ConfigurationParameters.SweepChannel, "", ConfigurationParameters.SweepMin, ConfigurationParameters.SweepMax, AOVoltageUnits.Volts);
            // Finite mode generates exactly samples.Length points; at the 1000 Hz default, 500
            // points take 0.5 s.
            outputTask.Timing.ConfigureSampleClock("", ConfigurationParameters.SampleRate, SampleClockActiveEdge.Rising, SampleQuantityMode.FiniteSamples, samples.Length);
            inputTask = new Task();
            // The order of these two channels fixes the rows of the read data: row 0 is
            // VoltageChannel and row 1 is CurrentChannel, which DataToCurve relies on.
            inputTask.AIChannels.CreateVoltageChannel(ConfigurationParameters.VoltageChannel, "", AITerminalConfiguration.Differential, ConfigurationParameters.VoltageMin, ConfigurationParameters.VoltageMax, AIVoltageUnits.Volts);
            inputTask.AIChannels.CreateVoltageChannel(ConfigurationParameters.CurrentChannel, "", AITerminalConfiguration.Differential, ConfigurationParameters.CurrentMin, ConfigurationParameters.CurrentMax, AIVoltageUnits.Volts);
            inputTask.Timing.ConfigureSampleClock("", ConfigurationParameters.SampleRate, SampleClockActiveEdge.Rising, SampleQuantityMode.FiniteSamples, samples.Length);
            // With autoStart false the samples are only buffered; nothing is generated until Start
            // below.
            new AnalogSingleChannelWriter(outputTask.Stream).WriteMultiSample(false, samples);
            // inputTask is not started here; acquisition is left to the read that the caller makes
            // on the returned reader.
            outputTask.Start();
            return new AnalogMultiChannelReader(inputTask.Stream);
        }

        private void StopTasks()
        {
            // Both tasks are stopped before either is disposed, and the fields are left pointing
            // at the disposed tasks until the next StartTasks.
            outputTask.Stop();
            inputTask.Stop();
            outputTask.Dispose();
            inputTask.Dispose();
        }

        /// <summary>
        /// Voltages and currents of the readings; the current is the shunt voltage over Shunt.
        /// </summary>
        private IvCurve DataToCurve(double[,] data)
        {
            IvCurve curve = new IvCurve();
            // GetLength(1) is the number of samples per channel, so one point is added per sample.
            for (int i = 0; i < data.GetLength(1); i++)
            {
                curve.Data.Voltages.Add(data[0, i]);
                // Example: a shunt reading of 0.05 V with Shunt 0.5 gives 0.1; with Shunt 1.0 the
                // reading passes through unchanged.
                curve.Data.Currents.Add(data[1, i] / ConfigurationParameters.Shunt);
            }
            return curve;
        }

        private IvCurve Measure(double[] samples)
        {
            // Blocks until samples.Length readings per channel have arrived, then tears the tasks
            // down before converting.
            double[,] data = StartTasks(samples).ReadMultiSample(samples.Length);
            StopTasks();
            return DataToCurve(data);
        }

        /// <summary>
        /// called when sweep is complete
        /// </summary>
        /// <param name="ar"></param>
        private void InputRead(IAsyncResult ar)
        {
            double[,] data = ((AnalogMultiChannelReader)ar.AsyncState).EndReadMultiSample(ar);
            StopTasks();
            // Mirrors PerformSweep, so the shutter is closed only when it was opened there.
            if (m_SweepSetupParameters.UseShutter)
                CloseShutter();
            // Handlers run on the thread that invokes the DAQ callback, so handlers that touch the
            // UI must switch threads themselves.
            if (IvCurveEvent != null)
                IvCurveEvent(this, new IvCurveEventArgs(DataToCurve(data)));
        }

        /// <summary>
        /// The product type that the DAQ system reports for the named device, empty when the
        /// device is not present.
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        public static string GetDeviceName(string deviceName)
        {
            try
            {
                // Only DaqException is caught; any other exception reaches the caller.
                return DaqSystem.Local.LoadDevice(deviceName).ProductType;
            }
            catch (DaqException)
            {
                return "";
            }
        }

        #region Interface ICurveTracer
        /// <summary>
        /// The current measured with the cell held at 0 V.
        /// </summary>
        public double GetShortCircuitCurrent()
        {
            // A one-sample sweep holding the output at 0 V; the shutter is left as it is.
            return Measure(new double[] { 0.0 }).Data.Currents[0];
        }

        /// <summary>
        /// Sweeps the cell and gives the voltage at which the measured current crosses zero,
        /// interpolated between the two readings around it; NaN when it does not cross.
        /// </summary>
        public double GetOpenVoltage()
        {
            // Falls back to the stored sweep when SetupMeasurement has not yet set one.
            IvData data = Measure(GenerateSweep(m_SweepSetupParameters ?? ConfigurationParameters.SweepSetupParameters)).Data;
            for (int i = 1; i < data.Currents.Count; i++)
            {
                // Example: (0.5 V, 0.02) then (0.6 V, -0.01) gives 0.5 - 0.02 × 0.1 / -0.03 ≈
                // 0.567 V. A reading of exactly zero also counts as a sign change, and the formula
                // then returns that point's own voltage.
                if (Math.Sign(data.Currents[i]) != Math.Sign(data.Currents[i - 1]))
                    return data.Voltages[i - 1] - data.Currents[i - 1] * (data.Voltages[i] - data.Voltages[i - 1]) / (data.Currents[i] - data.Currents[i - 1]);
            }
            // Reached when all currents share one sign or there are fewer than two readings.
            return double.NaN;
        }



        #endregion


        #region Shutter control
        public void OpenShutter()
        {
            // InvertShutter swaps the line levels, for shutters that open on a low signal instead
            // of a high one.
            if (ConfigurationParameters.InvertShutter)
                DoShutter(false);
            else
                DoShutter(true);
        }

        public void CloseShutter()
        {
            if (ConfigurationParameters.InvertShutter)
                DoShutter(true);
            else
                DoShutter(false);
        }

        private void DoShutter(bool state)
        {
            // A fresh task is built for each change and disposed at the end of the using block.
            using (Task shutterTask = new Task())
            {
                shutterTask.DOChannels.CreateChannel(ConfigurationParameters.ShutterLine, "", ChannelLineGrouping.OneChannelForAllLines);
                // autoStart true writes the level at once, without a separate Start.
                new DigitalSingleChannelWriter(shutterTask.Stream).WriteSingleSampleSingleLine(true, state);
            }
        }
        #endregion
    }
}
