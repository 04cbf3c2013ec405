/*
 * Shows the stored Keithley 24xx settings as editable rows and writes the edited values back. The
 * constructor first has the driver load its configuration, then copies each value of
 * Keithley24xx_configuration.Default into a text, check or drop-down row and keeps the control in
 * a field; enum settings become drop-downs listing every value of their type. SaveSettings, called
 * by the base class on OK, parses the controls back into the same Default object, replacing the
 * GPIB and sweep parameters with new objects, and then calls Save.
 */
using System.Windows.Forms;
using DordaLor.Enumerations;
using DordaLor.IV;

namespace DordaLor.Instruments
{
    /// <summary>
    /// Edits the settings that Keithley24xx.LoadConfiguration reads and saves them on OK.
    /// </summary>
    public class Keithley24xxSetupDialog : SetupDialog
    {
        private readonly TextBox txtBoard, txtAddress, txtIdn, txtManualVoltageRange, txtManualCurrentRange,
            txtSettlingTime, txtMaxCurrent, txtMaxVoltage, txtPoints, txtStartVoltage, txtStopVoltage;
        private readonly CheckBox chkUseBeep, chkAutoVoltageRange, chkAutoCurrentRange, chkInvertShutter,
            chkVoltageSource, chkUseShutter;
        /// <summary>
        /// The items of these drop-downs are the boxed enum values themselves, so SaveSettings can
        /// cast SelectedItem straight back to the enum type.
        /// </summary>
        private readonly ComboBox cmbProbeConnection, cmbFrontRear, cmbIntegrationTime;

        public Keithley24xxSetupDialog() : base("Keithley 24xx setup")
        {
            // Reading the settings through the driver writes the defaults on first use.
            new Keithley24xx().LoadConfiguration();
            // Default is read only after LoadConfiguration has run, so the rows show what the
            // driver has stored.
            Keithley24xx_configuration settings = Keithley24xx_configuration.Default;
            txtBoard = AddText("GPIB board", settings.GPIBParameters.Board);
            txtAddress = AddText("GPIB primary address", settings.GPIBParameters.PrimaryAddress);
            txtIdn = AddText("Expected IDN", settings.GPIBParameters.IDN);
            chkVoltageSource = AddCheck("Voltage source", settings.VoltageSource);
            cmbProbeConnection = AddChoice("Probe connection", settings.ProbeConnection);
            cmbFrontRear = AddChoice("Terminals", settings.FrontRearConnection);
            chkAutoVoltageRange = AddCheck("Auto voltage range", settings.AutoVoltageRange);
            // The manual range rows are always shown and saved, whatever the auto-range boxes say,
            // so both values are kept side by side.
            txtManualVoltageRange = AddText("Voltage range (V)", settings.ManualVoltageRange);
            chkAutoCurrentRange = AddCheck("Auto current range", settings.AutoCurrentRange);
            txtManualCurrentRange = AddText("Current range (A)", settings.ManualCurrentRange);
            txtMaxVoltage = AddText("Voltage compliance (V)", settings.MaxVoltage);
            txtMaxCurrent = AddText("Current compliance (A)", settings.MaxCurrent);
            txtSettlingTime = AddText("Settling time (s)", settings.SettlingTime);
            cmbIntegrationTime = AddChoice("Integration time", settings.IntegrationTime);
            chkUseBeep = AddCheck("Beep", settings.UseBeep);
            chkInvertShutter = AddCheck("Invert shutter", settings.InvertShutter);
            txtPoints = AddText("Sweep points", settings.SweepSetupParameters.Points);
            txtStartVoltage = AddText("Sweep start (V)", settings.SweepSetupParameters.StartVoltage);
            txtStopVoltage = AddText("Sweep stop (V)", settings.SweepSetupParameters.StopVoltage);
            chkUseShutter = AddCheck("Use shutter", settings.SweepSetupParameters.UseShutter);
        }

        protected override void SaveSettings()
        {
            Keithley24xx_configuration settings = Keithley24xx_configuration.Default;
            // The primary address is parsed as a byte and the board as an int. Text that is not a
            // number throws FormatException, which keeps the dialog open without saving.
            settings.GPIBParameters = new GPIBParameters { Board = int.Parse(txtBoard.Text), PrimaryAddress = byte.Parse(txtAddress.Text), IDN = txtIdn.Text };
            settings.SweepSetupParameters = new SweepSetupParameters { Points = int.Parse(txtPoints.Text), StartVoltage = double.Parse(txtStartVoltage.Text), StopVoltage = double.Parse(txtStopVoltage.Text), UseShutter = chkUseShutter.Checked };
            settings.VoltageSource = chkVoltageSource.Checked;
            // These casts rely on the drop-down holding values of the matching enum type, which
            // AddChoice ensures by filling it from that type.
            settings.ProbeConnection = (ConnectionType)cmbProbeConnection.SelectedItem;
            settings.FrontRearConnection = (FrontRearConnection)cmbFrontRear.SelectedItem;
            settings.AutoVoltageRange = chkAutoVoltageRange.Checked;
            settings.ManualVoltageRange = double.Parse(txtManualVoltageRange.Text);
            settings.AutoCurrentRange = chkAutoCurrentRange.Checked;
            settings.ManualCurrentRange = double.Parse(txtManualCurrentRange.Text);
            settings.MaxVoltage = double.Parse(txtMaxVoltage.Text);
            settings.MaxCurrent = double.Parse(txtMaxCurrent.Text);
            settings.SettlingTime = double.Parse(txtSettlingTime.Text);
            settings.IntegrationTime = (IntegrationTime)cmbIntegrationTime.SelectedItem;
            settings.UseBeep = chkUseBeep.Checked;
            settings.InvertShutter = chkInvertShutter.Checked;
            // Save runs only after every field above has parsed, so storage never receives a
            // partly parsed set.
            settings.Save();
        }
    }
}
