using System;
using Newtonsoft.Json;

namespace Ellelor.Halide
{
    /// <summary>
    /// A strongly-typed data class derived from DsProperty that represents an int data value.
    /// </summary>
    public class IntProp : DsProperty
    {
        /// <summary>
        /// <para>IntProp Constructor.</para>
        /// <para>Instantiates a new IntProp object without a name or Value property.</para>
        /// </summary>
        public IntProp()
        {
        }


        /// <summary>
        /// <para>IntProp Constructor.</para>
        /// <para>Instantiates a new int DsProperty object with a name and an optional int Value property.</para>
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="value">Optional integer value</param>
        public IntProp(string propertyName, int? value)
        {
            Name = propertyName;

            // A null value leaves the property untyped.
            if (value != null)
            {
                Value = value;
            }
        }


        /// <summary>
        /// <para>IntProp Constructor.</para>
        /// <para>Instantiates a new int DsProperty object with a name and an optional short Value property.</para>
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="value">Optional short value</param>
        public IntProp(string propertyName, short? value)
        {
            Name = propertyName;

            if (value != null)
            {
                // A short always fits, so this widening never overflows.
                Value = Convert.ToInt32(value.Value);
            }
        }


        /// <summary>
        /// Used by the database mapping operations to determine which field to write the value to.
        /// </summary>
        [JsonIgnore]
        public int? Value
        {
            get
            {
                // Deserialized numbers such as long or double are converted to int here; a value
                // outside the int range throws an OverflowException.
                if (Data != null && Data.GetType() != typeof(int))
                {
                    // Make sure the data is the correct data type. This is to work around the Newtonsoft
                    // serialization data loss issue that converts all objects types to generic .NET objects.
                    Data = Convert.ToInt32(Data);
                }

                return (int?)Data;
            }
            set
            {
                ClearTypeBooleans();
                IsInt = true;
                // A null value is stored as null, so Value reads null again.
                Data = value;
            }
        }

        /// <summary>
        /// Minimum value for a 32-bit integer.
        /// </summary>
        public static int MinValue = Int32.MinValue;

        /// <summary>
        /// Maximum value for a 32-bit integer.
        /// </summary>
        public static int MaxValue = Int32.MaxValue;
    }
}
