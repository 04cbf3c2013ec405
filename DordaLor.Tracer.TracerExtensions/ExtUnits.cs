/*
 * Formats a double as text with an SI prefix and a unit symbol, such as "2.50 mA". Each public
 * overload picks a multiplier: the caller's, one chosen from the value's magnitude, or none.
 * ProcessMultiplier then scales the value in place and returns the prefix, GetTokenString supplies
 * the symbol, and FormatValue renders the scaled value with fixed decimals, giving value, space,
 * prefix, symbol.
 */
using System;
using System.Linq;

namespace DordaLor.Tracer.TracerExtensions
{
    #region Enums
    /// <summary>
    /// ProcessMultiplier maps each member to a prefix and a scale factor; NONE leaves the value
    /// unscaled.
    /// </summary>
    public enum ExtUnitMultiplier
    { NONE, PICO, NANO, MICRO, MILLI, KILO, MEGA }

    public enum ExtUnitToken
    {
        NONE, VOLTAGE, CURRENT, RESISTANCE, PERCENTAGE, CURRENTDENSITY,
        AREA, IRRADIANCE, CONCENTRATIONFACTOR, TEMPERATURE, CONDUCTANCE
    }
    #endregion

    public static class ExtUnits
    {

        /// <summary>
        /// Uses the caller's multiplier whatever the magnitude, so 0.5 with KILO becomes 0.0005
        /// and, with two digits, prints "0.00 k" plus the symbol.
        /// </summary>
        public static string ToUnitString(double value, ExtUnitToken uToken, ExtUnitMultiplier uMultiplier, int Digits)
        {
            string strUnitToken = GetTokenString(uToken);
            // Must run before FormatValue because it rescales value through the ref parameter;
            // formatting first would print the unscaled number beside the prefix.
            string strUnitMultiplier = ProcessMultiplier(uMultiplier, ref value);
            string strValue = FormatValue(value, Digits);
            return strValue + " " + strUnitMultiplier + strUnitToken;
        }

        /// <summary>
        /// Returns the value formatted together with its unit, using a multiplier determined from the value.
        /// </summary>
        /// <param name="value">Value, will always be a double.</param>
        /// <param name="uToken">Unit token.</param>
        /// <param name="Digits">Number of digits after decimal point.</param>
        public static string ToUnitString(double value, ExtUnitToken uToken, int Digits)
        {
            // The prefix is picked from the raw value, for example 0.0025 gives MILLI, which
            // ProcessMultiplier then turns into 2.5 with prefix "m".
            ExtUnitMultiplier uMultiplier = DetermineUnitMultiplier(value);
            string strUnitToken = GetTokenString(uToken);
            string strUnitMultiplier = ProcessMultiplier(uMultiplier, ref value);
            string strValue = FormatValue(value, Digits);
            return strValue + " " + strUnitMultiplier + strUnitToken;
        }

        public static string ToUnitString(double value, ExtUnitToken uToken, int Digits, bool UseUnitPrefix)
        {
            string strValue, strUnitToken, strUnitMultiplier;
            // When false the value is printed unscaled but the separating space is still added, so
            // an empty unit symbol leaves a trailing space.
            if (UseUnitPrefix)
            {
                ExtUnitMultiplier uMultiplier = DetermineUnitMultiplier(value);
                strUnitMultiplier = ProcessMultiplier(uMultiplier, ref value);
            }
            else
            {
                strUnitMultiplier = "";
            }
            strUnitToken = GetTokenString(uToken);
            strValue = FormatValue(value, Digits);
            return strValue + " " + strUnitMultiplier + strUnitToken;
        }

        #region Helper methods

        private static string FormatValue(double value, int Digits)
        {
            // For Digits 2 this builds "{0:0.00}": one required integer digit and exactly Digits
            // rounded decimals; zero or negative Digits adds no decimal zeros. string.Format uses
            // the current culture's decimal separator.
            string format_String = "{0:0.";
            for (int I = 0; I < Digits; I++)
            {
                format_String += "0";
            }
            format_String += "}";
            return string.Format(format_String, value);
        }

