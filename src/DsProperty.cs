namespace Ellelor.Halide
{
    /// <summary>
    /// Base class of the strongly-typed property classes (BoolProp, GuidProp, IntProp, LongProp and TextProp). Data and the
    /// type flags are plain public properties, so a property survives a JSON round trip and the Value getters of the derived
    /// classes convert Data back to their own type.
    /// </summary>
    public class DsProperty
    {
        /// <summary>
        /// Name of the property.
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        /// The untyped value, read and written through the Value property of a derived class.
        /// </summary>
        public object Data { get; set; }


        /// <summary>
        /// True when the value is a bool.
        /// </summary>
        public bool IsBool { get; set; }


        /// <summary>
        /// True when the value is a guid.
        /// </summary>
        public bool IsGuid { get; set; }


        /// <summary>
        /// True when the value is a 32-bit integer.
        /// </summary>
        public bool IsInt { get; set; }


        /// <summary>
        /// True when the value is a 64-bit integer.
        /// </summary>
        public bool IsLong { get; set; }


        /// <summary>
        /// True when the value is text.
        /// </summary>
        public bool IsText { get; set; }


        /// <summary>
        /// Sets every type flag false, so that a Value setter can then flag its own type alone.
        /// </summary>
        public void ClearTypeBooleans()
        {
            IsBool = false;
            IsGuid = false;
            IsInt = false;
            IsLong = false;
            IsText = false;
        }
    }
}
