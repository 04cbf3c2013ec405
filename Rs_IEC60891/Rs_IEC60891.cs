/*
 * Plugin that a host attaches by setting Host, which registers this instance with that host on
 * every assignment. The host fills TracerIvCurveCollection, and ShowMainDialog first asks the user
 * to confirm the two-intensity measurements exist, then hands that collection to a modal
 * MainDialog. Notify raises Message for any subscribed listeners.
 */
using System;
using DordaLor.Tracer.TracerExtensions;
using System.Windows;
namespace Rs_IEC60891
{
    public class Rs_IEC60891 : ITracerExtension, IPlugin
    {
        #region Attributes
        private const string m_Filename    = "RS_IEC60891.DLL";
        private const int    m_Version     = 2;
        private IPluginHost  m_Host;
        #endregion
        #region events
        public event EventHandler<MessageEventArgs> Message;
        #endregion
        #region Event properties
        public TracerIvCurveCollection TracerIvCurveCollection { get; set; }
        public TracerIvCurve CurrentIvCurve { get; set; }
        #endregion
        #region properties
        public int Version { get { return m_Version; } }
        public string FileName  { get { return m_Filename; } }
        public string Description { get { return "Calibration procedure for the determination of the internal series resistance(Rs) according to IEC-60891."; } }
        public string Name {get; set;}

        public IPluginHost Host
        {
            get { return m_Host; }
            set
            {
                m_Host = value;
                // Register is called on the value just stored, so assigning null throws a
                // NullReferenceException here.
                m_Host.Register(this);
            }
        }
        #endregion
        #region Constructor
        public Rs_IEC60891()
        {
            Name = "Rs determination (IEC-60891)";
        }

        #endregion
        #region public methods

        public void ShowMainDialog()
        {
            // Answering No returns before the collection check, so the user sees no further
            // message and no dialog opens.
            if(System.Windows.Forms.MessageBox.Show("In order to calculate Rs by this procedure it is necessary to measure a cell at two different light intensities. The first intensity level has to be  around 1000 Wm-2, the second level anywhere between 900-950 Wm-2. Have you already measured the cell at these intensity levels?", "Cell measurements already done?", System.Windows.Forms.MessageBoxButtons.YesNo)== System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            // The collection is only ever set from outside; if it is null, the user is told and
            // the dialog is not opened.
            if (TracerIvCurveCollection == null)
            {
                System.Windows.Forms.MessageBox.Show("There are no illuminated IV-measurements available");
                return;
            }
            MainDialog MainDlg = new MainDialog();
            MainDlg.TracerIvCurveCollection = TracerIvCurveCollection;
            // The dialog shares this collection reference, and ShowDialog blocks until the user
            // closes it.
            MainDlg.ShowDialog();
        }
        public void ShowWizard(){
        }

        #endregion

        #region private methods
        private void Notify(string msg)
        {
            // Checking for subscribers first avoids invoking a null delegate when no handler is
            // attached.
            if (Message != null)
                Message(this, new MessageEventArgs(msg));
        }
        #endregion
      
    }
}