        /// <summary>
        /// Determines the unit to use for a specific value.
        /// </summary>
        /// <param name="value">Value, will always be a double.</param>
        private static ExtUnitMultiplier DetermineUnitMultiplier(double value)
        {
            // Only the magnitude counts, so a negative value gets the same prefix as its absolute
            // value; thresholds are checked from largest to smallest and the first match wins.
            value = Math.Abs(value);
            if (value >= 1e6)
            {
                // There is no larger prefix, so 2.5e9 becomes 2500 with "M".
                return ExtUnitMultiplier.MEGA;
            }
            else if (value >= 1000)
            {
                return ExtUnitMultiplier.KILO;
            }
            else if (value >= 1)
            {
                return ExtUnitMultiplier.NONE;
            }
            else if (value >= 1e-3)
            {
                return ExtUnitMultiplier.MILLI;
            }
            else if (value >= 1e-6)
            {
                return ExtUnitMultiplier.MICRO;
            }
            else if (value >= 1e-9)
            {
                return ExtUnitMultiplier.NANO;
            }
            else
            {
                // Everything below 1e-9 lands here, including 0 (two digits print "0.00 p" plus
                // the symbol) and NaN, because every comparison with NaN is false.
                return ExtUnitMultiplier.PICO;
            }
        }

        /// <summary>
        /// Maps and adjusts a value to the M, k, "", m, µ, n or p modifier.
        /// </summary>
        /// <param name="uMultiplier">Unit multiplier as specified.</param>
        /// <param name="val">Value to adjust, has the unit modifier applied.</param>
        /// <returns>M, k, "", m, µ, n or p.</returns>
        private static string ProcessMultiplier(ExtUnitMultiplier uMultiplier, ref double val)
        {
            // Scales val so it reads in the chosen prefix, e.g. MICRO turns 3.2e-6 into 3.2;
            // values outside the enum reach default and leave val unchanged with no prefix.
            switch (uMultiplier)
            {
                case ExtUnitMultiplier.PICO:
                    val = val * 1E12;
                    return "p";
                case ExtUnitMultiplier.NANO:
                    val = val * 1E9;
                    return "n";
                case ExtUnitMultiplier.MICRO:
                    val = val * 1E6;
                    return "µ";
                case ExtUnitMultiplier.MILLI:
                    val = val * 1000;
                    return "m";
                case ExtUnitMultiplier.KILO:
                    val = val * 0.001;
                    return "k";
                case ExtUnitMultiplier.MEGA:
                    val = val * 0.000001;
                    return "M";
                case ExtUnitMultiplier.NONE:
                    return "";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Maps the token to readable Unit token.
        /// </summary>
        /// <param name="uToken">Token type.</param>
        /// <returns>The unit symbol.</returns>
        private static string GetTokenString(ExtUnitToken uToken)
        {
            // Values outside the enum fall to default and give an empty symbol, as NONE does.
            switch (uToken)
            {
                case ExtUnitToken.VOLTAGE:
                    return "V";
                case ExtUnitToken.CURRENT:
                    return "A";
                case ExtUnitToken.RESISTANCE:
                    return "Ω";
                case ExtUnitToken.PERCENTAGE:
                    return "%";
                case ExtUnitToken.CURRENTDENSITY:
                    return "A/cm2";
                case ExtUnitToken.AREA:
                    return "cm2";
                case ExtUnitToken.IRRADIANCE:
                    return "W/m-2";
                case ExtUnitToken.CONCENTRATIONFACTOR:
                    return "Suns";
                case ExtUnitToken.TEMPERATURE:
                    return "°C";
                case ExtUnitToken.NONE:
                    return "";
                case ExtUnitToken.CONDUCTANCE:
                    return "S";
                default:
                    return "";
            }
        }
        #endregion

    }

}
