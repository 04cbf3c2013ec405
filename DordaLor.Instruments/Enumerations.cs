namespace DordaLor.Enumerations
{
    /// <summary>
    /// Two-wire (local) or four-wire (remote sense) probing; the settings' defaults use the upper
    /// case names.
    /// </summary>
    public enum ConnectionType
    {
        Local,
        four_wire,
        TWOWIRE = Local,
        FOURWIRE = four_wire
    }

    public enum FrontRearConnection
    {
        Front,
        Rear,
        FRONT = Front
    }

    /// <summary>
    /// Integration time per reading; 166 ms is 10 power line cycles at 60 Hz.
    /// </summary>
    public enum IntegrationTime
    {
        IntegrationTime_166ms,
        ACCURATE = IntegrationTime_166ms
    }
}

namespace DordaLor
{
    public enum TemperatureUnit
    {
        Celsius,
        Fahrenheit
    }
}
