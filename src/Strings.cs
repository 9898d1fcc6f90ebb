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

            if (value.Contains(delimiter))
            {
                result = value.Substring(0, value.IndexOf(delimiter));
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

            if (value.Contains(delimiter))
            {
                result = value.Substring(value.IndexOf(delimiter) + delimiter.Length);
            }

            return result;
        }
    }
}
