/*
 * Lists the tables and the result columns of a data source for the design-time editors, given an
 * SSIS connection manager. GetTables picks one of two paths by the manager's creation name. OLEDB
 * and ADO managers reuse a non-public table lister of the stock table combo box, reached through
 * reflection. ADO.NET managers read the provider's "tables" schema and build quoted names.
 * GetColumns runs a query through an SsisConnection and turns each result column into a Column,
 * with sizes filled in from pipeline defaults.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataTransformationServices.Controls;
using WelreRio.ODBC;
using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

namespace WelreRio.SqlServer.SSIS
{
    class DatabaseInfo
    {
        /// <summary>
        /// Describes one result column in pipeline terms; GetColumns fills every field, taking the
        /// ones the query can't supply from defaults.
        /// </summary>
        public struct Column
        {
            public string Name;
            public DataType DataType;
            public int Length;
            public int Precision;
            public int Scale;
            public int CodePage;
        }

        /// <summary>
        /// Returns TableInfo entries. In the ADO.NET path an error is shown to the user and the
        /// list gathered so far is returned; in the OLEDB/ADO path errors propagate; any other
        /// creation name throws.
        /// </summary>
        public static ArrayList GetTables(ConnectionManager manager, IServiceProvider sp)
        {
            ArrayList arrTables = null;

            String connType = manager.CreationName;

            if (connType == "OLEDB" || connType == "ADO")
            {
                DataSourceConnection conn = PipelineUtils.GetActiveConnection(manager, sp);
                ComboBoxWithTables cbTables = new ComboBoxWithTables();
                // GetTableInfos is non-public, so it is reached by reflection on a throwaway combo
                // box, passing the active connection and the manager's name.
                arrTables =
                    (ArrayList)cbTables.GetType().InvokeMember("GetTableInfos",
                        BindingFlags.NonPublic | BindingFlags.Instance |
                        BindingFlags.InvokeMethod, null, cbTables,
                        new object[] {
                            conn,
                            manager.Name
                        });
            }
            else if (connType.StartsWith("ADO.NET"))
            {
                arrTables = new ArrayList();

                DbConnection conn = (DbConnection)manager.AcquireConnection(null);
                try
                {
                    // Double quotes are the default; for ODBC the driver's own quote character
                    // replaces both ends.
                    String qtb = "\"";
                    String qte = "\"";
                    if (conn is OdbcConnection)
                        qtb = qte = OdbcBulkCopy.GetQuoteChar((OdbcConnection)conn);

                    DataTable dsTables = conn.GetSchema("tables");
                    foreach (DataRow r in dsTables.Rows)
                    {
                        // Column 3 of a schema row is read as the object type, upper-cased, so
                        // only plain tables are listed and views and other objects are skipped.
                        String tableSchem = ((String)r[3]).ToUpper();
                        if (tableSchem != "TABLE" && tableSchem != "BASE TABLE")
                            continue;

                        string str = string.Empty;
                        // Column 1 is the schema and column 2 the name; with schema dbo and table
                        // Orders this gives "dbo"."Orders", while a null or empty schema gives
                        // just "Orders".
                        if (!(r[1] is DBNull) && !string.IsNullOrEmpty((string)r[1]))
                            str = string.Format("{0}{1}{2}.", qtb, r[1], qte);
                        str += string.Format("{0}{1}{2}", qtb, r[2], qte);

                        TableInfo ti;
                        ti.name = str;
                        ti.objectType = TableInfoObjectType.Table;
                        arrTables.Add(ti);
                    }
                }
                catch (Exception ex)
                {
                    UtilsUI.ShowException(ex);
                }
                finally
                {
                    // Runs after both success and failure, so the connection taken from the
                    // manager is always handed back.
                    manager.ReleaseConnection(conn);
                }
            }
            else
                throw new Exception("Unhandled connection type.");

            return arrTables;
        }

        /// <summary>
        /// When isSourceTable is true, source is a table name and is wrapped as SELECT * ... WHERE
        /// 'A' = 'B', a condition that is never true, so the query returns the column layout
        /// without any rows. Otherwise source is run as given. The result is keyed and sorted by
        /// column name.
        /// </summary>
        public static SortedList GetColumns(ConnectionManager manager, IServiceProvider sp,
            bool isSourceTable, string source)
        {
            SortedList arrColumns = new SortedList();

            // Get columns info
            if (isSourceTable)
                source = String.Format("SELECT * FROM {0} WHERE 'A' = 'B'", source);

            try
            {
                using (SsisConnection conn = new SsisConnection())
                {
                    conn.ConnectionManager = manager;
                    // If Init fails, nothing is read and an empty list is returned.
                    if (conn.Init(false))
                    {
                        DataTable schemaTable = conn.ExecuteQueryMultiT(source, null, true);
                        int colCount = schemaTable.Columns.Count;
                        for (int n = 0; n < colCount; n++)
                        {
                            DataColumn row = schemaTable.Columns[n];

                            Column col;
                            col.Name = row.ColumnName;
                            // PipelineComponent's non-public static DataRecordTypeToBufferType is
                            // called by reflection to map the .NET column type to a pipeline
                            // DataType.
                            col.DataType = (DataType)typeof(PipelineComponent).InvokeMember("DataRecordTypeToBufferType", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, new object[] { row.DataType });
                            col.Length = row.MaxLength;
                            // A MaxLength of -1 means the length is not known, so the data type's
                            // default length is used instead.
                            if (col.Length == -1)
                                col.Length = ControlUtils.GetDefaultDataTypeLength(col.DataType);
                            col.Precision = ControlUtils.GetDefaultPrecision(col.DataType);
                            col.Scale = ControlUtils.GetDefaultScale(col.DataType);
                            col.CodePage = ControlUtils.GetDefaultCodePage(col.DataType, schemaTable.Locale.LCID);

                            // SortedList.Add throws on a repeated column name; the catch below
                            // then shows the error, and the columns added before it are returned.
                            arrColumns.Add(col.Name, col);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }

            return arrColumns;
        }
    }
}
