using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Ellelor.Halide
{
    /// <summary>
    /// This class constructs a WHERE clause to be used with the DataStore.GetObjects method. Methods are instructions for the 
    /// logic and operations within the WHERE clause and it is meant to be used in a linear, fluid-style approach, generally in a
    /// single statement, for example:
    /// 
    /// var query = new DsQuery(_store).IntField("Age").StartsWith("2").And().IsPrivate(false);
    /// </summary>
    public class DsQuery
    {
        /// <summary>
        /// Public constructor that registers a data store for its only exposed method.
        /// </summary>
        /// <param name="dataStore"></param>
        public DsQuery(DataStore dataStore)
        {
            // Only this store reference is kept; every clause and join below is built from local
            // state and never touches it.
            DataStore = dataStore;

            // Fields holds one entry per distinct property name, so each name gets exactly one
            // join no matter how often it is compared.
            Fields = new List<DsQueryItem>();
        }


        /// <summary>
        /// The registered data store object.
        /// </summary>
        private DataStore DataStore { get; }


        /// <summary>
        /// Constructed DsQueryItem object used during a fluid declaration.
        /// </summary>
        private DsQueryItem _queryItem { get; set; }


        /// <summary>
        /// Internal WHERE clause possibly still under construction.
        /// </summary>
        private string _query = "";


        /// <summary>
        /// Final WHERE clause string.
        /// </summary>
        public string WhereClause
        {
            get
            {
                // Reading this property moves any pending text into whereClause and clears _query,
                // so a second read with no new calls returns the same clause.
                if (_query.HasValue())
                {
                    // Text appended after a read is added to the earlier clause.
                    whereClause += _query;
                    _query = "";
                }

                return whereClause;
            }
        }
        private string whereClause;


        /// <summary>
        /// Collection of DsQueryItem objects that correspond to the joins required by the query's field comparisons.
        /// </summary>
        private List<DsQueryItem> Fields { get; }


        /// <summary>
        /// Resets an existing DsQuery object so that it can be reused for another DataCarpet fetch. This allows the DsQuery object to be
        /// declared once and reused many times on a single page, for example.
        /// </summary>
        /// <returns></returns>
        public DsQuery New()
        {
            // Clears joins and both clause buffers together so no earlier field can leak a join
            // into the next query.
            Fields.Clear();

            whereClause = "";
            _query = "";

            return this;
        }


        /// <summary>
        /// Adds a property name and associated data type to the collection of field joins to be performed on an object query. This method also
        /// treats the property name and data type as the current query item for use in the query construction step.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        private bool AddField(string propertyName, string table)
        {
            var success = false;

            // Only letters, digits and underscores are accepted, because the name is later placed
            // inside brackets and join aliases as plain text. A rejected name appends nothing, so
            // the following comparison attaches to whatever text came before.
            if (propertyName.HasValue() && propertyName.All(c => char.IsLetterOrDigit(c) || c == '_'))
            {
                // A repeated name keeps its first data type and its one join, and becomes the
                // current item again.
                if (Fields.Where(f => f.PropertyName == propertyName).Count() < 1)
                {
                    // The type is lower-cased here because ProcessValue and the joined table name
                    // both compare against lower-case names.
                    Fields.Add(new DsQueryItem { PropertyName = propertyName, DataType = table.ToLower() });
                }

                _queryItem = Fields.First(f => f.PropertyName == propertyName);

                success = true;
            }

            return success;
        }


        #region Process Value Methods


        /// <summary>
        /// Sanitized and formats a input value for the query on a per-DsQueryItem instance basis.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string ProcessValue(object value)
        {
            // With no current field, or a type not listed below, every value is written as the
            // bare SQL word NULL.
            var valueS = "NULL";

            if (_queryItem != null && _queryItem.DataType.HasValue())
            {
                // Text and guid values are quoted after SqlSanitize, which the LIKE helpers depend
                // on when they strip and re-add the quotes.
                if (_queryItem.DataType == "text" || _queryItem.DataType == "guid")
                {
                    valueS = "'" + value.ToString().SqlSanitize() + "'";
                }
                else if (_queryItem.DataType == "date")
                {
                    // A DateTime is taken as a DateTimeOffset by its Kind; a string throws an
                    // InvalidCastException. The "o" format writes a round-trip ISO 8601 string,
                    // for example 2020-01-02T03:04:05.0000000+00:00.
                    valueS = "'" + (value is DateTime dateTime ? (DateTimeOffset)dateTime : (DateTimeOffset)value).ToString("o").SqlSanitize() + "'";
                }
                else if (_queryItem.DataType == "bool")
                {
                    // This cast requires a real bool; any other type throws.
                    valueS = (bool)value ? "1" : "0";
                }
                else if (_queryItem.DataType == "int" || _queryItem.DataType == "long" || _queryItem.DataType == "decimal" || _queryItem.DataType == "double")
                {
                    // Invariant culture keeps the decimal point a dot on every server, so 3.5
                    // stays "3.5" and never becomes "3,5".
                    valueS = Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                }
            }

            return valueS;
        }

        #endregion


        #region Logic Methods - And, Or, GroupStart, GroupEnd


        /// <summary>
        /// Appends an AND clause to the DsQuery object's internal WHERE clause.
        /// </summary>
        /// <returns></returns>
        public DsQuery And()
        {
            _query += " AND ";

            return this;
        }


        /// <summary>
        /// Appends an OR clause to the DsQuery object's internal WHERE clause.
        /// </summary>
        /// <returns></returns>
        public DsQuery Or()
        {
            _query += " OR ";

            return this;
        }


        /// <summary>
        /// A comma-separated list gives an IN clause; "a,b" becomes ot.[object_type] IN ('a','b').
        /// Empty entries are dropped, and a null or empty argument appends nothing.
        /// </summary>
        public DsQuery IsType(string objectTypeNames)
        {
            if (objectTypeNames.HasValue())
            {
                string quotedNames = "";
                string[] values = objectTypeNames.Split(",", StringSplitOptions.RemoveEmptyEntries);

                if (values != null && values.Length > 0)
                {
                    // A single name gives a plain equality test instead of a one-item IN list.
                    if (values.Length == 1)
                    {
                        _query += "ot.[object_type] = '" + values[0].SqlSanitize() + "'";
                    }
                    else
                    {
                        foreach (var s in values)
                        {
                            quotedNames += (quotedNames.HasValue() ? "," : "") + "'" + s.SqlSanitize() + "'";
                        }

                        _query += "ot.[object_type] IN (" + quotedNames + ")";
                    }
                }
            }

            return this;
        }


        /// <summary>
        /// Appends a comparison that asserts a particular object value is private.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DsQuery IsPrivate(bool value)
        {
            // The flag is written as 1 or 0 to match a bit column.
            _query += "o.[object_is_private] = " + (value ? 1 : 0);

            return this;
        }

        /// <summary>
        /// Appends a comparison that asserts a particular object value is read-only.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DsQuery IsReadOnly(bool value)
        {
            _query += "o.[object_is_readonly] = " + (value ? 1 : 0);

            return this;
        }

        /// <summary>
        /// Appends a comparison that asserts a particular object value is deleted.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DsQuery IsDeleted(bool value)
        {
            _query += "o.[object_is_deleted] = " + (value ? 1 : 0);

            return this;
        }


        public DsQuery ParentIs(Guid? value)
        {
            // A null argument gives "IS NULL", since SQL never counts "= NULL" as true.
            _query += "o.[fk_object_parent_id] " + (value == null ? "IS NULL" : "= '" + value.ToString().SqlSanitize() + "'");

            return this;
        }

        public DsQuery ParentIsNot(Guid? value)
        {
            // A null argument gives "IS NOT NULL" for the same reason.
            _query += "o.[fk_object_parent_id] " + (value == null ? "IS NOT NULL" : "<> '" + value.ToString().SqlSanitize() + "'");

            return this;
        }


        /// <summary>
        /// Append an object field's table for a boolean value. This is required before adding a comparison string that is based on this table.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public DsQuery BoolField(string propertyName)
        {
            if (AddField(propertyName, "bool"))
            {
                // The alias propertyName__s must match the alias that BuildFieldJoins gives this
                // field's join.
                _query += "[" + propertyName + "__s].[bool_value] ";
            }

            return this;
        }


        /// <summary>
        /// Append an object field's table for a date/time value. This is required before adding a comparison string that is based on this table.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public DsQuery DateField(string propertyName)
        {
            if (AddField(propertyName, "date"))
            {
                _query += "[" + propertyName + "__s].[date_value] ";
            }

            return this;
        }


        /// <summary>
        /// Append an object field's table for a decimal value. This is required before adding a comparison string that is based on this table.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public DsQuery DecimalField(string propertyName)
        {
            if (AddField(propertyName, "decimal"))
            {
                _query += "[" + propertyName + "__s].[decimal_value] ";
            }

            return this;
        }


        /// <summary>
        /// Append an object field's table for a double value. This is required before adding a comparison string that is based on this table.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public DsQuery DoubleField(string propertyName)
        {
            if (AddField(propertyName, "double"))
            {
                _query += "[" + propertyName + "__s].[double_value] ";
            }

            return this;
        }


        /// <summary>
        /// Append an object field's table for a GUID value. This is required before adding a comparison string that is based on this table.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public DsQuery GuidField(string propertyName)
        {
            if (AddField(propertyName, "guid"))
            {
                _query += "[" + propertyName + "__s].[guid_value] ";
            }

            return this;
        }


        /// <summary>
        /// Append an object field's table for an integer value. This is required before adding a comparison string that is based on this table.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public DsQuery IntField(string propertyName)
        {
            if (AddField(propertyName, "int"))
            {
                _query += "[" + propertyName + "__s].[int_value] ";
            }

            return this;
        }


        /// <summary>
        /// Append an object field's table for a 64-bit integer value. This is required before adding a comparison string that is based on this table.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public DsQuery LongField(string propertyName)
        {
            if (AddField(propertyName, "long"))
            {
                _query += "[" + propertyName + "__s].[long_value] ";
            }

            return this;
        }


        /// <summary>
        /// Append an object field's table for a text value. This is required before adding a comparison string that is based on this table.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public DsQuery TextField(string propertyName)
        {
            if (AddField(propertyName, "text"))
            {
                _query += "[" + propertyName + "__s].[text_value] ";
            }

            return this;
        }

        #endregion


        #region Comparison Methods - Between, EndsWith, EqualTo, GreaterThan, LessThan, Like, NotEndsWith, NotEqualTo, NotLike, NotStartsWith, StartsWith


        /// <summary>
        /// Append a comparison that checks if the corresponding field value is between two value inclusive.
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public DsQuery Between(object value1, object value2)
        {
            // Both ends are formatted by the current field's type and are inclusive in SQL
            // BETWEEN.
            _query += "BETWEEN " + ProcessValue(value1) + " AND " + ProcessValue(value2);

            return this;
        }


        /// <summary>
        /// Append a comparison that checks if the corresponding field value ends with a specific string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DsQuery EndsWith(object value)
        {
            // The formatted value has its quotes trimmed and is wrapped in '%…', so "abc" becomes
            // '%abc'. For a non-text field the bare NULL or number is wrapped the same way.
            var v = ProcessValue(value);
            v = "'%" + v.Trim('\'') + "'";

            _query += "LIKE " + v;

            return this;
        }


        /// <summary>
        /// Append a comparison that checks if the corresponding field value is equal a value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DsQuery EqualTo(object value)
        {
            _query += "= " + ProcessValue(value);

            return this;
        }


        /// <summary>
        /// Append a comparison that checks if the corresponding field value is greater than a value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DsQuery GreaterThan(object value)
        {
            // On a text, guid or date field the value is formatted by ProcessValue; on any other
            // field a value that Identify.IsNumeric rejects is replaced by 0.
            _query += "> " + (Identify.IsNumeric(value.ToString()) || _queryItem?.DataType is "text" or "guid" or "date" ? ProcessValue(value) : "0");

            return this;
        }


        /// <summary>
        /// Append a comparison that checks if the corresponding field value is less than a value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DsQuery LessThan(object value)
        {
            // Same rule as GreaterThan: a non-numeric value becomes 0 unless the field is text,
            // guid or date.
            _query += "< " + (Identify.IsNumeric(value.ToString()) || _queryItem?.DataType is "text" or "guid" or "date" ? ProcessValue(value) : "0");

            return this;
        }


        /// <summary>
        /// Append a comparison that checks if the corresponding field value is SQL-like to a value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DsQuery Like(object value)
        {
            var v = ProcessValue(value);
            // Quotes are trimmed and added back so non-text values still produce a quoted LIKE
            // pattern. Any % or _ wildcards come from the caller's value.
            v = "'" + v.Trim('\'') + "'";

            _query += "LIKE " + v;

            return this;
        }


        /// <summary>
        /// Append a comparison that checks if the corresponding field value does not end with a specific string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DsQuery NotEndsWith(object value)
        {
            var v = ProcessValue(value);
            v = "'%" + v.Trim('\'') + "'";

            _query += "NOT LIKE " + v;

            return this;
        }


        /// <summary>
        /// Append a comparison that checks if the corresponding field value is not equal a value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DsQuery NotEqualTo(object value)
        {
            _query += "<> " + ProcessValue(value);

            return this;
        }


        /// <summary>
        /// Append a comparison that checks if the corresponding field value is not SQL-like to a value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DsQuery NotLike(object value)
        {
            // The value is used exactly as ProcessValue formats it, with no added wildcards, so it
            // works like an exact NOT LIKE match.
            _query += "NOT LIKE " + ProcessValue(value);

            return this;
        }


        /// <summary>
        /// Append a comparison that checks if the corresponding field value does not start with a specific string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DsQuery NotStartsWith(object value)
        {
            var v = ProcessValue(value);
            v = "'" + v.Trim('\'') + "%'";

            _query += "NOT LIKE " + v;

            return this;
        }


        /// <summary>
        /// Append a comparison that checks if the corresponding field value starts with a specific string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DsQuery StartsWith(object value)
        {
            var v = ProcessValue(value);
            // The value is wrapped as '…%', so "ab" becomes 'ab%'.
            v = "'" + v.Trim('\'') + "%'";

            _query += "LIKE " + v;

            return this;
        }

        #endregion


        #region Logic Methods - GroupBegin, GroupEnd


        /// <summary>
        /// Append an open parenthesis to the query, end it with GroupEnd.
        /// </summary>
        /// <returns></returns>
        public DsQuery GroupBegin()
        {
            // Nothing checks that each GroupBegin is matched by a GroupEnd.
            _query += "(";

            return this;
        }


        /// <summary>
        /// Append a close parenthesis to the query that closes a GroupBegin clause.
        /// </summary>
        /// <returns></returns>
        public DsQuery GroupEnd()
        {
            _query += ")";

            return this;
        }

        #endregion


        #region Build Queries


        /// <summary>
        /// Assembles the internal collection of DsQueryItem objects into SQL-language joins suitable only for DataCarpet fetches.
        /// </summary>
        /// <returns></returns>
        public string BuildFieldJoins(List<string> fieldNames)
        {
            var sb = new StringBuilder();

            // fieldNames is shared between calls and changed here; properties already in it are
            // skipped so one query never joins the same alias twice.
            if (Fields.Count > 0 && fieldNames != null)
            {
                foreach (var item in Fields)
                {
                    if (item.PropertyName.HasValue() && !fieldNames.Contains(item.PropertyName))
                    {
                        var nameS = item.PropertyName.SqlSanitize();
                        // This is an inner JOIN, so an object with no row for the property is left
                        // out of the results whatever the WHERE clause says.
                        sb.Append("JOIN [dbo].[properties_" + item.DataType + "] " + nameS + "__s ON " + nameS + "__s.[property_name] = '" +
                            nameS + "' AND " + nameS + "__s.[fk_property_object_id] = o.[object_id]\r\n");

                        // The name is recorded so that later calls with the same list do not
                        // repeat this join.
                        fieldNames.Add(item.PropertyName);
                    }
                }
            }

            return sb.ToString();
        }

        #endregion
    }
}
