/*
 * Acts as a host-registered plugin that reports a fixed version, file name and description, and
 * keeps the IV curve collection and the currently selected curve it is given. Assigning Host
 * registers the plugin with that host. ShowMainDialog hands the selected curve to a modal dialog,
 * or shows a message box and returns when no curve is selected. Notify raises the Message event
 * only when a handler is attached.
 */
using System.Windows.Forms;
using ZedGraph;
using System;
using DordaLor.Tracer.TracerExtensions;

namespace IvCurveFitting
{
    public class IvCurveFitting : ITracerExtension, IPlugin
    {
        private const int m_Version = 1; //This is the version of the file not the version of the creator
        private const string m_Filename = "IVCURVEFITTING.DLL";
        private IPluginHost m_Host;

        // Properties
        public int Version
        {
            get { return m_Version; }
        }
        public string FileName
        {
            get { return m_Filename; }
        }
        public string Description
        {
            get
            {
                return "General fitting procedures for one and two diode models.";
            }
        }
        public string Name { get; set; }
        public IPluginHost Host
        {
            get
            {
                return m_Host;
            }
            set
            {
                m_Host = value;
                // Each assignment, including a repeat of the same host, calls Register on the
                // assigned host.
                m_Host.Register(this); // this must always be inlcuded
            }
        }
        public event EventHandler<MessageEventArgs> Message;
        public TracerIvCurveCollection TracerIvCurveCollection { get; set; }
        public TracerIvCurve CurrentIvCurve { get; set; }

        // Constructor
        public IvCurveFitting()
        {
            Name = "IV Curve fitting";
        }

        //public
        public void ShowMainDialog()
        {
            if (CurrentIvCurve == null)
            {
                MessageBox.Show("There is no IV-measurement selected");
                return;
            }
            MainDialog d = new MainDialog();
            d.CurrentIvCurve = CurrentIvCurve;
            // ShowDialog is modal, so this call returns only after the user closes the dialog.
            d.ShowDialog();
        }
        public void ShowWizard()
        {

        }

        //Private procedures
        private void Notify(string msg)
        {
            // The null check matters because invoking an event with no subscribers would throw on
            // the null delegate.
            if (Message != null)
            {
                this.Message(this, new MessageEventArgs(msg));
            }
        }
    }
}
