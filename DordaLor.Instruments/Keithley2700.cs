/*
 * Drives a switch and measurement unit over GPIB on top of GPIBInstrument. LoadConfiguration reads
 * the stored settings and writes and saves defaults the first time. Configure or Initialize then
 * opens the session through the base Initialize, which calls the override here. That override
 * reads the *OPT? reply to find which slots hold the 7700 and 7705 modules, and sets the
 * front-panel text. The 7705 methods build ROUT commands from the slot that was found. Each of
 * them except OpenAllChannels7705 returns false without sending anything while that slot is still
 * unknown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DordaLor.Enumerations;
using System.Xml.Serialization;
using log4net;
using log4net.Config;

namespace DordaLor.Instruments
{
    public class Keithley2700 : GPIBInstrument
    {
        /// <summary>
        /// Command strings specific to 2700 switch unit
        /// </summary>
        private enum CommandOptions
        {
            GPIB_DEFAULTS,
        }

        /// <summary>
        /// 1-based position of the module in the *OPT? reply, or -1 when it was not found. The
        /// channel methods refuse to act while it is negative.
        /// </summary>
        private int Module7700_slot;
        private int Module7705_slot;

        readonly Dictionary<CommandOptions, string> CommandList = new Dictionary<CommandOptions, string>();

        /// <summary>
        /// Setup parameters for this instrument
        /// </summary>
        private Keithley2700SetupParameters ConfigurationParameters;

        /// <summary>
        /// Holds the result of the last Initialize run by Configure.
        /// </summary>
        private bool m_IsOnline;


        public Keithley2700() 
        {
            Module7700_slot = -1;
            Module7705_slot = -1;
            ConfigurationParameters = new Keithley2700SetupParameters();

            CommandList.Add(CommandOptions.GPIB_DEFAULTS, "*RST");
        }

        public bool Initialize()
        {
            // Uses the GPIB parameters that LoadConfiguration last stored; if they are null, the
            // base Initialize falls back to its own defaults.
            return Initialize(ConfigurationParameters.GPIBParameters);
        }

        protected override void InstrumentSpecificInitializer()
        {
            // Each comma-separated entry of the options reply counts as one slot, numbered from 1.
            // Example: a reply of 7705,7700 sets Module7705_slot to 1 and Module7700_slot to 2.
            string optionsString = Query("*OPT?");
            string[] options = optionsString.Split(',');
            int slot = 0;
            foreach (string option in options)
            {
                if (option.Substring(0, 4) == "7700") { Module7700_slot = slot + 1; }
                if (option.Substring(0, 4) == "7705") { Module7705_slot = slot + 1; }
                slot++;
            }

            /// 
            /// now we start configuration
            /// 
            WriteInstrument("DISP:TEXT:DATA 'DORDALOR TRACER'");
            WriteInstrument("DISP:TEXT:STAT ON");
        }


        /// <summary>
        /// Opens every 7705 channel by passing an empty list to OpenChannels7705, and returns true
        /// whatever that write returns.
        /// </summary>
        public override bool Close()
        {
            /// open all channels on 7705 module (if it is installed)
            /// 
            this.OpenChannels7705(new List<int>());

            return true;
        }

        public override bool LoadConfiguration()
        {
            // On first use the stored parameters are null, so defaults are written and saved
            // first. SaveDefaultConfiguration calls back into this method, which then finds them
            // set.
            if (Keithley2700_configuration.Default.GPIBParameters == null)
            {
                this.SaveDefaultConfiguration();
            }

            ConfigurationParameters.GPIBParameters = Keithley2700_configuration.Default.GPIBParameters;
            ConfigurationParameters.ProbeConnection = Keithley2700_configuration.Default.ConnectionType;
            ConfigurationParameters.UseBeep = Keithley2700_configuration.Default.UseBeep;

            return true;
        }

        public void Configure(bool ShowSetupDialog)
        {
            if (ShowSetupDialog)
            {
                Keithley2700SetupDialog keithleyDialog = new Keithley2700SetupDialog();
                // The settings are reloaded and the session reopened only when the dialog ends
                // with OK; otherwise nothing changes.
                if (keithleyDialog.ShowDialog() == DialogResult.OK)
                {
                    LoadConfiguration();
                    this.m_IsOnline = Initialize(this.ConfigurationParameters.GPIBParameters);
                }
                keithleyDialog.Dispose();
            }
            else
            {
                LoadConfiguration();
                this.m_IsOnline = Initialize(this.ConfigurationParameters.GPIBParameters);
            }
        }

        private void SaveDefaultConfiguration()
        {
            Keithley2700_configuration.Default.ConnectionType = ConnectionType.four_wire;
            Keithley2700_configuration.Default.UseBeep = true;
            // The IDN is checked as a prefix, so any device whose *IDN? reply starts with this
            // text passes the check in the base Initialize.
            Keithley2700_configuration.Default.GPIBParameters = new GPIBParameters
                {
                    Board = 0,
                    PrimaryAddress = 20,

                    IDN = "KEITHLEY INSTRUMENTS INC.,MODEL 27",
                    SecondaryAddress = 0
                };
            
            Keithley2700_configuration.Default.Save();
            this.LoadConfiguration();
        }

        public override bool SaveConfiguration()
        {
            // Copies the in-memory parameters into the stored settings, the reverse of
            // LoadConfiguration.
            Keithley2700_configuration.Default.ConnectionType = ConfigurationParameters.ProbeConnection;
            Keithley2700_configuration.Default.UseBeep = ConfigurationParameters.UseBeep;
            Keithley2700_configuration.Default.GPIBParameters = ConfigurationParameters.GPIBParameters;

            Keithley2700_configuration.Default.Save();
            return true;
        }

        public void RestoreDefaults()
        {
            // Sends *RST through the command table.
            WriteInstrument(CommandList[CommandOptions.GPIB_DEFAULTS]);
        }

        #region 7705 control
        /// <summary>
        /// Open/close channels on 7705 module
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public bool CloseChannel7705(int channel)
        {
            if (Module7705_slot < 0)
            {
                this.WriteLine("Module 7705 not installed or initialized");
                return false;
            }
            // Example: slot 1 and channel 7 give ROUT:CLOS (@107); the channel number is padded to
            // two digits.
            return WriteInstrument("ROUT:CLOS " + string.Format("(@{0}{1:00})", Module7705_slot, channel));
        }

        public bool OpenChannel7705(int channel)
        {
            if (Module7705_slot < 0)
            {
                this.WriteLine("Module 7705 not installed or initialized");
                return false;
            }
            return WriteInstrument("ROUT:OPEN " + string.Format("(@{0}{1:00})", Module7705_slot, channel));
        }

        /// <summary>
        /// Close the specified 7705 channels, all other channels will be opened
        /// </summary>
        /// <param name="channels">List with integers defining channels to close</param>
        /// <returns></returns>
        public bool CloseChannels7705(List<int> channels)
        {
            if (Module7705_slot < 0)
            {
                this.WriteLine("Module 7705 not installed or initialized");
                return false;
            }

            // Sends a single command for the whole list. Example: slot 1, channels 3 and 12 gives
            // "ROUT:MULT:CLOS (@103,112)". An empty list has nothing to close and sends nothing.
            if (channels.Count == 0)
                return true;
            string commandstring = "ROUT:MULT:CLOS (@";
            foreach (int channel in channels)
            {
                commandstring += string.Format("{0}{1:00},", Module7705_slot, channel);
            }

            // Removes the trailing comma.
            commandstring = commandstring.Remove(commandstring.Length - 1);

            commandstring += ")";

            return WriteInstrument(commandstring);
        }

        public bool OpenChannels7705(List<int> channels)
        {
            if (Module7705_slot < 0)
            {
                this.WriteLine("Module 7705 not installed or initialized");
                return false;
            }

            // An empty list opens every channel rather than none, and Close relies on this.
            if (channels.Count == 0)
            {
                return WriteInstrument("ROUT:OPEN:ALL");
            }
            else
            {
                string commandstring = "ROUT:MULT:OPEN (@";
                foreach (int channel in channels)
                {
                    commandstring += string.Format("{0}{1:00},", Module7705_slot, channel);
                }

                // Removes the trailing comma left by the loop.
                commandstring = commandstring.Remove(commandstring.Length - 1);

                commandstring += ")";

                return WriteInstrument(commandstring);
            }
        }

        public bool OpenAllChannels7705()
        {
            // Unlike the other 7705 methods, this one sends the command without checking whether
            // the module was found.
            return WriteInstrument("ROUT:OPEN:ALL");
        }
        #endregion
    }
}
