using System;

namespace Ellelor.Halide
{
    /// <summary>
    /// Class representing a comparison within a DsQuery object.
    /// </summary>
    public class DsQueryItem
    {
        public DsQueryItem()
        {

        }

        public string PropertyName { get; set; }

        /// <summary>
        /// Nothing in DsQuery sets or reads this property.
        /// </summary>
        public Guid? PropertyTypeId { get; set; }

        /// <summary>
        /// DsQuery always stores this type in lower case; it forms part of the properties_ table
        /// name.
        /// </summary>
        public string DataType { get; set; }
    }
}
