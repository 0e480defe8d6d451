/*
 * Parses strings into int, DateTime and double, returning a default supplied by the caller instead
 * of throwing when parsing fails. The DateTime overload without a format tries a full date-time
 * layout, then a date-only one, through AssignIfMatch, passing the default along in a small
 * struct. The double parsers read commas as decimal points under en-US rules; one of them can also
 * scale or round the result.
 */
using System;
using System.Globalization;

namespace SytaTro
{
    public static class StringExtension
    {
        public static int StrToIntDef(this string value, int defaultValue)
        {
            int result;
            // Null or non-integer text returns defaultValue; parsing follows the current culture.
            if (!int.TryParse(value, out result))
            {
                result = defaultValue;
            }
            return result;
        }

        public static DateTime StrToDateTimeDef(this string value, string format, DateTime defaultValue)
        {
            DateTime dateTime;
            bool success = DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);
            if (!success)
            {
                dateTime = defaultValue;
            }
            return dateTime;
        }

        struct StrToDateTimeDefExtInfo
        {
            public DateTime defaultValue;
        };

        /// <summary>
        /// Tries the longer layout first, with a literal T between date and time. Text with a time
        /// part in any other layout, such as fractional seconds, matches neither layout and returns
        /// the default.
        /// </summary>
        public static DateTime StrToDateTimeDef(this string value, DateTime defaultValue)
        {
            StrToDateTimeDefExtInfo info;

            info.defaultValue = defaultValue;

            DateTime dateTime;
            if (AssignIfMatch(value, "yyyy-MM-ddTHH:mm:ss", out dateTime, info))
            {
                return dateTime;
            }
            else if (AssignIfMatch(value, "yyyy-MM-dd", out dateTime, info))
            {
                return dateTime;
            }
            else
            {
                return info.defaultValue;
            }
        }

        public static double StrToDoubleDef(this string value, double defaultValue)
        {
            if (value != null)
            {
                CultureInfo provider = CultureInfo.CreateSpecificCulture("en-US");
                // Commas become dots, so "1,5" parses as 1.5. Text such as "1,234.5" then holds
                // two dots and returns the default. The number styles allow no sign or whitespace,
                // so "-2" also returns the default.
                var formattedValue = value.Replace(",", ".");

                bool success = double.TryParse(formattedValue, NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands, provider, out var number);
                if (success)
                {
                    return number;
                }
            }
            return defaultValue;
        }


        public static double StrToDoubleDecimalPlacesDef(this string value, int decimalPlaces,
            bool? multiply, double defaultValue)
        {
            if (value != null)
            {
                CultureInfo provider = CultureInfo.CreateSpecificCulture("en-US");
                var formattedValue = value.Replace(",", ".");

                bool success = double.TryParse(formattedValue, NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands, provider, out var number);
                if (success)
                {
                    // With multiply true, "1,5" and 2 places give 150; with multiply false, "1234"
                    // gives 12.34; with null the value is rounded instead of scaled.
                    var decimalPlacesValue = Math.Pow(10, decimalPlaces);
                    if (multiply.HasValue)
                    {
                        if (!multiply.Value)
                        {
                            return number / decimalPlacesValue;
                        }
                        else
                        {
                            return number * decimalPlacesValue;
                        }
                    }
                    else
                    {
                        // Math.Round rounds halves to even by default, so 2.125 to 2 places gives
                        // 2.12.
                        return Math.Round(number, decimalPlaces);
                    }
                }
            }

            return defaultValue;
        }

        private static bool AssignIfMatch(string input, string format, out DateTime datetime, StrToDateTimeDefExtInfo info)
        {
            // The out value is set to the default before parsing, so a failed match still hands
            // the caller defaultValue.
            datetime = info.defaultValue;

            DateTime parsedDatetime;
            bool success = DateTime.TryParseExact(input, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDatetime);
            if (success)
            {
                datetime = parsedDatetime;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
