using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DordaLor.Enumerations;
using System.Xml.Serialization;
using log4net;
using log4net.Config;
using DordaLor.IV;

namespace DordaLor.Instruments
{
    public class DAQDeviceCurveTracer : Instrument, ICurveTracer
    {
        private AsyncCallback inputCallback;
        private double[] output;
        private int samplesNumeric;
        private SweepSetupParameters m_SweepSetupParameters;

        /// <summary>
        /// Setup parameters
        /// </summary>
        private DAQDeviceCurveTracerSetupParameters ConfigurationParameters;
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
            DAQDeviceCurveTracer_configuration.Default.SampleRate = 1000;
            DAQDeviceCurveTracer_configuration.Default.Shunt = 1.0;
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
            bool status = true;

            return status;
        }

        public override bool Close()
        {
            return true;
        }

        public override bool Initialize(IInstrumentParameters parameters)
        {
            bool status = true;
            return status;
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
            return false;
        }

        /// <summary>
        /// Linear voltage sweep
        /// </summary>
        /// <param name="SweepSetupParameters"></param>
        /// <returns></returns>
        private double[] GenerateSweep(SweepSetupParameters SweepSetupParameters)
        {
            List<double> sweep = new List<double>();

            // The step divides the range by Points + 1. Example: -0.1 to 0.7 V with 500 points
            // gives a step of 0.8/501, about 1.6 mV.
            double deltaV = (SweepSetupParameters.StopVoltage - SweepSetupParameters.StartVoltage) / (SweepSetupParameters.Points + 1);

            double V = SweepSetupParameters.StartVoltage;
            // The loop stops before reaching StopVoltage, so the stop value is never a sample. The
            // number of samples also depends on floating-point rounding, roughly Points + 1.
            while (V < SweepSetupParameters.StopVoltage)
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

        }

        /// <summary>
        /// called when sweep is complete
        /// </summary>
        /// <param name="ar"></param>
        private void InputRead(IAsyncResult ar)
        {

        }

        /// <summary>
        /// a stub for NI-DAQ system integration
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        public static string GetDeviceName(string deviceName)
        {
            return "demo";
        }

        #region Interface ICurveTracer
        public double GetShortCircuitCurrent()
        {
            return 0.0;
        }

        public double GetOpenVoltage()
        {
            return 0.6;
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
        }
        #endregion
    }
}
