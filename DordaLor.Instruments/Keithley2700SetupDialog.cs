/*
 * Shows the Keithley 2700's stored GPIB settings, probe connection type and beep option as
 * editable rows after having the driver load its configuration. On OK it parses them back into
 * Keithley2700_configuration.Default and saves it.
 */
using System.Windows.Forms;
using DordaLor.Enumerations;

namespace DordaLor.Instruments
{
    /// <summary>
    /// Edits the settings that Keithley2700.LoadConfiguration reads and saves them on OK.
    /// </summary>
    public class Keithley2700SetupDialog : SetupDialog
    {
        private readonly TextBox txtBoard, txtAddress, txtIdn;
        private readonly ComboBox cmbConnectionType;
        private readonly CheckBox chkUseBeep;

        public Keithley2700SetupDialog() : base("Keithley 2700 setup")
        {
            // Reading the settings through the driver writes the defaults on first use.
            new Keithley2700().LoadConfiguration();
            Keithley2700_configuration settings = Keithley2700_configuration.Default;
            txtBoard = AddText("GPIB board", settings.GPIBParameters.Board);
            txtAddress = AddText("GPIB primary address", settings.GPIBParameters.PrimaryAddress);
            txtIdn = AddText("Expected IDN", settings.GPIBParameters.IDN);
            // Lists every ConnectionType value and preselects the stored one.
            cmbConnectionType = AddChoice("Probe connection", settings.ConnectionType);
            chkUseBeep = AddCheck("Beep", settings.UseBeep);
        }

        protected override void SaveSettings()
        {
            Keithley2700_configuration settings = Keithley2700_configuration.Default;
            // A new GPIBParameters object replaces the stored one; the address must parse as a
            // byte and the board as an int.
            settings.GPIBParameters = new GPIBParameters { Board = int.Parse(txtBoard.Text), PrimaryAddress = byte.Parse(txtAddress.Text), IDN = txtIdn.Text };
            settings.ConnectionType = (ConnectionType)cmbConnectionType.SelectedItem;
            settings.UseBeep = chkUseBeep.Checked;
            // Reached only when both numbers have parsed.
            settings.Save();
        }
    }
}
