/*
 * Holds one named value of a stored object, with flags describing its kind and a dirty marker.
 * Every assignment to Value sets IsDirty, even when the same value is assigned again, and nothing
 * here clears it. The typed readers follow the same steps as DataStoreObject.Value<T>.
 */
using System;
using System.Collections.Generic;

namespace Ellelor.Halide
{
    public class DataStoreProperty
    {
        public int Id { get; set; } = -1;
        public int? ObjectId { get; set; }
        public int? PropertyId { get; set; }
        public int PropertyTypeId { get; set; }
        public string PropertyType { get; set; }
        public int Sort { get; set; }
        public bool Deleted { get; set; }
        /// <summary>
        /// These flags are plain settings; none of the readers here consult them.
        /// </summary>
        public bool IsBool { get; set; }
        public bool IsDate { get; set; }
        public bool IsDecimal { get; set; }
        public bool IsGuid { get; set; }
        public bool IsInt { get; set; }
        public bool IsText { get; set; }
        public bool IsObject { get; set; }
        public bool IsList { get; set; }
        public bool IsDirty { get; set; }

        private object _value;

        public object Value {
            get
            { 
                return _value;
            }
            set
            {
                _value = value;
                IsDirty = true;
            }
        }

        public DataStoreProperty()
        {
        }

        public List<DataStoreProperty> GetList()
        {
            // Returns null when Value is null, and throws InvalidCastException when Value holds
            // any other type.
            return (List<DataStoreProperty>)Value;
        }

        public string GetValue()
        {
            // Throws NullReferenceException when Value is null.
            return Value.ToString();
        }

        public T GetValue<T>()
        {
            var val = default(T);

            try
            {
                if (Value != null)
                {
                    if (typeof(T).IsEnum)
                    {
                        val = (T)Enum.Parse(typeof(T), Value.ToString());
                    }
                    else
                    {
                        // For example, a stored "42" read as int yields 42.
                        val = (T)Convert.ChangeType(Value, typeof(T));
                    }
                }
            } catch
            {
                // Reached when conversion fails, e.g. for a list; this cast can still throw.
                val = (T)Value;
            }

            return val;
        }
    }
}
