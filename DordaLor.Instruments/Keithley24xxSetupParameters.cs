/*
 * Holds the settings for a sweep setup: sweep parameters, GPIB address, probe wiring, range
 * choices, settling and integration time, limits and source mode.
 */
using DordaLor.Enumerations;
using DordaLor.IV;

namespace DordaLor.Instruments
{
    /// <summary>
    /// None of the setters check values, so ranges, limits and settling time are kept exactly as
    /// assigned.
    /// </summary>
    public class Keithley24xxSetupParameters
    {
        public SweepSetupParameters SweepSetupParameters 
        { 
            set; 
            get; 
        }

        public GPIBParameters GPIBParameters 
        { 
            get; 
            set; 
        }

        public ConnectionType ProbeConnection 
        { 
            get; 
            set; 
        }

        public bool UseBeep 
        { 
            get; 
            set; 
        }

        public FrontRearConnection FrontRearConnection 
        { 
            get; 
            set; 
        }

        public bool AutoVoltageRange 
        { 
            get; 
            set; 
        }

        public double ManualVoltageRange { get; set; }

        public bool AutoCurrentRange { get; set; }

        public double ManualCurrentRange { get; set; }

        public double SettlingTime { get; set; }

        public IntegrationTime IntegrationTime { get; set; }

        public bool InvertShutter { get; set; }
        public double MaxCurrent { get; set; }
        public double MaxVoltage { get; set; }

        public bool VoltageSource { get; set; }     // true = voltage source, false = current source
    }
}
