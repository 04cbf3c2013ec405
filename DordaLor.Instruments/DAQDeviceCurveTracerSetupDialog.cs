/*
 * Shows the DAQ curve tracer's stored settings as editable rows and writes the edited values back.
 * The constructor copies each value of DAQDeviceCurveTracer_configuration.Default into a row built
 * by the base class's AddText or AddCheck, and keeps the returned control in a field.
 * SaveSettings, which the base class calls when OK is pressed, parses those controls back into the
 * same Default object and then calls Save. The values are read straight from Default, without
 * first loading them through the driver as the Keithley dialogs do.
 */
using System.Windows.Forms;
using DordaLor.IV;

namespace DordaLor.Instruments
{
    /// <summary>
    /// Edits the settings that DAQDeviceCurveTracer.LoadConfiguration reads and saves them on OK.
    /// </summary>
    public class DAQDeviceCurveTracerSetupDialog : SetupDialog
    {
        /// <summary>
        /// Each field is the control the base class returned for one row. The order of the Add
        /// calls in the constructor sets the order of the rows from top to bottom.
        /// </summary>
        private readonly TextBox txtSweepChannel, txtVoltageChannel, txtCurrentChannel, txtShutterLine, txtSampleRate,
            txtShunt, txtSweepMin, txtSweepMax, txtVoltageMin, txtVoltageMax, txtCurrentMin, txtCurrentMax,
            txtPoints, txtStartVoltage, txtStopVoltage;
        private readonly CheckBox chkInvertShutter, chkUseShutter;

        public DAQDeviceCurveTracerSetupDialog() : base("DAQ curve tracer setup")
        {
            DAQDeviceCurveTracer_configuration settings = DAQDeviceCurveTracer_configuration.Default;
            txtSweepChannel = AddText("Sweep channel", settings.SweepChannel);
            txtVoltageChannel = AddText("Voltage channel", settings.VoltageChannel);
            txtCurrentChannel = AddText("Current channel", settings.CurrentChannel);
            txtShutterLine = AddText("Shutter line", settings.ShutterLine);
            chkInvertShutter = AddCheck("Invert shutter", settings.InvertShutter);
            txtSampleRate = AddText("Sample rate (S/s)", settings.SampleRate);
            txtShunt = AddText("Shunt (ohm)", settings.Shunt);
            txtSweepMin = AddText("Sweep minimum (V)", settings.SweepMin);
            txtSweepMax = AddText("Sweep maximum (V)", settings.SweepMax);
            txtVoltageMin = AddText("Voltage minimum (V)", settings.VoltageMin);
            txtVoltageMax = AddText("Voltage maximum (V)", settings.VoltageMax);
            txtCurrentMin = AddText("Current minimum (V)", settings.CurrentMin);
            txtCurrentMax = AddText("Current maximum (V)", settings.CurrentMax);
            txtPoints = AddText("Sweep points", settings.SweepSetupParameters.Points);
            txtStartVoltage = AddText("Sweep start (V)", settings.SweepSetupParameters.StartVoltage);
            txtStopVoltage = AddText("Sweep stop (V)", settings.SweepSetupParameters.StopVoltage);
            chkUseShutter = AddCheck("Use shutter", settings.SweepSetupParameters.UseShutter);
        }

        protected override void SaveSettings()
        {
            DAQDeviceCurveTracer_configuration settings = DAQDeviceCurveTracer_configuration.Default;
            // The sweep values are written as one new SweepSetupParameters object. If any Parse in
            // this method meets text that is not a number, it throws FormatException, which the OK
            // handler reports before Save is reached. Fields assigned before that point keep their
            // new values on Default.
            settings.SweepSetupParameters = new SweepSetupParameters { Points = int.Parse(txtPoints.Text), StartVoltage = double.Parse(txtStartVoltage.Text), StopVoltage = double.Parse(txtStopVoltage.Text), UseShutter = chkUseShutter.Checked };
            settings.SweepChannel = txtSweepChannel.Text;
            settings.VoltageChannel = txtVoltageChannel.Text;
            settings.CurrentChannel = txtCurrentChannel.Text;
            settings.ShutterLine = txtShutterLine.Text;
            settings.InvertShutter = chkInvertShutter.Checked;
            // The sample rate is parsed as an integer, so text such as 1000.5 fails to parse.
            settings.SampleRate = int.Parse(txtSampleRate.Text);
            settings.Shunt = double.Parse(txtShunt.Text);
            settings.SweepMin = double.Parse(txtSweepMin.Text);
            settings.SweepMax = double.Parse(txtSweepMax.Text);
            settings.VoltageMin = double.Parse(txtVoltageMin.Text);
            settings.VoltageMax = double.Parse(txtVoltageMax.Text);
            settings.CurrentMin = double.Parse(txtCurrentMin.Text);
            settings.CurrentMax = double.Parse(txtCurrentMax.Text);
            settings.Save();
        }
    }
}
