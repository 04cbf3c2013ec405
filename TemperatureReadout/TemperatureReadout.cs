using System;
using System.Collections.Generic;
using TemperatureReadout;

namespace TemperatureReadout
{
    /// <summary>
    /// Adapter class to convert standard functions to Lab Composer instrument functions.
    /// </summary>
    // We need to name this class as ITemperatureReadout+"Unit" and variable "instrumenttype", so that it will link with the controlling program
    public class TemperatureReadoutUnit : DordaLor.Instruments.ITemperatureReadout
    {
        /// <summary>
        /// Each adapter owns its own obroLix instance, including the instance's serial port.
        /// </summary>
        obroLix instrument;
        
        public TemperatureReadoutUnit()            
        {
            instrument = new obroLix();
        }

        #region ITemperatureReadout Members
        /// <summary>
        /// Get current temperature. Always in Celsius.
        /// </summary>
        public double? Temperature
        {
            // Passes through null when no reading exists for the selected channel.
            get { return instrument.Temperature; }
        }

        /// <summary>
        /// Get current temperatures of both channels and ambient. Always in Celsius.
        /// </summary>
        public System.Collections.Generic.List<double> Temperatures
        {
            // The list is not fixed at three entries and may be shorter.
            get { return instrument.Temperatures; }
        }

        /// <summary>
        /// Get temperature unit.
        /// </summary>
        public DordaLor.TemperatureUnit TemperatureUnit
        {
            // The unit is only stored. Readings stay in Celsius regardless of this value.
            get { return instrument.TemperatureUnit; }
            set { instrument.TemperatureUnit = value; }
        }

        /// <summary>
        /// Close ComPort if it is open.
        /// </summary>
        public void Close()
        {
            instrument.Close();
        }

        /// <summary>
        /// Can be used to change something. Currently channel selection.
        /// </summary>
        public void CustomizedSettings(string settings)
        {
            instrument.CustomizedSettings(settings);
        }

        #endregion
        #region ITemperatureReadout Members

        public bool Configure(bool UseAutoInstall)
        {
            // The flag is passed through unchanged, and the result is always true.
            return instrument.Configure(UseAutoInstall);
        }

        #endregion
    }


    /// <summary>
    /// Convert between units.
    /// </summary>
    public static class TemperatureConverter
    {
        /// <summary>
        /// Convert celsius to fahrenheit.
        /// </summary>
        public static double CelsiusToFahrenheit(double celsius)
        {
            // Example: 25 °C gives 25 × 9 / 5 + 32 = 77 °F, and -40 °C gives -40 °F.
            double fahrenheit = (celsius * 9.0 / 5.0) + 32.0;
            return fahrenheit;
        }

        /// <summary>
        /// Convert fahrenheit to celsius.
        /// </summary>
        public static double FahrenheitToCelsius(double fahrenheit)
        {
            // Inverse of CelsiusToFahrenheit. Example: 77 °F gives (77 − 32) × 5 / 9 = 25 °C.
            double celsius = (fahrenheit - 32.0) * 5.0 / 9.0;
            return celsius;
        }
    }
}
