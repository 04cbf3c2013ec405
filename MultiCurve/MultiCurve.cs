/*
 * Adapts a dialog that compares several curves to the tracer host's extension contract. Setting
 * Host stores the host and registers this instance with it. The host supplies a curve collection,
 * then calls ShowMainDialog, which passes that collection to a modal MainDialog. Text messages
 * reach subscribers through the Message event, which Notify raises.
 */
using System;
using System.Windows.Forms;
using DordaLor.Tracer.TracerExtensions;

namespace MultiCurve
{
    public class MultiCurve : ITracerExtension
    {
        private const String m_Filename = "MULTICURVE.DLL"; // name of compiled DLL
        private const Int32 m_Version = 2;

        private IPluginHost m_Host;
        
        public MultiCurve()
        {
            Name = "Compare multiple curves";
        }

        public event EventHandler<MessageEventArgs> Message;

        public Int32 Version {
            get { return m_Version; }
        }

        public String FileName {
            get { return m_Filename; }
        }

        public String Description {
            get { return "Extension to show multiple curves in one graph."; }
        }

        public String Name { get; set; }

        public IPluginHost Host {
            get { return m_Host; }
            set
            {
                // The field is set before Register is called, so Host already returns the new host
                // while registration runs; assigning null throws at the Register call.
                m_Host = value;
                // register this as a plugin
                m_Host.Register(this);
            }
        }

        public TracerIvCurveCollection TracerIvCurveCollection {get;set;}
        public TracerIvCurve CurrentIvCurve { get; set; }

        public void ShowMainDialog()
        {
            //this is the main dialog where the form should be launched.
            if (TracerIvCurveCollection == null)
            {
                MessageBox.Show("There are no illuminated IV-measurements available");
                return;
            }
            MainDialog mainDialog = new MainDialog();
            mainDialog.TracerIvCurveCollection = TracerIvCurveCollection;
            // ShowDialog blocks until the user closes the form.
            mainDialog.ShowDialog();
        }

        public void ShowWizard()
        {
        }

        private void Notify(String msg)
        {
            // With no subscriber the event is null, so the message is dropped instead of throwing.
            if (Message != null)
                Message(this, new MessageEventArgs(msg));
        }
    }
}
