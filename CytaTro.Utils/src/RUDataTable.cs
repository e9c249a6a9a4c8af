using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using CytaTro.Server.DraroTec;

namespace CytaTro.Utils
{
    /// <summary>
    /// Table serialized as XML through RUSerialization; rows hold positional values matched to
    /// Columns by index.
    /// </summary>
    public class RUDataTable
    {
        public string Name { get; set; }

        public RUDataColumnCollection Columns { get; set; }

        public RUDataRowCollection Rows { get; set; }

        /// <summary>
        /// Starts with an empty name, not null.
        /// </summary>
        public RUDataTable() : this("")
        {
        }

        public RUDataTable(string name)
        {
            Name = name;

            Columns = new RUDataColumnCollection();
            Rows = new RUDataRowCollection(this);
        }

        public string ToXml()
        {
            return RUSerialization.Serialize(this);
        }

        public override string ToString()
        {
            return ToXml();
        }

        public static RUDataTable Deserialize(string xml)
        {
            var table = RUSerialization.Deserialize<RUDataTable>(xml);
            table.Rows.Table = table;
            return table;
        }

        /// <summary>
        /// Appends copies of the other table's value lists; both tables must have equal columns in
        /// the same order or an exception is thrown and nothing is added.
        /// </summary>
        public void Merge(RUDataTable otherTable)
        {
            if (Columns.Count != otherTable.Columns.Count)
            {
                throw new Exception("Columns do not match");
            }

            for (int i = 0; i < Columns.Count; i++)
            {
                RUDataColumn currentColumn = Columns[i];
                RUDataColumn otherColumn = otherTable.Columns[i];

                if (!currentColumn.Equals(otherColumn))
                {
                    throw new Exception("Columns do not match");
                }
            }

            // Each new row gets its own value list and points at this table, not otherTable.
            foreach (RUDataRow row in otherTable.Rows)
            {
                Rows.Add(row.Values.ToArray());
            }
        }
    }

    [DebuggerDisplay("{ColumnType,nq} {Name,nq}")]
    public class RUDataColumn
    {
        public string Name { get; set; }

        public string Caption { get; set; }

        public SerializableType ColumnType { get; set; }

        public bool Visible { get; set; }

        public bool AllowDBNull { get; set; }

        public RUDataColumn()
        {
        }

        public RUDataColumn(string name, SerializableType type) : this(name, name, type, true)
        {
        }

        public RUDataColumn(string name, string caption, SerializableType type, bool visible = true)
        {
            Name = name;
            Caption = caption;
            ColumnType = type;
            Visible = visible;
        }

        /// <summary>
        /// Compares every public setting, so two columns differing only in caption or visibility do
        /// not match. GetHashCode is not overridden to agree with this.
        /// </summary>
        public override bool Equals(object otherCol)
        {
            RUDataColumn col = otherCol as RUDataColumn;

            return col != null &&
                   Name == col.Name &&
                   Caption == col.Caption &&
                   ColumnType == col.ColumnType &&
                   Visible == col.Visible &&
                   AllowDBNull == col.AllowDBNull;
        }
    }

    public class RUDataRow
    {
        [XmlIgnore]
        public RUDataTable Table { get; set; }

        public List<object> Values { get; set; }

        public object this[int columnIndex]
        {
            get { return Values[columnIndex]; }
            set { Values[columnIndex] = value; }
        }

        public object this[string columnName]
        {
            // Throws InvalidOperationException if no column has this name, since the collection
            // lookup uses First.
            get { return Values[Table.Columns.IndexOf(Table.Columns[columnName])]; }
            set { Values[Table.Columns.IndexOf(Table.Columns[columnName])] = value; }
        }

        public RUDataRow() : this(null, null)
        {
        }

        public RUDataRow(object[] values, RUDataTable table)
        {
            if (values != null)
            {
                Values = new List<object>(values);
            }
            else
            {
                Values = new List<object>();
            }

            Table = table;
        }

        /// <summary>
        /// Returns defaultValue when the column is missing; an empty string counts as null.
        /// Conversion uses the invariant culture, and any failure falls back to defaultValue, then
        /// to default(T) if that cast fails.
        /// </summary>
        public T TryGetValue<T>(string columnName, object defaultValue = null)
        {
            bool found = false;
            foreach (var column in Table.Columns)
            {
                if (column.Name == columnName)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                return (T)defaultValue;
            }

            object val = this[columnName];

            if (val is T)
            {
                return (T)val;
            }

            if (val as string == string.Empty)
            {
                val = null;
            }

            Type valueType = typeof(T);
            Type underlyingType = Nullable.GetUnderlyingType(valueType);

            // For a Nullable<T>, a null value always gives null and defaultValue is ignored.
            if (val == null && underlyingType != null)
            {
                return default(T);
            }
            else
            {
                if (typeof(T).IsValueType && val == null)
                {
                    try
                    {
                        return (T)defaultValue;
                    }
                    catch
                    {
                        return default(T);
                    }
                }
                else
                {
                    try
                    {
                        Type type = underlyingType ?? valueType;
                        return (T)Convert.ChangeType(val, type, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        try
                        {
                            return (T)defaultValue;
                        }
                        catch
                        {
                            return default(T);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns CRLF, CR, literal "\r" and "\n" escapes into Environment.NewLine, and unescapes
        /// "\t" and "\\".
        /// </summary>
        public string TryGetString(string columnName, object defaultValue = null)
        {
            string rtn = TryGetValue<string>(columnName, defaultValue);

            if (rtn != null)
            {
                // Order matters: all breaks are first folded to "\n" so the final step leaves
                // exactly one platform newline each.
                rtn = rtn.Replace(Environment.NewLine, "\n")
                    .Replace("\\r", "\n")
                    .Replace("\\n", "\n")
                    .Replace("\r", "\n")
                    .Replace("\n", Environment.NewLine)
                    .Replace("\\t", "\t")
                    .Replace("\\\\", "\\");
            }

            return rtn;
        }
    }

    /// <summary>
    /// Keyed by table name; adding a second table with the same name throws.
    /// </summary>
    public class RUDataTableCollection : RUSerializableDictionary<string, RUDataTable>
    {
        public void Add(RUDataTable table)
        {
            Add(table.Name, table);
        }
    }

    public class RUDataColumnCollection : List<RUDataColumn>
    {
        public RUDataColumn this[string columnName]
        {
            get { return this.First(column => column.Name == columnName); }
        }
    }

    /// <summary>
    /// Keeps every row's Table reference in step with the owning table when it is reassigned.
    /// </summary>
    public class RUDataRowCollection : List<RUDataRow>
    {
        RUDataTable m_table;

        [XmlIgnore]
        public RUDataTable Table
        {
            get
            {
                return m_table;
            }
            set
            {
                m_table = value;
                foreach (var row in this)
                {
                    row.Table = m_table;
                }
            }
        }

        public RUDataRowCollection() : this(null)
        {
        }

        public RUDataRowCollection(RUDataTable table)
        {
            Table = table;
        }

        /// <summary>
        /// Binds the row to this collection's table, also for rows read back from XML.
        /// </summary>
        public new void Add(RUDataRow row)
        {
            row.Table = Table;
            base.Add(row);
        }

        /// <summary>
        /// Wraps loose values in a row bound to this collection's table.
        /// </summary>
        public void Add(params object[] values)
        {
 	        Add(new RUDataRow(values, Table));
        }
    }
}
