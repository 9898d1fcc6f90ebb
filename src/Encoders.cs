using System;
using System.Text;

namespace Ellelor.Halide
{
    /// <summary>
    /// Extension methods for Base64 operations.
    /// </summary>
    public static class Encoders
    {
        /// <summary>
        /// Convert an string to a UTF-8 Base64-encoded string.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string Base64Encode(this string input)
        {
            // A null input throws in GetBytes; an empty one returns "".
            return Base64Encode(Encoding.UTF8.GetBytes(input));
        }


        /// <summary>
        /// Convert a byte array into a Base64 string.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string Base64Encode(this byte[] input)
        {
            var output = "";

            // Null and empty arrays both give "" instead of throwing.
            if (input != null && input.Length > 0)
            {
                output = Convert.ToBase64String(input);
            }

            return output;
        }


        /// <summary>
        /// Convert a UTF-8 Base64 string into a un-encoded string.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string Base64DecodeToString(this string input)
        {
            string output = "";

            if (input.HasValue())
            {
                // A malformed input throws a FormatException; only null or empty input returns "".
                var bytes = Convert.FromBase64String(input);
                output = Encoding.UTF8.GetString(bytes);
            }

            return output;
        }


        /// <summary>
        /// Convert a UTF-8 Base64 string into a byte array.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static byte[] Base64DecodeToBytes(this string input)
        {
            // An empty input returns null, not an empty array.
            byte[] bytes = null;

            if (input.HasValue())
            {
                bytes = Convert.FromBase64String(input);
            }

            return bytes;
        }


        /// <summary>
        /// Convert a byte array into a base64url-encoded string.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string Base64UrlEncode(this byte[] input)
        {
            string output = "";

            if (input != null && input.Length > 0)
            {
                output = Convert.ToBase64String(input);
                if (output.HasValue())
                {
                    // Everything after the first '=' is dropped; standard Base64 has '=' only as
                    // trailing padding.
                    output = output.Split('=')[0]; // Remove any trailing '='s
                    output = output.Replace('+', '-'); // 62nd char of encoding
                    output = output.Replace('/', '_'); // 63rd char of encoding
                }
            }

            return output;
        }


        /// <summary>
        /// Convert an un-encoded string into a base64url-encoded string.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string Base64UrlEncode(this string input)
        {
            string output = "";

            if (input.HasValue())
            {
                output = Base64UrlEncode(Encoding.UTF8.GetBytes(input));
            }

            return output;
        }


        /// <summary>
        /// Convert a base64url-encoded string into a byte array;
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static byte[] Base64UrlDecodeToBytes(this string input)
        {
            byte[] output = null;

            if (input.HasValue())
            {
                string base64 = input;
                base64 = base64.Replace('-', '+'); // 62nd char of encoding
                base64 = base64.Replace('_', '/'); // 63rd char of encoding

                // The removed padding is restored from the length: 22 characters leave remainder
                // 2, so "==" is added to make 24. A remainder of 1 cannot come from valid Base64.
                switch (base64.Length % 4) // Pad with trailing '='s
                {
                    case 0:
                        break; // No pad chars in this case
                    case 2:
                        base64 += "==";
                        break; // Two pad chars
                    case 3:
                        base64 += "=";
                        break;  // One pad char
                    default:
                        throw new ArgumentOutOfRangeException("input", "Halide.Core.Secrets Error: Invalid Base64Url encoding");
                }

                output = Convert.FromBase64String(base64);
            }

            return output;
        }


        /// <summary>
        /// Convert a base64url-encoded string into an un-encoded string.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string Base64UrlDecodeToString(this string input)
        {
            string output = "";

            if (input.HasValue())
            {
                var bytes = Base64UrlDecodeToBytes(input);
                // Invalid input throws from the decode step instead of returning an empty string.
                output = Encoding.UTF8.GetString(bytes);
            }

            return output;
        }


        /// <summary>
        /// Shrink a Guid into a 22-character Base64 file-safe string, for example GPRgOEc4U0KVcf0BECtKvA.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static string ShrinkGuid(this Guid guid)
        {
            // 16 bytes become 24 Base64 characters, and dropping the two '=' leaves 22.
            // ToByteArray uses the Guid's mixed-endian byte order, which the Guid(byte[]) call in
            // ExpandGuid reverses.
            return Base64UrlEncode(guid.ToByteArray());
        }


        /// <summary>
        /// Expand a shrunk string into a Guid.
        /// </summary>
        /// <param name="tinyGuid"></param>
        /// <returns></returns>
        public static Guid? ExpandGuid(this string tinyGuid)
        {
            Guid? guid = null;

            if (tinyGuid.HasValue())
            {
                var bytes = Base64UrlDecodeToBytes(tinyGuid);
                // A well-formed string of any other length returns null, while a malformed one
                // throws from the decode.
                if (bytes.Length == 16)
                {
                    guid = new Guid(bytes);
                }
            }

            return guid;
        }
    }
}
