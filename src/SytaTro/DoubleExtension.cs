/*
 * Formats doubles under en-US rules, so the decimal separator is a dot whatever the machine
 * culture.
 */
using System;
using System.Globalization;
using System.Resources;

namespace SytaTro
{
    public static class DoubleExtension
    {
        public static String ToEnString(this Double input)
        {
            return string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0.00}", input);
        }
        public static String ToDecimalPlacesString(this Double input, int decimalPlaces, bool multiply)
        {
            // Scales by 10^decimalPlaces, then rounds to a whole number. For example, 1.234 with 2
            // places and multiply gives "123"; 1234 with 2 places divided gives "12".
            var multiplyingFactor = Math.Pow(10, decimalPlaces);
            var number = multiply ? input * multiplyingFactor : input / multiplyingFactor;
            return string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0}", number);
        }
    }
}
