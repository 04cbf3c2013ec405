using System.Collections.Generic;

namespace DordaLor.Instruments
{
    /// <summary>
    /// Contract for a temperature sensor. Temperature is nullable, so a missing reading can be told
    /// apart from a real 0.
    /// </summary>
    public interface ITemperatureReadout
    {
        double? Temperature { get; }

        List<double> Temperatures { get; }

        TemperatureUnit TemperatureUnit { get;set; }

        void Close();

        /// <summary>
        /// Configures the instrument.
        /// </summary>
        /// <param name="UseAutoInstall">if set to <c>true</c> use auto install of setup parameters.</param>
        /// <returns>
        /// True if configuration was completed.
        /// </returns>
        bool Configure(bool UseAutoInstall);

        /// <summary>
        /// Takes settings as a free-form string whose format each implementation defines.
        /// </summary>
        void CustomizedSettings(string settings);
    }
}
