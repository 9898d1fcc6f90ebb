using System.Text;
using Newtonsoft.Json;

namespace Ellelor.Halide
{
    /// <summary>
    /// A strongly-typed data class derived from DsProperty that represents a large-ish string data value.
    /// </summary>
    public class TextProp : DsProperty
    {
        /// <summary>
        /// <para>TextProp Constructor.</para>
        /// <para>Instantiates a new TextProp object without a name or Value property.</para>
        /// </summary>
        public TextProp()
        {
        }


        /// <summary>
        /// <para>TextProp Constructor.</para>
        /// <para>Instantiates a new string DsProperty object with a name and an optional string Value property.</para>
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="value">Optional (up to 4000 character) string value</param>
        public TextProp(string propertyName, string value)
        {
            Name = propertyName;

            // A null or empty string leaves the property untyped and Value null.
            if (value.HasValue())
            {
                Value = value;
            }
        }


        /// <summary>
        /// <para>TextProp Constructor.</para>
        /// <para>Instantiates a new string DsProperty object with a name and an optional StringBuilder Value property.</para>
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="value">Optional (up to 4000 character) StringBuilder value</param>
        public TextProp(string propertyName, StringBuilder value)
        {
            Name = propertyName;

            // An empty StringBuilder still sets Value to "", unlike the string constructor, which
            // ignores empty input.
            if (value != null)
            {
                Value = value.ToString();
            }
        }


        /// <summary>
        /// Used by the database mapping operations to determine which field to write the value to.
        /// </summary>
        [JsonIgnore]
        public string Value
        {
            get
            {
                // Data of any non-string type is replaced with its ToString() text on the first
                // read.
                if (Data != null && Data.GetType() != typeof(string))
                {
                    // Make sure the data is the correct data type. This is to work around the Newtonsoft
                    // serialization data loss issue that converts all objects types to generic .NET objects.
                    Data = Data.ToString();
                }

                return (string)Data;
            }
            set
            {
                ClearTypeBooleans();
                IsText = true;
                Data = value;
            }
        }
    }
}
