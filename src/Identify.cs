using System;
using System.Globalization;

namespace Ellelor.Halide
{
    /// <summary>
    /// Methods that tell what kind of value a text holds.
    /// </summary>
    public static class Identify
    {
        /// <summary>
        /// Returns true when the text parses as a decimal number in the invariant culture.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNumeric(string value)
        {
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out _);
        }


        /// <summary>
        /// Returns true when the text parses as a guid.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsGuid(string value)
        {
            return Guid.TryParse(value, out _);
        }
    }
}
