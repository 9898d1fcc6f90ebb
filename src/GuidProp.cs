using System;
using Newtonsoft.Json;

namespace Ellelor.Halide
{
    /// <summary>
    /// A strongly-typed data class derived from DsProperty that represents a guid data value.
    /// </summary>
    public class GuidProp : DsProperty
    {
        /// <summary>
        /// <para>GuidProp Constructor.</para>
        /// <para>Instantiates a new GuidProp object without a name or Value property.</para>
        /// </summary>
        public GuidProp()
        {
        }


        /// <summary>
        /// <para>GuidProp Constructor.</para>
        /// <para>Instantiates a new guid DsProperty object with a name and an optional guid Value property.</para>
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="value">Optional guid value</param>
        public GuidProp(string propertyName, Guid? value)
        {
            Name = propertyName;

            // A null value leaves the property untyped, because the Value setter that flags it as
            // a guid never runs.
            if (value != null)
            {
                Value = value;
            }
        }


        /// <summary>
        /// <para>GuidProp Constructor.</para>
        /// <para>Instantiates a new guid DsProperty object with a name and an optional guid Value property provided as a string.</para>
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="value">Optional guid value as a string</param>
        public GuidProp(string propertyName, string value)
        {
            Name = propertyName;

            // A string that Identify.IsGuid rejects is silently ignored, so Value stays null
            // rather than throwing.
            if (value != null && Identify.IsGuid(value))
            {
                Value = new Guid(value);
            }
        }


        /// <summary>
        /// Used by the database mapping operations to determine which field to write the value to.
        /// </summary>
        [JsonIgnore]
        public Guid? Value
        {
            get
            {
                // After JSON deserialization Data can be a string; it is replaced with a parsed
                // Guid, so reading Value can change Data.
                if (Data != null && Data.GetType() == typeof(string))
                {
                    // Make sure the data is the correct data type. This is to work around the Newtonsoft
                    // serialization data loss issue that converts all objects types to generic .NET objects.
                    Data = new Guid((string)Data);
                }

                // Data of any type other than string or Guid makes this cast throw.
                return (Guid?)Data;
            }
            set
            {
                // The other type flags are cleared first so that only IsGuid stays set.
                ClearTypeBooleans();
                IsGuid = true;
                Data = value;
            }
        }
    }
}
