/*
 * Lists the collection's curves in two drop-downs. When the button is pressed, it passes the
 * curves chosen as the ~1000 W/m² and 900–950 W/m² measurements, in that order, to
 * RsCalculation.SeriesResistance and shows the result.
 */
using System;
using System.Windows.Forms;
using DordaLor.Tracer.TracerExtensions;

namespace Rs_IEC60891
{
    /// <summary>
    /// Lets the user pick the curves measured at the two irradiances and shows the series
    /// resistance found from them.
    /// </summary>
    public class MainDialog : Form
    {
        private System.Windows.Forms.Label lblFirst;
        private System.Windows.Forms.Label lblSecond;
        private System.Windows.Forms.ComboBox cmbFirst;
        private System.Windows.Forms.ComboBox cmbSecond;
        private System.Windows.Forms.Button btnCalculate;
        private System.Windows.Forms.Label lblResult;

        /// <summary>
        /// Must be set before the form is shown, because the Load handler fills both lists from it.
        /// </summary>
        public TracerIvCurveCollection TracerIvCurveCollection { get; set; }

        public MainDialog()
        {
            InitializeComponent();
        }

        private void MainDialog_Load(object sender, EventArgs e)
        {
            foreach (TracerIvCurve curve in TracerIvCurveCollection)
            {
                // Both lists hold the same curve objects, each paired with its name.
                cmbFirst.Items.Add(new ListObjectItem(curve.CurveData.Name, curve));
                cmbSecond.Items.Add(new ListObjectItem(curve.CurveData.Name, curve));
            }
            if (cmbFirst.Items.Count > 0)
                cmbFirst.SelectedIndex = 0;
            // By default the first two curves are proposed. With a single curve the second box
            // stays empty, which the Calculate handler rejects.
            if (cmbSecond.Items.Count > 1)
                cmbSecond.SelectedIndex = 1;
        }

        private void btnCalculate_Click(object sender, EventArgs e)
        {
            // Rejects a missing selection or the same curve chosen in both boxes.
            if (cmbFirst.SelectedItem == null || cmbSecond.SelectedItem == null || ((ListObjectItem)cmbFirst.SelectedItem).Value == ((ListObjectItem)cmbSecond.SelectedItem).Value)
            {
                MessageBox.Show("Please select two different curves");
                return;
            }
            TracerIvCurve first = (TracerIvCurve)((ListObjectItem)cmbFirst.SelectedItem).Value;
            TracerIvCurve second = (TracerIvCurve)((ListObjectItem)cmbSecond.SelectedItem).Value;
            double rs = RsCalculation.SeriesResistance(first.IvData, second.IvData);
            lblResult.Text = "Rs = " + ExtUnits.ToUnitString(rs, ExtUnitToken.RESISTANCE, ExtUnitMultiplier.NONE, 4);
        }

        void InitializeComponent()
        {
            this.lblFirst = new System.Windows.Forms.Label();
            this.lblSecond = new System.Windows.Forms.Label();
            this.cmbFirst = new System.Windows.Forms.ComboBox();
            this.cmbSecond = new System.Windows.Forms.ComboBox();
            this.btnCalculate = new System.Windows.Forms.Button();
            this.lblResult = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblFirst
            // 
            this.lblFirst.Location = new System.Drawing.Point(12, 15);
            this.lblFirst.Size = new System.Drawing.Size(140, 20);
            this.lblFirst.Text = "Curve at ~1000 W/m²";
            // 
            // lblSecond
            // 
            this.lblSecond.Location = new System.Drawing.Point(12, 45);
            this.lblSecond.Size = new System.Drawing.Size(140, 20);
            this.lblSecond.Text = "Curve at 900-950 W/m²";
            // 
            // cmbFirst
            // 
            this.cmbFirst.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFirst.Location = new System.Drawing.Point(160, 12);
            this.cmbFirst.Size = new System.Drawing.Size(240, 21);
            // 
            // cmbSecond
            // 
            this.cmbSecond.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSecond.Location = new System.Drawing.Point(160, 42);
            this.cmbSecond.Size = new System.Drawing.Size(240, 21);
            // 
            // btnCalculate
            // 
            this.btnCalculate.Location = new System.Drawing.Point(12, 75);
            this.btnCalculate.Size = new System.Drawing.Size(100, 23);
            this.btnCalculate.Text = "Calculate Rs";
            this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
            // 
            // lblResult
            // 
            this.lblResult.Location = new System.Drawing.Point(160, 80);
            this.lblResult.Size = new System.Drawing.Size(240, 20);
            // 
            // MainDialog
            // 
            this.ClientSize = new System.Drawing.Size(412, 112);
            this.Controls.Add(this.lblFirst);
            this.Controls.Add(this.lblSecond);
            this.Controls.Add(this.cmbFirst);
            this.Controls.Add(this.cmbSecond);
            this.Controls.Add(this.btnCalculate);
            this.Controls.Add(this.lblResult);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "MainDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Rs determination (IEC-60891)";
            this.Load += new System.EventHandler(this.MainDialog_Load);
            this.ResumeLayout(false);
        }
    }
}
