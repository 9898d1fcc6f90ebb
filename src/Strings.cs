using System;

namespace Ellelor.Halide
{
    /// <summary>
    /// Extension methods for string operations.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Returns true when the text is neither null nor empty.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool HasValue(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }


        /// <summary>
        /// Doubles each apostrophe, so the text is safe inside a single-quoted SQL string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string SqlSanitize(this string value)
        {
            return value.Replace("'", "''");
        }


        /// <summary>
        /// Returns the text before the first occurrence of the delimiter, or the whole text when the delimiter is absent.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="delimiter"></param>
        /// <returns></returns>
        public static string Left(string value, string delimiter)
        {
            var result = value;
            var index = value.IndexOf(delimiter, StringComparison.Ordinal);

            if (index >= 0)
            {
                result = value.Substring(0, index);
            }

            return result;
        }


        /// <summary>
        /// Returns the text after the first occurrence of the delimiter, or "" when the delimiter is absent.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="delimiter"></param>
        /// <returns></returns>
        public static string Right(string value, string delimiter)
        {
            var result = "";
            var index = value.IndexOf(delimiter, StringComparison.Ordinal);

            if (index >= 0)
            {
                result = value.Substring(index + delimiter.Length);
            }

            return result;
        }
    }
}
