/*
 * Collects result columns, row values, metadata pairs and warnings through the Add methods, then
 * GetResponseData assembles them into an RUDataSet named Data with two tables. The Result table
 * holds the rows under the columns, and the Columns table holds name and value pairs, each paired
 * with ComputerName. GetResponseData reads the lists, TotalRecords, ReturnCode and ComputerName as
 * they stand when it is called, so everything should be added before that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CytaTro.Utils;

namespace CytaTro.Server.DraroTec
{
    public class ResponseBuilder
    {
        public long TotalRecords { get; set; }

        public string ComputerName { get; set; }

        public int ReturnCode { get; set; }

        private List<RUDataColumn> resultTableColumns;
        private List<object[]> resultTableRows;
        private List<String> visibleColumns;
        private Dictionary<string,string> metaDataRows;


        private RUDataSet responseData;

        private List<string> warnings;

        public void AddResultTableColumn(string name, string label, Type type, bool visible = true, bool allowDBNull = false)
        {
            this.AddResultTableColumn(new RUDataColumn(name, label, type, visible) { AllowDBNull = allowDBNull });
        }

        public void AddResultTableColumn(RUDataColumn resultTableColumn)
        {
            this.resultTableColumns.Add(resultTableColumn);
        }

        public void AddMetadataTableRow(String key, String value)
        {
            // A repeated key does not replace the old value: the new value is appended after a
            // CRLF line break, so adding "a" then "b" under one key yields "a\r\nb".
            if (metaDataRows.ContainsKey(key))
                metaDataRows[key] = metaDataRows[key] + "\r\n" + value;
            else
                metaDataRows.Add(key, value);
        }

        public String GetMetadataTableRow(String key)
        {
            if (metaDataRows.ContainsKey(key))
            {
                var rtn = metaDataRows[key];
                if (rtn == null)
                    rtn = "";

                return rtn;
            }
            else
            {
                return "";
            }
        }

        public List<String> GetResultTableColumns()
        {
            List<string> colNames = new List<String>();
            foreach (RUDataColumn col in this.resultTableColumns)
            {
                colNames.Add(col.Name);
            }
            return colNames;
        }

        public void AddResultTableRow(params object[] values)
        {
            var row = new List<object>();

            foreach (object value in values)
            {
                // Null values become empty strings, so a row of (5, null) is stored as (5, "").
                if (value == null)
                {
                    row.Add(string.Empty);
                }
                else
                {
                    row.Add(value);
                }
            }

            this.resultTableRows.Add(row.ToArray());
        }

        public void AddVisibleColumn(string columnName)
        {
            // Duplicate names are ignored, so the list keeps each name once, in first-added order.
            if (this.visibleColumns.Contains(columnName))
                {
                    return;
                }

            this.visibleColumns.Add(columnName);
        }

        public void AddVisibleColumns(List<string> columnNames)
        {
            foreach (string columnName in columnNames)
            {
                this.AddVisibleColumn(columnName);
            }
        }

        public void AddResponseWarning(String warning)
        {
            // Null, empty and whitespace-only warnings are dropped.
            if (!String.IsNullOrWhiteSpace(warning))
                warnings.Add(warning);
        }

        public List<String> GetResponseWarningList()
        {
            // Returns a copy, so callers cannot change the builder's warning list through it.
            return warnings.ToList();
        }

        public List<String> GetVisibleColumns()
        {
            // Unlike the warning getter, this returns the builder's own list, so changes the
            // caller makes show up in later output.
            return this.visibleColumns;
        }

        /// <summary>
        /// Return the data set of this builder.
        /// </summary>
        /// <returns></returns>
        public RUDataSet GetResponseData()
        {

            // Result table.
            this.responseData = new RUDataSet("Data");

            // Each call builds a new data set and replaces the stored one; names already in
            // visibleColumns are skipped on a repeat call, so HiddenFields gains no duplicates.
            RUDataTable resultTable = new RUDataTable("Result");
            responseData.Tables.Add(resultTable);

            foreach (RUDataColumn column in this.resultTableColumns)
            {
                // Each result column is copied with AllowDBNull forced to true, whatever the
                // source column's setting was.
                RUDataColumn column1 = new RUDataColumn(column.Name, column.ColumnType) { Caption = column.Caption };
                column1.AllowDBNull = true;
                resultTable.Columns.Add(column1);

                // If this column is not visible then it's hidden so it's added to hidden fields.
                if (!column.Visible)
                    AddVisibleColumn(column.Name);
            }
            

            foreach (object[] row in this.resultTableRows)
            {
                resultTable.Rows.Add(row);
            }

            RUDataTable columnsTable = new RUDataTable("Columns");
            responseData.Tables.Add(columnsTable);

            RUDataColumn colNameColumn = new RUDataColumn("ColName", typeof(string));
            columnsTable.Columns.Add(colNameColumn);

            RUDataColumn colDisplayNameColumn = new RUDataColumn("ColDisplayName", typeof(string));
            columnsTable.Columns.Add(colDisplayNameColumn);

            RUDataColumn colLengthColumn = new RUDataColumn("ColLength", typeof(string));
            columnsTable.Columns.Add(colLengthColumn);

            // The first three Columns rows are fixed entries; HiddenFields joins the
            // visibleColumns list with commas, so names a and b give "a,b", and numeric values are
            // stored as strings.
            columnsTable.Rows.Add(new object[] { "HiddenFields", string.Join(",", this.visibleColumns.ToArray()), this.ComputerName });
            columnsTable.Rows.Add(new object[] { "TotalRecords", this.TotalRecords.ToString(), this.ComputerName });
            columnsTable.Rows.Add(new object[] { "ReturnCode", this.ReturnCode.ToString(), this.ComputerName });

            // Metadata pairs follow the fixed rows, one Columns row per key.
            foreach (KeyValuePair<string,string> kvp in metaDataRows)
            {
                columnsTable.Rows.Add(new object[] { kvp.Key, kvp.Value, this.ComputerName });
            }

            return responseData;
        }
    }
}
