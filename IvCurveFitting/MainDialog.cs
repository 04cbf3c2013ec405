/*
 * Fits both diode models to the curve in CurrentIvCurve when the form loads and shows the results
 * side by side. Each DiodeFit runs its whole fit in its constructor, so the Load handler blocks
 * until both fits are done. Their Parameters are written into the text box with unit formatting.
 * The graph shows the measured points together with each model's current, evaluated at the same
 * voltages through DiodeFit.Current.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZedGraph;
using DordaLor.Tracer.TracerExtensions;

namespace IvCurveFitting
{
    /// <summary>
    /// Fits the one- and two-diode models to the current curve and shows their parameters and a
    /// graph of the measured points with both fits.
    /// </summary>
    public class MainDialog : Form
    {
        private ZedGraphControl zedGraph;
        private TextBox txtParameters;

        /// <summary>
        /// Must be set before the form is shown, because the Load handler reads it.
        /// </summary>
        public TracerIvCurve CurrentIvCurve { get; set; }

        public MainDialog()
        {
            InitializeComponent();
        }

        private void MainDialog_Load(object sender, EventArgs e)
        {
            DiodeFit oneDiode = new DiodeFit(CurrentIvCurve.IvData, CurrentIvCurve.CurveData.Temperature, false);
            DiodeFit twoDiodes = new DiodeFit(CurrentIvCurve.IvData, CurrentIvCurve.CurveData.Temperature, true);
            double[] p1 = oneDiode.Parameters, p2 = twoDiodes.Parameters;
            txtParameters.Text = "One diode\r\n"
                + "Iph = " + ExtUnits.ToUnitString(p1[DiodeFit.Iph], ExtUnitToken.CURRENT, 3) + "\r\n"
                + "I0 = " + ExtUnits.ToUnitString(p1[DiodeFit.I0], ExtUnitToken.CURRENT, 3) + "\r\n"
                + "n = " + ExtUnits.ToUnitString(p1[DiodeFit.N], ExtUnitToken.NONE, 3, false) + "\r\n"
                + "Rs = " + ExtUnits.ToUnitString(p1[DiodeFit.Rs], ExtUnitToken.RESISTANCE, 3) + "\r\n"
                + "Rsh = " + ExtUnits.ToUnitString(p1[DiodeFit.Rsh], ExtUnitToken.RESISTANCE, 3) + "\r\n\r\n"
                + "Two diodes\r\n"
                + "Iph = " + ExtUnits.ToUnitString(p2[DiodeFit.Iph], ExtUnitToken.CURRENT, 3) + "\r\n"
                + "I01 = " + ExtUnits.ToUnitString(p2[DiodeFit.I0], ExtUnitToken.CURRENT, 3) + "\r\n"
                + "I02 = " + ExtUnits.ToUnitString(p2[DiodeFit.I02], ExtUnitToken.CURRENT, 3) + "\r\n"
                + "Rs = " + ExtUnits.ToUnitString(p2[DiodeFit.Rs], ExtUnitToken.RESISTANCE, 3) + "\r\n"
                + "Rsh = " + ExtUnits.ToUnitString(p2[DiodeFit.Rsh], ExtUnitToken.RESISTANCE, 3);

            GraphPane pane = zedGraph.GraphPane;
            pane.Title.Text = CurrentIvCurve.CurveData.Name;
            pane.XAxis.Title.Text = "Voltage (V)";
            pane.YAxis.Title.Text = "Current (A)";
            double[] voltages = CurrentIvCurve.IvData.Voltages.ToArray();
            // The measured series is drawn as circles only, with its connecting line hidden.
            LineItem measured = pane.AddCurve("Measured", voltages, CurrentIvCurve.IvData.Currents.ToArray(), Color.Black, SymbolType.Circle);
            measured.Line.IsVisible = false;
            pane.AddCurve("One diode", voltages, voltages.Select(v => oneDiode.Current(p1, v)).ToArray(), Color.Blue, SymbolType.None);
            pane.AddCurve("Two diodes", voltages, voltages.Select(v => twoDiodes.Current(p2, v)).ToArray(), Color.Red, SymbolType.None);
            // AxisChange rescales the axes to the new curves, and Invalidate repaints the control.
            zedGraph.AxisChange();
            zedGraph.Invalidate();
        }

        /// <summary>
        /// zedGraph is added before txtParameters. Windows Forms docks controls from the end of the
        /// collection, so the text box takes its 200-pixel strip on the right first and the graph
        /// fills the rest.
        /// </summary>
        void InitializeComponent()
        {
            this.zedGraph = new ZedGraph.ZedGraphControl();
            this.txtParameters = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // zedGraph
            // 
            this.zedGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraph.Name = "zedGraph";
            // 
            // txtParameters
            // 
            this.txtParameters.Dock = System.Windows.Forms.DockStyle.Right;
            this.txtParameters.Multiline = true;
            this.txtParameters.Name = "txtParameters";
            this.txtParameters.ReadOnly = true;
            this.txtParameters.Size = new System.Drawing.Size(200, 480);
            // 
            // MainDialog
            // 
            this.ClientSize = new System.Drawing.Size(840, 480);
            this.Controls.Add(this.zedGraph);
            this.Controls.Add(this.txtParameters);
            this.Name = "MainDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "IV Curve fitting";
            this.Load += new System.EventHandler(this.MainDialog_Load);
            this.ResumeLayout(false);
        }
    }
}
