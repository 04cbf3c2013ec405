/*
 * Drives a Keithley 24xx source-meter over GPIB as an ICurveTracer. Settings persisted in
 * Keithley24xx_configuration are copied into ConfigurationParameters, which every instrument
 * method reads. Configure loads those settings, opens the GPIB link and resets the instrument.
 * SetupMeasurement then programs a linear sweep that sources either voltage or current.
 * PerformSweep runs that sweep, parses the comma-separated readings into an IvCurve and raises
 * IvCurveEvent. The single-point methods reprogram the source for a fixed level, so
 * SetupMeasurement must run again after them before PerformSweep.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using DordaLor.IV;
using DordaLor.Enumerations;

namespace DordaLor.Instruments
{
    public class Keithley24xx : GPIBInstrument, ICurveTracer
    {
        /// <summary>
        /// Working copy of the settings. Its fields keep their defaults until LoadConfiguration
        /// runs, and PerformSweep dereferences its SweepSetupParameters, so that value must be set
        /// before a sweep.
        /// </summary>
        private Keithley24xxSetupParameters ConfigurationParameters;
        /// <summary>
        /// Filled once by the constructor. Looking up an enum value that was not added there throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<CommandOptions, string> CommandList = new Dictionary<CommandOptions, string>();
        /// <summary>
        /// Stores what Initialize returned in Configure.
        /// </summary>
        private bool m_IsOnline = false;

        public event EventHandler<IvCurveEventArgs> IvCurveEvent;

        public Keithley24xx()
        {
            // Runs first because every instrument command below reads CommandList.
            CreateCommandList();
            ConfigurationParameters = new Keithley24xxSetupParameters();
        }

        /// <summary>
        /// Copies each persisted setting into ConfigurationParameters and always returns true. When
        /// no sweep settings are stored yet, defaults are written first. That path saves, then
        /// calls LoadConfiguration again, which now finds SweepSetupParameters set and copies
        /// everything. Control then returns here and the copy below runs a second time with the
        /// same values.
        /// </summary>
        public override bool LoadConfiguration()
        {
            if (Keithley24xx_configuration.Default.SweepSetupParameters == null)
                SaveDefaultConfiguration();

            ConfigurationParameters.InvertShutter = Keithley24xx_configuration.Default.InvertShutter;
            ConfigurationParameters.SweepSetupParameters = Keithley24xx_configuration.Default.SweepSetupParameters;
            ConfigurationParameters.AutoCurrentRange = Keithley24xx_configuration.Default.AutoCurrentRange;
            ConfigurationParameters.AutoVoltageRange = Keithley24xx_configuration.Default.AutoVoltageRange;
            ConfigurationParameters.FrontRearConnection = Keithley24xx_configuration.Default.FrontRearConnection;
            ConfigurationParameters.GPIBParameters = Keithley24xx_configuration.Default.GPIBParameters;
            ConfigurationParameters.IntegrationTime = Keithley24xx_configuration.Default.IntegrationTime;
            ConfigurationParameters.ManualCurrentRange = Keithley24xx_configuration.Default.ManualCurrentRange;
            ConfigurationParameters.ManualVoltageRange = Keithley24xx_configuration.Default.ManualVoltageRange;
            ConfigurationParameters.MaxCurrent = Keithley24xx_configuration.Default.MaxCurrent;
            ConfigurationParameters.MaxVoltage = Keithley24xx_configuration.Default.MaxVoltage;
            ConfigurationParameters.ProbeConnection = Keithley24xx_configuration.Default.ProbeConnection;
            ConfigurationParameters.SettlingTime = Keithley24xx_configuration.Default.SettlingTime;
            ConfigurationParameters.UseBeep = Keithley24xx_configuration.Default.UseBeep;
            ConfigurationParameters.VoltageSource = Keithley24xx_configuration.Default.VoltageSource;

            return true;
        }

        /// <summary>
        /// Stores factory settings and persists them. These are GPIB primary address 24, voltage
        /// sourcing, auto ranging, 1 A current and 3 V voltage compliance, no settling delay, and a
        /// 150-point sweep from -0.1 V to 0.7 V that uses the shutter.
        /// </summary>
        private void SaveDefaultConfiguration()
        {
            Keithley24xx_configuration.Default.InvertShutter = true;
            Keithley24xx_configuration.Default.AutoCurrentRange = true;
            Keithley24xx_configuration.Default.AutoVoltageRange = true;
            Keithley24xx_configuration.Default.IntegrationTime = IntegrationTime.IntegrationTime_166ms;
            Keithley24xx_configuration.Default.ManualCurrentRange = 0.2;
            Keithley24xx_configuration.Default.ManualVoltageRange = 10;
            Keithley24xx_configuration.Default.ProbeConnection = ConnectionType.Local;
            Keithley24xx_configuration.Default.SettlingTime = 0;
            Keithley24xx_configuration.Default.UseBeep = true;
            Keithley24xx_configuration.Default.FrontRearConnection = FrontRearConnection.Front;
            Keithley24xx_configuration.Default.MaxCurrent = 1.0;
            Keithley24xx_configuration.Default.MaxVoltage = 3.0;
            Keithley24xx_configuration.Default.VoltageSource = true;
            Keithley24xx_configuration.Default.GPIBParameters = new GPIBParameters() { Board = 0, PrimaryAddress = 24, IDN = "KEITHLEY INSTRUMENTS INC.,MODEL 24", SecondaryAddress = 0 };
            Keithley24xx_configuration.Default.SweepSetupParameters = new SweepSetupParameters() {
                Points = 150,
                StartVoltage = -0.1,
                StopVoltage = 0.7,
                UseShutter = true
            };

            Keithley24xx_configuration.Default.Save();
            LoadConfiguration();
        }

        /// <summary>
        /// Writes the working copy back to the settings store, persists it and reloads, so
        /// ConfigurationParameters then reflects exactly what was saved. Always returns true.
        /// </summary>
        public override bool SaveConfiguration()
        {
            Keithley24xx_configuration.Default.InvertShutter = ConfigurationParameters.InvertShutter;
            Keithley24xx_configuration.Default.AutoCurrentRange = ConfigurationParameters.AutoCurrentRange;
            Keithley24xx_configuration.Default.AutoVoltageRange = ConfigurationParameters.AutoVoltageRange;
            Keithley24xx_configuration.Default.IntegrationTime = ConfigurationParameters.IntegrationTime;
            Keithley24xx_configuration.Default.ManualCurrentRange = ConfigurationParameters.ManualCurrentRange;
            Keithley24xx_configuration.Default.ManualVoltageRange = ConfigurationParameters.ManualVoltageRange;
            Keithley24xx_configuration.Default.ProbeConnection = ConfigurationParameters.ProbeConnection;
            Keithley24xx_configuration.Default.SettlingTime = ConfigurationParameters.SettlingTime;
            Keithley24xx_configuration.Default.UseBeep = ConfigurationParameters.UseBeep;
            Keithley24xx_configuration.Default.FrontRearConnection = ConfigurationParameters.FrontRearConnection;
            Keithley24xx_configuration.Default.MaxCurrent = ConfigurationParameters.MaxCurrent;
            Keithley24xx_configuration.Default.MaxVoltage = ConfigurationParameters.MaxVoltage;
            Keithley24xx_configuration.Default.GPIBParameters = ConfigurationParameters.GPIBParameters;
            Keithley24xx_configuration.Default.SweepSetupParameters = ConfigurationParameters.SweepSetupParameters;
            Keithley24xx_configuration.Default.VoltageSource = ConfigurationParameters.VoltageSource;

            Keithley24xx_configuration.Default.Save();
            LoadConfiguration();

            return true;
        }

        public string Name { get { return "Keithley 24xx"; } }
        public bool isAvailable { get { return isOnline; } }

        private enum CommandOptions
        {
            GPIB_DEFAULTS,
            FN_CURRENT_COMPLIANCE,
            REMOTE_SENSE_ON,
            REMOTE_SENSE_OFF,
            OUTPUT_ON,
            OUTPUT_OFF,
            READ_VALUE
        }

        /// <summary>
        /// With the dialog, the load, connect and reset steps run only when it closes with OK. On
        /// cancel the working settings and m_IsOnline are left as they were, and the dialog is
        /// disposed either way. Without the dialog the same three steps run on the stored settings.
        /// </summary>
        public void Configure(bool ShowSetupDialog)
        {
            if (ShowSetupDialog)
            {
                Keithley24xxSetupDialog Keithley24xxSetupDialog = new Keithley24xxSetupDialog();

                if (Keithley24xxSetupDialog.ShowDialog() == DialogResult.OK)
                {
                    LoadConfiguration();
                    m_IsOnline = Initialize(ConfigurationParameters.GPIBParameters);

                    ResetKeithley();
                }
                Keithley24xxSetupDialog.Dispose();
            }
            else
            {
                LoadConfiguration();
                m_IsOnline = Initialize(ConfigurationParameters.GPIBParameters);
                ResetKeithley();
            }
        }

        /// <summary>
        /// After *RST the shutter line is driven to its closed level, which depends on
        /// InvertShutter, so the shutter starts closed.
        /// </summary>
        private void ResetKeithley()
        {
            WriteInstrument(":*RST;");
            CloseShutter();
        }

        /// <summary>
        /// Returns false without sending anything when offline, or when the user answers No to
        /// current sourcing. Otherwise it programs the sweep and returns true. The mode comes from
        /// the stored VoltageSource flag, not from the argument.
        /// </summary>
        public bool SetupMeasurement(SweepSetupParameters SweepSetupParameters)
        {
            if (!isOnline)
                return false;

            if (!ConfigurationParameters.VoltageSource)
            {
                if (MessageBox.Show("The sweep wil be current controlled, this can be dangerous since the curve can start negatively biased.", "Are you sure?", MessageBoxButtons.YesNo) == DialogResult.No)
                    return false;

                SetupCurrentSourcing(SweepSetupParameters);
                return true;
            }

            SetupVoltageSourcing(SweepSetupParameters);
            return true;
        }

        private void SetupVoltageSourcing(SweepSetupParameters SweepSetupParameters)
        {
            // Kept so PerformSweep can later read Points and UseShutter.
            ConfigurationParameters.SweepSetupParameters = SweepSetupParameters;
            SetupSweep("VOLT", "CURR", SweepSetupParameters.StartVoltage, SweepSetupParameters.StopVoltage, SweepSetupParameters.Points);
        }

        /// <summary>
        /// The current sweep runs between the currents measured at the start and stop voltages, so
        /// it covers the same part of the curve as a voltage sweep.
        /// </summary>
        private void SetupCurrentSourcing(SweepSetupParameters SweepSetupParameters)
        {
            ConfigurationParameters.SweepSetupParameters = SweepSetupParameters;
            // These spot readings must come before SetupSweep, which starts with *RST and rewrites
            // the whole source and sense setup. Each reading switches the output on and back off.
            double startCurrent = GetCurrentAtVoltage(SweepSetupParameters.StartVoltage);
            double stopCurrent = GetCurrentAtVoltage(SweepSetupParameters.StopVoltage);
            SetupSweep("CURR", "VOLT", startCurrent, stopCurrent, SweepSetupParameters.Points);
        }

        /// <summary>
        /// Programs a linear sweep of the given number of points from start to stop on the source
        /// function, measuring the sense function. It starts from a reset so nothing from earlier
        /// single-point readings carries over. Compliance and ranges are picked per mode. Sourcing
        /// voltage limits the sensed current to MaxCurrent, and sourcing current limits the sensed
        /// voltage to MaxVoltage.
        /// </summary>
        private void SetupSweep(string source, string sense, double start, double stop, int points)
        {
            bool voltageSource = source == "VOLT";
            WriteInstrument(CommandList[CommandOptions.GPIB_DEFAULTS]);
            WriteInstrument(":SYST:BEEP:STAT " + (ConfigurationParameters.UseBeep ? "ON" : "OFF"));
            WriteInstrument(ConfigurationParameters.ProbeConnection == ConnectionType.four_wire ? CommandList[CommandOptions.REMOTE_SENSE_ON] : CommandList[CommandOptions.REMOTE_SENSE_OFF]);
            if (ConfigurationParameters.FrontRearConnection == FrontRearConnection.Rear)
                WriteInstrument(":ROUT:TERM REAR;");
            else
                WriteInstrument(":ROUT:TERM FRON;");
            WriteInstrument(":SOUR:FUNC " + source + ";");
            WriteInstrument(":SOUR:" + source + ":MODE SWE");
            WriteInstrument(":SOUR:SWE:SPAC LIN");
            // Invariant culture keeps a point as decimal separator, so -0.1 is sent as "-0.1" even
            // under a culture that writes "-0,1", as SCPI numbers need.
            WriteInstrument(":SOUR:" + source + ":STAR " + start.ToString(CultureInfo.InvariantCulture));
            WriteInstrument(":SOUR:" + source + ":STOP " + stop.ToString(CultureInfo.InvariantCulture));
            WriteInstrument(":SOUR:SWE:POIN " + points);
            // Trigger count equals the point count, so one :READ? returns readings for the whole
            // sweep.
            WriteInstrument(":TRIG:COUN " + points);
            // SettlingTime becomes the source delay before each measurement, in seconds.
            WriteInstrument(":SOUR:DEL " + ConfigurationParameters.SettlingTime.ToString(CultureInfo.InvariantCulture));
            WriteInstrument(":SENS:FUNC \"" + sense + "\";");
            WriteInstrument(":SENS:" + sense + ":PROT " + (voltageSource ? ConfigurationParameters.MaxCurrent : ConfigurationParameters.MaxVoltage).ToString(CultureInfo.InvariantCulture));
            bool autoSenseRange = voltageSource ? ConfigurationParameters.AutoCurrentRange : ConfigurationParameters.AutoVoltageRange;
            double senseRange = voltageSource ? ConfigurationParameters.ManualCurrentRange : ConfigurationParameters.ManualVoltageRange;
            // Example: in voltage mode with AutoCurrentRange false and ManualCurrentRange 0.2 this
            // sends ":SENS:CURR:RANG 0.2". With AutoCurrentRange true it sends
            // ":SENS:CURR:RANG:AUTO ON".
            WriteInstrument(":SENS:" + sense + ":RANG" + (autoSenseRange ? ":AUTO ON" : " " + senseRange.ToString(CultureInfo.InvariantCulture)));
            bool autoSourceRange = voltageSource ? ConfigurationParameters.AutoVoltageRange : ConfigurationParameters.AutoCurrentRange;
            double sourceRange = voltageSource ? ConfigurationParameters.ManualVoltageRange : ConfigurationParameters.ManualCurrentRange;
            WriteInstrument(":SOUR:" + source + ":RANG" + (autoSourceRange ? ":AUTO ON" : " " + sourceRange.ToString(CultureInfo.InvariantCulture)));
            // IntegrationTime_166ms is 10 power line cycles.
            WriteInstrument(":SENS:" + sense + ":NPLC 10");
            // Each reading is returned as a voltage followed by a current, the pairing
            // KeithleyDataToCurve depends on.
            WriteInstrument(":FORM:ELEM VOLT,CURR");
        }

        /// <summary>
        /// Runs the sweep set up by SetupMeasurement and raises IvCurveEvent with the curve read.
        /// </summary>
        public void PerformSweep()
        {
            // Set by SetupMeasurement or LoadConfiguration. If neither has run, it is null and the
            // next line throws.
            SweepSetupParameters sweep = ConfigurationParameters.SweepSetupParameters;
            if (sweep.UseShutter)
                OpenShutter();
            OutputOn();
            // Service is requested as soon as the readings of the whole sweep are available.
            WriteInstrument("*SRE 16");
            WriteInstrument(CommandList[CommandOptions.READ_VALUE]);
            // Wait limit in milliseconds: 0.2 s plus the settling time per point, plus 5 s margin.
            // With the defaults, 150 × (0 + 0.2) × 1000 + 5000 = 35000.
            WaitForStatusByte((int)(sweep.Points * (ConfigurationParameters.SettlingTime + 0.2) * 1000) + 5000);
            string data = ReadInstrument();
            // Output off and shutter closed come before parsing, so a bad reply cannot leave the
            // device sourcing.
            OutputOff();
            if (sweep.UseShutter)
                CloseShutter();

            IvCurve curve = KeithleyDataToCurve(data);
            // Raised only when a handler is attached. The curve is parsed either way.
            if (IvCurveEvent != null)
                IvCurveEvent(this, new IvCurveEventArgs(curve));
        }

        /// <summary>
        /// Turns "V,I,V,I,…" into paired lists. For example "0.1,-2E-3,0.2,-1.9E-3" gives voltages
        /// 0.1 and 0.2 and currents -0.002 and -0.0019. A trailing unpaired value is dropped, an
        /// unparsable value becomes 0, and an empty reply gives an empty curve.
        /// </summary>
        static IvCurve KeithleyDataToCurve(string data)
        {
            DoubleCollection voltage = new DoubleCollection();
            DoubleCollection current = new DoubleCollection();

            string[] resultatdelar = data.Split(',');
            double measV, measI;
            IvCurve curve;
            for (int i = 0; i < resultatdelar.Length - 1; i = i + 2)
            {
                measV = 0; measI = 0;
                Double.TryParse(resultatdelar[i], NumberStyles.Float, CultureInfo.InvariantCulture, out measV);
                Double.TryParse(resultatdelar[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out measI);
                voltage.Add(measV);
                current.Add(measI);
            }

            curve = new IvCurve();
            curve.Data.Voltages = voltage;
            curve.Data.Currents = current;

            return curve;
        }

        /// <summary>
        /// Sources 0 V with MaxCurrent as compliance and auto current range, takes one reading,
        /// then switches the output off. Returns 0 when the reply does not parse.
        /// </summary>
        public double GetShortCircuitCurrent()
        {
            WriteInstrument(":SYST:RSEN OFF;");
            if (ConfigurationParameters.FrontRearConnection == FrontRearConnection.Rear)
                WriteInstrument(":ROUT:TERM REAR;");
            else
                WriteInstrument(":ROUT:TERM FRON;");
            WriteInstrument(":SOUR:FUNC VOLT;");
            WriteInstrument(":SOUR:VOLT:MODE FIXED");
            WriteInstrument(":SENS:FUNC \"CURR\";");
            WriteInstrument(":SOUR:VOLT:LEV 0");
            WriteInstrument(":SENS:CURR:PROT " + ConfigurationParameters.MaxCurrent.ToString(CultureInfo.InvariantCulture));
            WriteInstrument(":SENS:CURR:RANG:AUTO ON");
            WriteInstrument(":FORM:ELEM CURR");
            WriteInstrument(CommandList[CommandOptions.OUTPUT_ON]);
            string returnvalue = Query(CommandList[CommandOptions.READ_VALUE]);
            WriteInstrument(CommandList[CommandOptions.OUTPUT_OFF]);

            double temp;

            if (!Double.TryParse(returnvalue, NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                temp = 0;

            return temp;
        }

        /// <summary>
        /// Mirrors GetShortCircuitCurrent with the roles swapped. It sources 0 A with MaxVoltage as
        /// compliance and reads one voltage, with beeping turned off. Returns 0 on an unparsable
        /// reply.
        /// </summary>
        public double GetOpenVoltage()
        {
            WriteInstrument(":SYST:RSEN OFF;");
            WriteInstrument(":SYST:BEEP:STAT OFF");
            if (ConfigurationParameters.FrontRearConnection == FrontRearConnection.Rear)
                WriteInstrument(":ROUT:TERM REAR;");
            else
                WriteInstrument(":ROUT:TERM FRON;");
            WriteInstrument(":SOUR:FUNC CURR;");
            WriteInstrument(":SOUR:CURR:MODE FIXED");
            WriteInstrument(":SENS:FUNC \"VOLT\";");
            WriteInstrument(":SOUR:CURR:LEV 0");
            WriteInstrument(":SENS:VOLT:PROT " + ConfigurationParameters.MaxVoltage.ToString(CultureInfo.InvariantCulture));
            WriteInstrument(":SENS:VOLT:RANG:AUTO ON");
            WriteInstrument(":FORM:ELEM VOLT");
            WriteInstrument(CommandList[CommandOptions.OUTPUT_ON]);
            string returnvalue = Query(CommandList[CommandOptions.READ_VALUE]);
            WriteInstrument(CommandList[CommandOptions.OUTPUT_OFF]);

            double temp;

            if (!Double.TryParse(returnvalue, NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                temp = 0;

            return temp;
        }       

        /// <summary>
        /// Sources the given current and takes four readings while the output stays on, returning
        /// their mean. An unparsable reply adds 0 but still counts in the divisor. For example,
        /// 0.60, 0.61, a bad reply and 0.59 give 1.80 / 4 = 0.45.
        /// </summary>
        public double GetVoltageAtCurrent(double current)
        {
            double temp = 0;

            WriteInstrument(":SYST:RSEN OFF;");
            WriteInstrument(":SYST:BEEP:STAT OFF");
            if (ConfigurationParameters.FrontRearConnection == FrontRearConnection.Rear)
                WriteInstrument(":ROUT:TERM REAR;");
            else
                WriteInstrument(":ROUT:TERM FRON;");
            WriteInstrument(":SOUR:FUNC CURR;");
            WriteInstrument(":SOUR:CURR:MODE FIXED");
            WriteInstrument(":SENS:FUNC \"VOLT\";");
            WriteInstrument(":SOUR:CURR:LEV " + current.ToString(CultureInfo.InvariantCulture));
            WriteInstrument(":SENS:VOLT:PROT " + ConfigurationParameters.MaxVoltage.ToString(CultureInfo.InvariantCulture));
            WriteInstrument(":SENS:VOLT:RANG:AUTO ON");
            WriteInstrument(":FORM:ELEM VOLT");
            WriteInstrument(CommandList[CommandOptions.OUTPUT_ON]);

            double reading;
            string returnvalue = Query(CommandList[CommandOptions.READ_VALUE]);

            if (!Double.TryParse(returnvalue, NumberStyles.Float, CultureInfo.InvariantCulture, out reading))
                reading = 0;
            temp += reading;

            returnvalue = Query(CommandList[CommandOptions.READ_VALUE]);
            if (!Double.TryParse(returnvalue, NumberStyles.Float, CultureInfo.InvariantCulture, out reading))
                reading = 0;
            temp += reading;

            returnvalue = Query(CommandList[CommandOptions.READ_VALUE]);
            if (!Double.TryParse(returnvalue, NumberStyles.Float, CultureInfo.InvariantCulture, out reading))
                reading = 0;
            temp += reading;

            returnvalue = Query(CommandList[CommandOptions.READ_VALUE]);
            if (!Double.TryParse(returnvalue, NumberStyles.Float, CultureInfo.InvariantCulture, out reading))
                reading = 0;
            temp += reading;

            WriteInstrument(CommandList[CommandOptions.OUTPUT_OFF]);
            return temp / 4;
        }

        /// <summary>
        /// One current reading at a fixed voltage, with output switched off afterwards.
        /// SetupCurrentSourcing uses it to find the sweep end points. Returns 0 on an unparsable
        /// reply.
        /// </summary>
        public double GetCurrentAtVoltage(double voltage)
        {

            WriteInstrument(":SYST:RSEN OFF;");
            WriteInstrument(":SYST:BEEP:STAT OFF");
            if (ConfigurationParameters.FrontRearConnection == FrontRearConnection.Rear)
                WriteInstrument(":ROUT:TERM REAR;");
            else
                WriteInstrument(":ROUT:TERM FRON;");
            WriteInstrument(":SOUR:FUNC VOLT;");
            WriteInstrument(":SOUR:VOLT:MODE FIXED");
            WriteInstrument(":SENS:FUNC \"CURR\";");
            WriteInstrument(":SOUR:VOLT:LEV " + voltage.ToString(CultureInfo.InvariantCulture));
            WriteInstrument(":SENS:CURR:PROT " + ConfigurationParameters.MaxCurrent.ToString(CultureInfo.InvariantCulture));
            WriteInstrument(":SENS:CURR:RANG:AUTO ON");
            WriteInstrument(":FORM:ELEM CURR");
            WriteInstrument(CommandList[CommandOptions.OUTPUT_ON]);
            string returnvalue = Query(CommandList[CommandOptions.READ_VALUE]);
            WriteInstrument(CommandList[CommandOptions.OUTPUT_OFF]);

            double temp;

            if (!Double.TryParse(returnvalue, NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                temp = 0;

            return temp;
        }

        /// <summary>
        /// Blocks the calling thread 300 ms, then sets the instrument's TTL output. With
        /// InvertShutter false, open is level 1; with true, which is the stored default, open is
        /// level 0.
        /// </summary>
        public void OpenShutter()
        {
            Thread.Sleep(300);
            if (ConfigurationParameters.InvertShutter == false)
            {
                WriteInstrument(":SOUR2:TTL 1");
            }
            else
            {
                WriteInstrument(":SOUR2:TTL 0");
            }
        }

        /// <summary>
        /// Sets the level opposite to OpenShutter, with no delay.
        /// </summary>
        public void CloseShutter()
        {
            if (ConfigurationParameters.InvertShutter == false)
            {
                WriteInstrument(":SOUR2:TTL 0");
            }
            else
            {
                WriteInstrument(":SOUR2:TTL 1");
            }
        }

        private void OutputOn()
        {
            WriteInstrument(CommandList[CommandOptions.OUTPUT_ON]);
        }

        private void OutputOff()
        {
            WriteInstrument(CommandList[CommandOptions.OUTPUT_OFF]);
        }

        /// <summary>
        /// Builds the enum-to-SCPI table used by every instrument method. The compliance entry ends
        /// in a space so a value can be appended to it.
        /// </summary>
        private void CreateCommandList()
        {
            CommandList.Add(CommandOptions.GPIB_DEFAULTS, "*RST");
            CommandList.Add(CommandOptions.FN_CURRENT_COMPLIANCE, ":SENS:CURR:PROT ");
            CommandList.Add(CommandOptions.REMOTE_SENSE_ON, ":SYST:RSEN ON");
            CommandList.Add(CommandOptions.REMOTE_SENSE_OFF, ":SYST:RSEN OFF");
            CommandList.Add(CommandOptions.OUTPUT_ON, ":OUTP ON");
            CommandList.Add(CommandOptions.OUTPUT_OFF, ":OUTP OFF");
            CommandList.Add(CommandOptions.READ_VALUE, ":READ?");
        }

    }
}
