/*
 * Draws every curve of TracerIvCurveCollection as a line in one ZedGraph pane when the form loads,
 * colouring the curves in turn from a fixed palette.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;
using DordaLor.Tracer.TracerExtensions;

namespace MultiCurve
{
    /// <summary>
    /// Draws every curve of the collection in one graph, each named by its CurveData.Name.
    /// </summary>
    public class MainDialog : Form
    {
        /// <summary>
        /// The seven colours are reused in turn, so the eighth curve (index 7) is blue again.
        /// </summary>
        private static readonly Color[] Colors = { Color.Blue, Color.Red, Color.Green, Color.Orange, Color.Purple, Color.Brown, Color.Black };
        private ZedGraphControl zedGraph;

        /// <summary>
        /// Must be set before the form is shown, because the Load handler reads it.
        /// </summary>
        public TracerIvCurveCollection TracerIvCurveCollection { get; set; }

        public MainDialog()
        {
            InitializeComponent();
        }

        private void MainDialog_Load(object sender, EventArgs e)
        {
            GraphPane pane = zedGraph.GraphPane;
            pane.Title.Text = "IV curves";
            pane.XAxis.Title.Text = "Voltage (V)";
            pane.YAxis.Title.Text = "Current (A)";
            // Clearing first leaves only the collection's curves in the pane.
            pane.CurveList.Clear();
            for (int i = 0; i < TracerIvCurveCollection.Count; i++)
            {
                TracerIvCurve curve = TracerIvCurveCollection[i];
                PointPairList points = new PointPairList(curve.IvData.Voltages.ToArray(), curve.IvData.Currents.ToArray());
                pane.AddCurve(curve.CurveData.Name, points, Colors[i % Colors.Length], SymbolType.None);
            }
            zedGraph.AxisChange();
            zedGraph.Invalidate();
        }

        void InitializeComponent()
        {
            this.zedGraph = new ZedGraph.ZedGraphControl();
            this.SuspendLayout();
            // 
            // zedGraph
            // 
            this.zedGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraph.Name = "zedGraph";
            // 
            // MainDialog
            // 
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.zedGraph);
            this.Name = "MainDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Compare multiple curves";
            this.Load += new System.EventHandler(this.MainDialog_Load);
            this.ResumeLayout(false);
        }
    }
}
