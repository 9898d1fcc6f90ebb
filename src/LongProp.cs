using System;
using Newtonsoft.Json;

namespace Ellelor.Halide
{
    /// <summary>
    /// A strongly-typed data class derived from DsProperty that represents a long (64-bit) integer data value.
    /// </summary>
    public class LongProp : DsProperty
    {
        /// <summary>
        /// <para>LongProp Constructor.</para>
        /// <para>Instantiates a new LongProp object without a name or Value property.</para>
        /// </summary>
        public LongProp()
        {
        }


        /// <summary>
        /// <para>LongProp Constructor.</para>
        /// <para>Instantiates a new long DsProperty object with a name and an optional long Value property.</para>
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="value">Optional long integer value</param>
        public LongProp(string propertyName, long? value)
        {
            Name = propertyName;

            // A null value leaves the property untyped.
            if (value != null)
            {
                Value = value;
            }
        }


        /// <summary>
        /// <para>LongProp Constructor.</para>
        /// <para>Instantiates a new long DsProperty object with a name and an optional int Value property.</para>
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="value">Optional integer value</param>
        public LongProp(string propertyName, int? value)
        {
            Name = propertyName;

            if (value != null)
            {
                // Widening from int or short to long cannot overflow.
                Value = Convert.ToInt64(value.Value);
            }
        }


        /// <summary>
        /// <para>LongProp Constructor.</para>
        /// <para>Instantiates a new long DsProperty object with a name and an optional short Value property.</para>
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="value">Optional short value</param>
        public LongProp(string propertyName, short? value)
        {
            Name = propertyName;

            if (value != null)
            {
                Value = Convert.ToInt64(value.Value);
            }
        }


        /// <summary>
        /// Used by the database mapping operations to determine which field to write the value to.
        /// </summary>
        [JsonIgnore]
        public long? Value
        {
            get
            {
                // Values deserialized as other numeric types are converted to long in place; a
                // non-integer double is rounded by Convert.
                if (Data != null && Data.GetType() != typeof(long))
                {
                    // Make sure the data is the correct data type. This is to work around the Newtonsoft
                    // serialization data loss issue that converts all objects types to generic .NET objects.
                    Data = Convert.ToInt64(Data);
                }

                return (long?)Data;
            }
            set
            {
                ClearTypeBooleans();
                IsLong = true;
                // A null value is stored as null, so Value reads null again.
                Data = value;
            }
        }


        /// <summary>
        /// Minimum value for a 64-bit integer.
        /// </summary>
        public static long MinValue = Int64.MinValue;

        /// <summary>
        /// Maximum value for a 64-bit integer.
        /// </summary>
        public static long MaxValue = Int64.MaxValue;
    }
}
