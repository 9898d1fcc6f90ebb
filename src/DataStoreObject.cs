/*
 * Represents a stored object as identity and timestamp fields plus a list of named properties, and
 * reads those properties by name. Every lookup compares the name with each property's PropertyType
 * using exact string equality and takes the first match, so a duplicate name hides the later
 * entries. HasProperty gates GetProperty and the typed Value<T>. Value<T> returns default(T) for a
 * missing or null property, parses enums from text, converts other types with Convert.ChangeType,
 * and falls back to a direct cast when conversion throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellelor.Halide
{
    public class DataStoreObject
    {
        public int Id { get; set; } = -1;
        public Guid Key { get; set; }
        public int ObjectTypeId { get; set; } = -1;
        public string ObjectType { get; set; }
        public DateTimeOffset CreateDate { get; set; }
        public DateTimeOffset LastDate { get; set; }
        public int? ParentId { get; set; }
        public bool Deleted { get; set; }
        /// <summary>
        /// Get-only and created by both constructors, so it is never null; callers can add or
        /// remove entries but cannot replace the list.
        /// </summary>
        public List<DataStoreProperty> Properties { get; }

        public DataStoreObject()
        {
            Properties = new List<DataStoreProperty>();
        }

        public DataStoreObject(string objectDataTypeName)
        {
            Properties = new List<DataStoreProperty>();
            ObjectType = objectDataTypeName;
        }

        public DataStoreProperty this[string name]
        {
            // Unlike GetProperty, this throws InvalidOperationException from First when no
            // property has this name.
            get { return Properties.Where(p => p.PropertyType == name).First(); }
        }

        public bool HasProperty(string name)
        {
            var found = false;

            if (Properties.Any(p => p.PropertyType == name))
            {
                found = true;
            }

            return found;
        }

        public bool HasValue(string name)
        {
            var found = false;

            if (HasProperty(name))
            {
                var prop = Properties.Where(p => p.PropertyType == name).First();

                // A property holding null counts as present for HasProperty but not here.
                if (prop != null && prop.Value != null)
                {
                    found = true;
                }
            }

            return found;
        }


        public DataStoreProperty GetProperty(string name)
        {
            if (HasProperty(name))
            {
                return Properties.Where(p => p.PropertyType == name).First();
            }
            return null;
        }

        public List<DataStoreProperty> List(string name)
        {
            // A stored list is not IConvertible, so Value<T> reaches it through its catch-branch
            // cast.
            return Value<List<DataStoreProperty>>(name);
        }

        public string Value(string name)
        {
            return Value<string>(name);
        }

        public T Value<T>(string name)
        {
            var val = default(T);

            try
            {
                if (HasProperty(name))
                {
                    var v = GetProperty(name).Value;
                    if (v != null) 
                    { 
                        if (typeof(T).IsEnum)
                        {
                            // Going through text accepts a member name or a number, e.g. a stored
                            // int 2 becomes "2" and parses to the member whose value is 2.
                            val = (T)Enum.Parse(typeof(T), v.ToString());
                        }
                        else
                        {
                            val = (T)Convert.ChangeType(v, typeof(T)); 
                        }
                    }
                }
            } catch 
            {
                if (HasProperty(name))
                {
                    // Any exception from this cast, such as InvalidCastException for an unrelated
                    // type, escapes the method.
                    val = (T)GetProperty(name).Value;
                }
            }

            return val;
        }
    }
}
