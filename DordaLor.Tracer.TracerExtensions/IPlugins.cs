using System;

namespace DordaLor.Tracer.TracerExtensions
{
    /// <summary>
    /// Base contract every add-on implements; Host is assigned so the add-on can reach the
    /// application.
    /// </summary>
    public interface IPlugin
    {
        string Name { get; set; }
        string FileName { get; }
        int Version { get; }
        IPluginHost Host { get; set; }
        string Description { get; }

        /// <summary>
        /// Lets an add-on send messages to the host without calling it directly.
        /// </summary>
        event EventHandler<MessageEventArgs> Message;
    }

    public interface IPluginHost
    {
        /// <summary>
        /// Called with an add-on so the host can take it into account.
        /// </summary>
        void Register(IPlugin ipi);
    }

    public interface ITracerExtension : IPlugin
    {
        /// <summary>
        /// the list of curves which are available in the application
        /// </summary>
        TracerIvCurveCollection TracerIvCurveCollection { get; set; }

        /// <summary>
        /// the currently selected iv-curve
        /// </summary>
        TracerIvCurve CurrentIvCurve { get; set; }

        /// <summary>
        /// show the maindialog of your plugin
        /// </summary>
        void ShowMainDialog();

        /// <summary>
        /// show the wizard page of your plugin
        /// </summary>
        void ShowWizard();
    }
}
