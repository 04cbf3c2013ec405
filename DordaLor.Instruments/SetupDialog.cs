/*
 * Base form for the instrument setup dialogs. Subclasses call AddText, AddCheck and AddChoice from
 * their constructors; each call puts a label and a control on the next row and returns the
 * control. OnLoad then places OK and Cancel below the last row and sizes the form to fit. OK calls
 * the subclass's SaveSettings and closes only if no FormatException was thrown.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace DordaLor.Instruments
{
    /// <summary>
    /// Plain settings dialog: one labelled row per setting, OK saves them through SaveSettings and
    /// Cancel leaves them as they were.
    /// </summary>
    public abstract class SetupDialog : Form
    {
        /// <summary>
        /// Top of the next row in pixels; each added row moves it down by 26.
        /// </summary>
        private int rowTop = 12;
        private readonly Button btnOk = new Button();
        private readonly Button btnCancel = new Button();

        protected SetupDialog(string title)
        {
            this.Text = title;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.Text = "Cancel";
            // Cancel closes through its DialogResult alone, while OK goes through btnOk_Click so
            // that saving can fail first.
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }

        protected abstract void SaveSettings();

        protected TextBox AddText(string label, object value)
        {
            return AddRow(label, new TextBox { Text = Convert.ToString(value) });
        }

        protected CheckBox AddCheck(string label, bool value)
        {
            return AddRow(label, new CheckBox { Checked = value });
        }

        protected ComboBox AddChoice(string label, Enum value)
        {
            ComboBox box = AddRow(label, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            // Distinct leaves one item per numeric value, so enum names that share a value appear
            // only once.
            box.Items.AddRange(Enum.GetValues(value.GetType()).Cast<object>().Distinct().ToArray());
            box.SelectedItem = value;
            return box;
        }

        private T AddRow<T>(string label, T control) where T : Control
        {
            this.Controls.Add(new Label { Text = label, Location = new System.Drawing.Point(12, rowTop + 3), Size = new System.Drawing.Size(180, 20) });
            control.Location = new System.Drawing.Point(200, rowTop);
            control.Size = new System.Drawing.Size(220, 20);
            this.Controls.Add(control);
            rowTop += 26;
            return control;
        }

        protected override void OnLoad(EventArgs e)
        {
            // The buttons are placed here rather than in the constructor because rowTop is final
            // only after the subclass constructor has added all its rows. With three rows, rowTop
            // is 12 + 3 × 26 = 90, so the buttons sit at y 98 and the client height is 133.
            this.btnOk.Location = new System.Drawing.Point(264, rowTop + 8);
            this.btnCancel.Location = new System.Drawing.Point(345, rowTop + 8);
            this.btnOk.Size = this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.ClientSize = new System.Drawing.Size(432, rowTop + 43);
            base.OnLoad(e);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                SaveSettings();
            }
            catch (FormatException)
            {
                // Any FormatException from SaveSettings lands here, and the dialog stays open with
                // its entries so they can be corrected.
                MessageBox.Show("Please enter valid numbers.");
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
