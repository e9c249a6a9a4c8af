/*
 * Reads data sets that carry a "Result" table and a name/value "Metadata" table, in which column 0
 * holds a key and column 1 its value. It also converts tables to System.Data form, and merges the
 * tables of several responses by folding each later table into the first one, which changes that
 * first table. XML helpers serialize and deserialize with character checks off. A reflection walk
 * resets marked properties in place.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using CytaTro.Utils;
using Encoding = System.Text.Encoding;
using System.Collections.Generic;
using System;
using System.Data;
using System.Reflection;

namespace CytaTro.Server.DraroTec
{
    public static class SharedUtils
    {
        #region Const

        public const string DATATABLE_RESULT = "Result";
        public const string DATATABLE_METADATA = "Metadata";
        public const string METADATA_VISIBLECOLUMNS = "VisibleColumns";
        public const string METADATA_TOTALRECORDS = "TotalRecords";
        public const string METADATA_RETURNCODE = "ReturnCode";
        public const string METADATA_SERVER_VERSION = "ServerVersion";

        public const string METADATA_MFA_CONFIGURED_PROVIDER = "MfaConfiguredProvider";
        public const string METADATA_MFA_RETURN_CODE = "MfaReturnCode";
        public const string METADATA_MFA_ADDITIONAL_INFORMATION = "MfaAdditionalInformation";

        /// <summary>
        /// Both sentinels are negative, so neither can be mistaken for a real record count.
        /// </summary>
        public const long METADATA_TOTALRECORDS_UNINITIALIZED = -2;
        public const long METADATA_TOTALRECORDS_UNKNOWN = -1;

        #endregion

        public static RUDataTable GetResultTable(RUDataSet dset)
        {
            return dset.Tables[DATATABLE_RESULT];
        }

        public static RUDataTable GetMetadataTable(RUDataSet dset)
        {
            return dset.Tables[DATATABLE_METADATA];
        }

        public static MfaResult GetMfaResult(RUDataSet dset, string documentName)
        {
            return new MfaResult(dset, documentName);
        }

        /// <summary>
        /// Scans rows in order and returns the first match, or null when no row matches. Keys are
        /// compared with the current culture here, while FindMetadataRowByName uses ordinal
        /// equality.
        /// </summary>
        public static string GetMetaDataTableValue(RUDataSet dset, string key)
        {
            RUDataTable metaDataTable = dset.Tables[DATATABLE_METADATA];
            foreach (RUDataRow row in metaDataTable.Rows)
            {
                if (row[0].ToString().Equals(key, StringComparison.CurrentCulture))
                {                    
                    return row[1].ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// Copies each column's name, nullability, caption and type, then copies the rows value by
        /// value. Every source row must hold exactly one value per column, or an exception stops
        /// the whole conversion.
        /// </summary>
        public static System.Data.DataTable ToSystemDataTable(this RUDataTable dt)
        {
            var n = new System.Data.DataTable(dt.Name);
            foreach (var col in dt.Columns)
            {
                var c = new DataColumn(col.Name);
                c.AllowDBNull = col.AllowDBNull;
                c.Caption = col.Caption;
                c.DataType = col.ColumnType;
                n.Columns.Add(c);
            }

            foreach (var row in dt.Rows)
            {
                var newRow = new object[n.Columns.Count];

                if (row.Values.Count != n.Columns.Count)
                    throw new Exception(string.Format(
                        "In RDataTable.ToSystemDataTable - row item count doesn't match DataTable columns, it is {0} columnIndex: is {1}", row.Values.Count,
                        n.Columns.Count));

                var columnIndex = 0;
                foreach (var item in row.Values)
                {
                    // An XmlNode[] cell becomes a string[] that leaves out node 0. For example,
                    // three nodes give a string array of length 2, holding the inner text of nodes
                    // 1 and 2.
                    if (item is System.Xml.XmlNode[])
                    {
                        var ateRows = (System.Xml.XmlNode[]) item;
                        var ateRowsCount = ateRows.Length;
                        var secs = new string[ateRowsCount - 1];
                        var i = 1;
                        while (i <= secs.Length)
                        {
                            secs[i - 1] = ateRows[i].InnerText ?? "";
                            i++;
                        }
                        newRow[columnIndex] = secs;
                    }
                    else
                        newRow[columnIndex] = item;

                    // An empty string becomes null only when the source column allows nulls.
                    // Otherwise it stays as "".
                    if (newRow[columnIndex] is string)
                    {
                        var str = (string) newRow[columnIndex];
                        if (string.IsNullOrEmpty(str))
                        {
                            if (dt.Columns[columnIndex].AllowDBNull)
                            {
                                newRow[columnIndex] = null;
                            }
                        }
                    }

                    columnIndex++;
                }

                // Rows.Add converts each value to the column's DataType and throws when a value
                // does not fit that type.
                n.Rows.Add(newRow);
            }

            return n;
        }

        public static List<string> GetVisibleColumns(RUDataSet dset)
        {
            var metaDataTable = GetMetadataTable(dset);
            return GetVisibleColumns(metaDataTable);
        }

        /// <summary>
        /// Only the first VisibleColumns row is used, even when its value is empty or is not a
        /// string. Its text is split on ';' with empty parts dropped, so "Name;;Size;" gives
        /// ["Name", "Size"]. The method never returns null: with no usable row it returns an empty
        /// list.
        /// </summary>
        public static List<string> GetVisibleColumns(RUDataTable metaDataTable)
        {
            List<string> visibleColumnsAndTheirOrder = null;
            foreach (var row in metaDataTable.Rows)
            {
                var t = (row.Values[0] as string == METADATA_VISIBLECOLUMNS);
                if (!t)
                    continue;

                var visibleColumnsAndTheirOrderText = row.Values[1] as string;
                if (!string.IsNullOrEmpty(visibleColumnsAndTheirOrderText))
                {
                    visibleColumnsAndTheirOrder = new List<string>(
                        visibleColumnsAndTheirOrderText.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    );
                }
                break;
            }

            if (visibleColumnsAndTheirOrder == null)
                visibleColumnsAndTheirOrder = new List<string>();

            return visibleColumnsAndTheirOrder;
        }

        /// <summary>
        /// The first response's Result table is the accumulator, and Merge is called on it with
        /// each later table, so that dataset's own table is changed. With no responses the method
        /// returns null.
        /// </summary>
        public static RUDataTable GetMergedResultRUDataTables(DraroTecResponse response)
        {
            RUDataTable mergedTable = null;

            foreach (var dset in response.Responses)
            {
                var resultTable = GetResultTable(dset.Data);

                if (mergedTable == null)
                    mergedTable = resultTable;
                else
                    mergedTable.Merge(resultTable);
            }

            return mergedTable;
        }

        /// <summary>
        /// Works the same way as the result merge: the first Metadata table absorbs the later ones,
        /// and the method returns null when there are no responses.
        /// </summary>
        public static RUDataTable GetMergedMetadataRUDataTables(DraroTecResponse response)
        {
            RUDataTable mergedTable = null;

            foreach (var dset in response.Responses)
            {
                var metadataTable = GetMetadataTable(dset.Data);
                if (mergedTable == null)
                    mergedTable = metadataTable;
                else
                    mergedTable.Merge(metadataTable);
            }

            return mergedTable;
        }


        /// <summary>
        /// CheckCharacters is off so that text with characters outside the XML character range is
        /// not rejected on reading. This matches the writer settings in SerializeXmlAsBytes.
        /// </summary>
        public static T Deserialize<T>(string xml)
        {
            var settings = new XmlReaderSettings { CheckCharacters = false };

            using (var sr = new StringReader(xml))
            using (var xr = XmlReader.Create(sr, settings))
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                return (T)xmlSerializer.Deserialize(xr);
            }
        }

        public static string Serialize<T>(T obj)
        {
            var r = SerializeXmlAsBytes(obj);
            // The StreamWriter's UTF-8 encoding writes a byte order mark, so this string can begin
            // with U+FEFF, the prefix that RemovePreamble strips.
            return Encoding.UTF8.GetString(r, 0, r.Length);
        }

        public static byte[] SerializeXmlAsBytes<T>(T obj)
        {
            byte[] r;
            var settings = new XmlWriterSettings
            {
                CheckCharacters = false,
                Indent = false,
                NewLineHandling = NewLineHandling.None,
            };

            // The MemoryStream belongs to the StreamWriter and is disposed along with it.
            using (var sw = new StreamWriter(new MemoryStream(), Encoding.UTF8))
            using (var xw = XmlWriter.Create(sw, settings))
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                xmlSerializer.Serialize(xw, obj);
                // The bytes are read while both writers are still open, so the array holds only
                // what serialization has flushed to the MemoryStream by this point.
                r = ((MemoryStream)sw.BaseStream).ToArray();
            }

            return r;
        }

        /// <summary>
        /// Sets every property marked with OverwriteValueAttribute to the attribute's value. It
        /// recurses only into property types from the CytaTro.Server.DraroTec namespace, so
        /// collections and other types are not walked. obj and every such nested value must be
        /// non-null.
        /// </summary>
        public static T OverwriteSensitiveProperties<T>(T obj)
        {
            var properties = obj.GetType().GetProperties();
            for (var i = 0; i < properties.Length; i++)
            {
                var property = properties[i];

                var customAttribute = property.GetCustomAttribute<OverwriteValueAttribute>();
                if (customAttribute != null)
                {
                    property.SetValue(obj, customAttribute.Value);
                }
                else
                {
                    var type = property.PropertyType;
                    // Types are matched by the prefix of their full name, so nested namespaces
                    // below it also count. FullName is null for some types, such as generic
                    // parameters, and those properties are skipped.
                    if (type.FullName == null || !type.FullName.StartsWith("CytaTro.Server.DraroTec."))
                        continue;

                    var propertyValue = property.GetValue(obj);
                    OverwriteSensitiveProperties(propertyValue);
                }
            }
            return obj;
        }

        /// <summary>
        /// Strips a single leading UTF-8 byte order mark, which decodes to the one character
        /// U+FEFF. The comparison must be ordinal, because a culture-aware StartsWith can treat
        /// this zero-width character as matching any string.
        /// </summary>
        public static string RemovePreamble(string response)
        {
            var bom = Encoding.UTF8.GetPreamble();
            var preamble = Encoding.UTF8.GetString(bom, 0, bom.Length);
            if (!string.IsNullOrEmpty(response) && response.StartsWith(preamble, StringComparison.Ordinal))
                return response.Remove(0, preamble.Length);
            return response;
        }

        /// <summary>
        /// Returns the same merged table as GetMergedResultRUDataTables.
        /// </summary>
        public static RUDataTable GetMergedResultTables(DraroTecResponse response)
        {
            return GetMergedResultRUDataTables(response);
        }

        /// <summary>
        /// Returns the same merged table as GetMergedMetadataRUDataTables.
        /// </summary>
        public static RUDataTable GetMergedMetadataTables(DraroTecResponse response)
        {
            return GetMergedMetadataRUDataTables(response);
        }

        /// <summary>
        /// Returns false when the CredentialsUsed row is absent. Otherwise Convert.ToBoolean
        /// accepts "True" or "False" in any case; any other text, including the "" used for a null
        /// value, throws and is ignored, leaving false.
        /// </summary>
        public static bool FindIfCredentialsUsed(RUDataTable metadataTable)
        {
            var return_value = false;

            var credentialsRow = FindMetadataRowByName(metadataTable, "CredentialsUsed");
            if (credentialsRow != null)
            {
                try
                {
                    return_value = Convert.ToBoolean(credentialsRow[1]?.ToString() ?? "");
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            return return_value;
        }

        /// <summary>
        /// Returns 0 when the row is absent, or when its text is empty, is not an integer, or
        /// overflows Int32, because each of those failures is caught.
        /// </summary>
        public static int FindHyperVNamespaceVersion(RUDataTable metadataTable)
        {
            var return_value = 0;

            var namespaceRow = FindMetadataRowByName(metadataTable, "NamespaceVersion");
            if (namespaceRow != null)
            {
                try
                {
                    return_value = Convert.ToInt32(namespaceRow[1]?.ToString() ?? "");
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            return return_value;
        }

        /// <summary>
        /// Returns "" both for a missing row and for a null value, unlike GetMetaDataTableValue,
        /// which returns null for a missing key.
        /// </summary>
        public static string FindMetaDataValue(RUDataTable metadataTable, string key)
        {
            var return_value = "";

            var row = FindMetadataRowByName(metadataTable, key);
            if (row != null)
            {
                try
                {
                    return_value = row[1]?.ToString() ?? "";
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            return return_value;
        }
        /// <summary>
        /// Compares column 0's text to rowName with ordinal, case-sensitive equality and returns
        /// the first match. A null cell counts as "", so a null rowName never matches.
        /// </summary>
        public static RUDataRow FindMetadataRowByName(RUDataTable metadataTable, string rowName)
        {
            foreach (var row in metadataTable.Rows)
            {
                var name = row[0]?.ToString() ?? "";

                if (name == rowName)
                {
                    return row;
                }
            }

            return null;
        }
    }
}
