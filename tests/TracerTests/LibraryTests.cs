/*
 * Tests of the helper library: the temperature readout with no readout attached, temperature and
 * unit conversion, least squares, and two small data types.
 */
using System;
using System.Collections.Generic;
using DordaLor.Instruments;
using DordaLor.Tracer.TracerExtensions;
using TemperatureReadout;
using Xunit;

namespace TracerTests
{
    public class LibraryTests
    {
        [Fact]
        public void WithoutTheReadoutTheTemperatureIs25OnChannel1Only()
        {
            // Created by assembly-qualified name, as the example program does. Answer clicks OK on
            // the message that Configure shows.
            ITemperatureReadout readout = (ITemperatureReadout)Activator.CreateInstance(Type.GetType("TemperatureReadout.TemperatureReadoutUnit, TemperatureReadout"));
            // A serial port that opens but is no readout ends in the fallback message.
            Helpers.Answer(() => Assert.True(readout.Configure(true)), "OK");
            // Without a readout only channel 1 has a value, 25 °C. Channel 2 and ambient give
            // null, and the list holds just that one reading.
            Assert.Equal(25.0, readout.Temperature);
            readout.CustomizedSettings("channel2");
            Assert.Null(readout.Temperature);
            readout.CustomizedSettings("ambient");
            Assert.Null(readout.Temperature);
            Assert.Equal(new List<double> { 25.0 }, readout.Temperatures);
            readout.Close();
        }

        [Fact]
        public void TemperatureConverterConvertsBothWays()
        {
            // 25 °C is 77 °F, and -40 is where both scales meet.
            Assert.Equal(77.0, TemperatureConverter.CelsiusToFahrenheit(25.0), 9);
            Assert.Equal(-40.0, TemperatureConverter.FahrenheitToCelsius(-40.0), 9);
        }

        [Fact]
        public void ExtUnitsPicksOrKeepsTheMultiplier()
        {
            // The multiplier is picked so that 0.0123 A shows as 12.30 mA. The sign is kept, zero
            // gets pico, false keeps base units, and a fixed MICRO gives 12300.0 µS although that
            // exceeds 1000.
            Assert.Equal("12.30 mA", ExtUnits.ToUnitString(0.0123, ExtUnitToken.CURRENT, 2));
            Assert.Equal("-1.5 kΩ", ExtUnits.ToUnitString(-1500, ExtUnitToken.RESISTANCE, 1));
            Assert.Equal("0 pV", ExtUnits.ToUnitString(0, ExtUnitToken.VOLTAGE, 0));
            Assert.Equal("0.0123 A", ExtUnits.ToUnitString(0.0123, ExtUnitToken.CURRENT, 4, false));
            Assert.Equal("12300.0 µS", ExtUnits.ToUnitString(0.0123, ExtUnitToken.CONDUCTANCE, ExtUnitMultiplier.MICRO, 1));
        }

        [Fact]
        public void LeastSquaresFitsALineAndRejectsMismatchedLengths()
        {
            double slope, offset;
            // The points (0, 1), (1, 3) and (2, 5) lie on y = 2x + 1. Empty input gives slope 1
            // without throwing. Unequal lengths must throw exactly Exception, since Assert.Throws
            // accepts no subclass.
            ExtensionMath.LeastSquares(new[] { 0.0, 1.0, 2.0 }, new[] { 1.0, 3.0, 5.0 }, out slope, out offset);
            Assert.Equal(2.0, slope, 12);
            Assert.Equal(1.0, offset, 12);
            ExtensionMath.LeastSquares(new double[0], new double[0], out slope, out offset);
            Assert.Equal(1.0, slope);
            Assert.Throws<Exception>(() => ExtensionMath.LeastSquares(new[] { 1.0 }, new double[0], out slope, out offset));
        }

        [Fact]
        public void ListObjectItemShowsItsTextAndIvDataExtensionCopiesDeep()
        {
            object value = new object();
            ListObjectItem item = new ListObjectItem("Cell A", value);
            Assert.Equal("Cell A", item.ToString());
            Assert.Same(value, item.Value);

            IvDataExtension data = new IvDataExtension();
            data.Voltages.Add(0.1);
            data.Currents.Add(1.0);
            data.References.Add(5.0);
            IvDataExtension copy = new IvDataExtension(data);
            // Changing the copy leaves the original alone, so the copy constructor duplicates the
            // lists, References included.
            copy.Voltages[0] = 0.2;
            Assert.Equal(0.1, data.Voltages[0]);
            Assert.Equal(new List<double> { 5.0 }, copy.References);
            Assert.Equal(1, copy.Count);
        }
    }
}
