/*
 * Contract for an instrument that traces IV curves. Callers configure it, then set up and run a
 * sweep whose curve arrives through IvCurveEvent. It also offers single short-circuit current and
 * open voltage readings, and shutter control.
 */
using System; 
using DordaLor.IV;

namespace DordaLor.Instruments
{
    public interface ICurveTracer
    {
        event EventHandler<IvCurveEventArgs> IvCurveEvent;

        string Name { get; }

        bool isAvailable { get; }

        void Configure(bool ShowSetupDialog);

        bool SetupMeasurement(SweepSetupParameters SweepSetupParameters);

        void PerformSweep();

        double GetShortCircuitCurrent();

        double GetOpenVoltage();

        void OpenShutter();

        void CloseShutter();
    }
}
