/*
 * Base class for destinations whose input columns follow the dynamic columns arriving from
 * upstream. Setup calls RemoveThunk and then adds an input column for every dynamic column. Each
 * column is renamed through a column mapping, and when the input uses external metadata, a
 * matching external column is created and typed. Restore removes the mapped columns and clears
 * DynamicColumns. The mapping is loaded on first lookup from a variable or a file, and accepts
 * text, dictionaries, ADO recordsets or datasets. SetupThunk gives an empty input one Boolean
 * column, and AdjustAndLogColumn caps oversize external types and pushes them back to
 * default-length upstream string columns.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using ADODB;
using System.Data;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal abstract class DynamicDestinationComponent : DynamicComponent
        {
            /// <summary>
            /// Names of the component properties that say where the column mapping comes from.
            /// </summary>
            public static class Consts
            {
                public const string IsMappingVariable = "IsMappingVariable";
                public const string Mapping = "Mapping";
            }

            public DynamicDestinationComponent(MainPipe designTimeDataFlowTask, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties dynamicProperties) : base(designTimeDataFlowTask, connections, variableDispenser, events, log, dynamicProperties)
            {
        
            }

            public override void Setup()
            {
                DynamicComponent.ListColumns dynColumns = GetDynamicColumns();
                // When no dynamic columns arrive, nothing is bound and RemoveThunk is not called
                // either.
                if (dynColumns.Count == 0)
                    return;

                RemoveThunk();

                foreach (IDTSOutputColumn100 dynColumn in dynColumns)
                {
                    // AddColumn skips any column whose mapped name is null or empty, so such
                    // columns never become inputs.
                    AddColumn(dynColumn.Name);
                }
            }

        

            /// <summary>
            /// Returns true only when the input was left empty after RemoveThunk and a single
            /// column had to be added. That column is then typed DT_BOOL with zero length,
            /// precision, scale and code page.
            /// </summary>
            public override bool SetupThunk()
            {
                bool dirty = false;
                RemoveThunk();
                if (GetInput().InputColumnCollection.Count == 0)
                {
                    dirty = true;
                    AddColumn(TI.bme(-516239382));
                    SetColumnType(TI.bme(-516239382), DataType.DT_BOOL, 0, 0, 0, 0);
                }
                return dirty;
            }


            /// <summary>
            /// These public overloads route to the protected versions, passing the component's
            /// input from GetInput.
            /// </summary>
            public override void SetColumnType(string objectName, DataType objectType, int objectLength, int objectPrecision, int objectScale, int codePage)
            {
                SetColumnType(GetInput(), objectName, objectType, objectLength, objectPrecision, objectScale, codePage);
            }

            public override void AddColumn(string objectName)
            {
                AddColumn(GetInput(), objectName);
            }

            public override void RemoveColumn(string objectName)
            {
                RemoveColumn(GetInput(), objectName);
            }

            protected override void Restore()
            {
                DynamicComponent.ListColumns dynColumns = GetDynamicColumns();
                if (dynColumns.Count == 0)
                    return;

                IDTSInput100 input = GetInput();

                foreach (IDTSOutputColumn100 dynColumn in dynColumns)
                {
                    // Columns are removed under their mapped names because AddColumn renamed them
                    // on binding; names that map to null or empty were never added and are
                    // skipped.
                    string name = GetMappedColumn(dynColumn.Name);
                    if (!string.IsNullOrEmpty(name))
                    {
                        RemoveColumn(name);
                        WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P, input.Name, name));
                    }
                }

                DynamicColumns = null;
            }


            /// <summary>
            /// Caps external column types at the limits handled below and logs the result. If the
            /// upstream output column is still a DT_WSTR at DynamicComponent's default length, the
            /// upstream owner is asked to retype it to the external type.
            /// </summary>
            protected void AdjustAndLogColumn(string table, IDTSOutputColumn100 output, IDTSExternalMetadataColumn100 external)
            {
                switch (external.DataType)
                {
                    case DataType.DT_WSTR:
                        // Unicode strings longer than 4000 become DT_NTEXT and ANSI strings longer
                        // than 8000 become DT_TEXT, with length reset to 0; for example DT_WSTR of
                        // length 5000 becomes DT_NTEXT with length 0.
                        if (external.Length > 4000)
                        {
                            external.DataType = DataType.DT_NTEXT;
                            external.Length = 0;
                        }
                        break;
                    case DataType.DT_STR:
                        if (external.Length > 8000)
                        {
                            external.DataType = DataType.DT_TEXT;
                            external.Length = 0;
                        }
                        break;
                    case DataType.DT_NUMERIC:
                        // A numeric precision above 38 falls back to 18 and a scale above 38 falls
                        // back to 0.
                        if (external.Precision > 38)
                            external.Precision = 18;
                        if (external.Scale > 38)
                            external.Scale = 0;
                        break;
                }

                WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicCol_8P, TI.bme(-516184508), table, external.Name, 
                    external.DataType, external.Length, external.Precision, external.Scale, external.CodePage));

                // Any other upstream type or length is taken as already decided and keeps its
                // setting.
                if (output.DataType == DataType.DT_WSTR && output.Length == DynamicComponent.Consts.DefaultColumnLen)
                {
                    // The upstream component that owns the output column is stored as the value of
                    // a custom property on that column, and the retype call goes to it.
                    DynamicComponent dynamicComponent = (DynamicComponent)output.CustomPropertyCollection[TI.bme(-516242987)].Value;

                    int objectLength = external.Length;
                    int objectPrecision = external.Precision;
                    int objectScale = external.Scale;

                    // clear properties that don't apply for this type

                    switch (external.DataType)
                    {
                        // Fixed-size types drop length, precision and scale; strings, text and
                        // bytes keep only length; date and time types keep only scale; currency
                        // and decimals keep precision and scale. For example, DT_NUMERIC with
                        // length 16, precision 18 and scale 4 passes 0, 18 and 4. Types not listed
                        // pass all three values unchanged.
                        case DataType.DT_I2:
                        case DataType.DT_I4:
                        case DataType.DT_R4:
                        case DataType.DT_R8:
                        case DataType.DT_BOOL:
                        case DataType.DT_I1:
                        case DataType.DT_UI1:
                        case DataType.DT_UI2:
                        case DataType.DT_UI4:
                        case DataType.DT_I8:
                        case DataType.DT_UI8:
                        case DataType.DT_GUID:
                        case DataType.DT_DBDATE:
                            objectLength = 0;
                            objectPrecision = 0;
                            objectScale = 0;
                            break;
                        case DataType.DT_BYTES:
                        case DataType.DT_STR:
                        case DataType.DT_WSTR:
                        case DataType.DT_TEXT:
                        case DataType.DT_NTEXT:
                            objectPrecision = 0;
                            objectScale = 0;
                            break;
                        case DataType.DT_DATE:
                        case DataType.DT_FILETIME:
                        case DataType.DT_DBTIMESTAMP:
                        case DataType.DT_DBTIME2:
                        case DataType.DT_DBTIMESTAMPOFFSET:
                        case DataType.DT_DBTIMESTAMP2:
                            objectLength = 0;
                            objectPrecision = 0;
                            break;
                        case DataType.DT_CY:
                        case DataType.DT_DECIMAL:
                        case DataType.DT_NUMERIC:
                            objectLength = 0;
                            break;
                    }

                    dynamicComponent.SetColumnType(output.Name, external.DataType, objectLength, objectPrecision, objectScale, external.CodePage);
                }
            }

            /// <summary>
            /// Writes the type onto the external metadata column found by the mapped name. Nothing
            /// happens when the mapping is empty or the input does not use external metadata, and
            /// the input column itself is not retyped here.
            /// </summary>
            protected virtual void SetColumnType(IDTSInput100 input, string objectName, DataType objectType, int objectLength, int objectPrecision, int objectScale, int codePage)
            {
                string name = GetMappedColumn(objectName);
                if (string.IsNullOrEmpty(name))
                    return;

                if (input.ExternalMetadataColumnCollection.IsUsed)
                {
                    IDTSExternalMetadataColumn100 col = input.ExternalMetadataColumnCollection[name];
                    col.DataType = objectType;
                    col.Length = objectLength;
                    col.Precision = objectPrecision;
                    col.Scale = objectScale;
                    col.CodePage = codePage;
                }
            }

            /// <summary>
            /// Binds the upstream dynamic column named objectName to this input under its mapped
            /// name. objectName must be the original dynamic name, because it is used to look up
            /// the upstream column.
            /// </summary>
            protected virtual void AddColumn(IDTSInput100 input, string objectName)
            {
                string name = GetMappedColumn(objectName);
                if (string.IsNullOrEmpty(name))
                    return;

                IDTSOutputColumn100 outputCol = GetDynamicColumns(input.ID).Get(objectName);
                // Read-only usage suffices because a destination only consumes the value.
                IDTSInputColumn100 col = UseDynamicColumn(outputCol, input, DTSUsageType.UT_READONLY);
                col.Name = name;

                if (input.ExternalMetadataColumnCollection.IsUsed)
                {
                    //
                    // create external metadata column
                    //
                    IDTSExternalMetadataColumn100 externalCol = input.ExternalMetadataColumnCollection.New();
                    // The external column takes the mapped name so that SetColumnType, which maps
                    // objectName again, finds it.
                    externalCol.Name = name;

                    // link input column to external metadata
                    col.ExternalMetadataColumnID = externalCol.ID;

                    //
                    // set data types
                    //
                    SetColumnType(input, objectName, outputCol.DataType, outputCol.Length, outputCol.Precision, outputCol.Scale, outputCol.CodePage);
                }
            }

            /// <summary>
            /// objectName here is the input column name, which is already mapped. A linked external
            /// metadata column, shown by a nonzero ID, is removed before the input column.
            /// </summary>
            protected virtual void RemoveColumn(IDTSInput100 input, string objectName)
            {
                IDTSInputColumn100 col = input.InputColumnCollection[objectName];
                if (col.ExternalMetadataColumnID != 0)
                {
                    input.ExternalMetadataColumnCollection.RemoveObjectByID(col.ExternalMetadataColumnID);
                }
                input.InputColumnCollection.RemoveObjectByID(col.ID);
            }

            /// <summary>
            /// Returns the mapped name, or objectName unchanged when the mapping has no entry; a
            /// null or empty result tells callers not to bind the column. With a mapping
            /// CustId=CustomerID, custid maps to CustomerID, while OrderDate passes through.
            /// </summary>
            protected virtual string GetMappedColumn(string objectName)
            {
                string name = objectName;
                // The mapping is loaded under the shared g_syncRoot lock on the first lookup and
                // then cached in this instance for later calls.
                if (_cachedMapping == null)
                {
                    lock (g_syncRoot)
                    {
                        _cachedMapping = LoadColumnMapping();
                    }
                }
                if (_cachedMapping.Contains(objectName))
                    name = (string)_cachedMapping[objectName];
                return name;
            }

            /// <summary>
            /// Maps each input column name, compared case-insensitively, to the name of its linked
            /// external metadata column, or to null when there is no link or external metadata is
            /// unused. It then logs the count and the names.
            /// </summary>
            protected Hashtable GetExistingColumns(IDTSInput100 input)
            {
                Hashtable existing = new Hashtable(StringComparer.OrdinalIgnoreCase);
                IDTSInputColumnCollection100 inputColumns = input.InputColumnCollection;
                IDTSExternalMetadataColumnCollection100 externalColumns = input.ExternalMetadataColumnCollection;

                foreach (IDTSInputColumn100 column in inputColumns)
                {
                    string externalName = null;
                    if (column.ExternalMetadataColumnID != 0 && externalColumns.IsUsed)
                    {
                        externalName = externalColumns.GetObjectByID(column.ExternalMetadataColumnID).Name;
                    }
                    existing[column.Name] = externalName;
                }

                WriteLog(string.Format(Res.DataFlowTaskPlus.LogStaticCols_2P, existing.Count,
                    string.Join(TI.bme(-516175005), (string[])new ArrayList(existing.Keys).ToArray(typeof(string)))));
                return existing;
            }

            /// <summary>
            /// Null until GetMappedColumn first loads it.
            /// </summary>
            private Hashtable _cachedMapping = null;

            /// <summary>
            /// Loads column mappings
            /// </summary>
            /// <returns>Hastable with mappings</returns>
            private Hashtable LoadColumnMapping()
            {
                // If no source is configured, this empty table is returned, so every name maps to
                // itself.
                Hashtable mappings = new Hashtable(StringComparer.OrdinalIgnoreCase);
                object mapping = null;

                // check whether mapping is sent from a variable
                bool isMappingVariable = (bool)GetProperty(Consts.IsMappingVariable);
                // IsMappingVariable decides whether the Mapping property names a variable, whose
                // value is used as is, or a file connection, whose whole text is read.
                if (isMappingVariable)
                {
                    mapping = GetVariable((string)GetProperty(Consts.Mapping));
                }
                else
                {
                    string fileName = (string)GetProperty(Consts.Mapping);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        mapping = File.ReadAllText(GetFileConnection(fileName));
                    }
                }

                if (mapping == null)
                    return mappings;

                if (mapping is string)
                {
                    // Text sources are parsed as key-value pairs by Utils.LoadSimpleKeyValueList,
                    // and the table it returns replaces the one created above.
                    mappings = Utils.LoadSimpleKeyValueList((string)mapping);
                }
                else if (mapping is IDictionary)
                {
                    // A generic Dictionary<string,string> also implements IDictionary, so it is
                    // copied by this branch with case-insensitive keys before the generic branch
                    // is reached.
                    mappings = new Hashtable((IDictionary)mapping, StringComparer.OrdinalIgnoreCase);
                }
                else if (mapping is IDictionary<string, string>)
                {
                    foreach (KeyValuePair<string, string> kvp in (IDictionary<string, string>)mapping)
                    {
                        mappings[kvp.Key] = kvp.Value;
                    }
                }
                else if (mapping is Recordset)
                {
                    Recordset rs = (Recordset)mapping;
                    // Recordset and DataSet sources need at least two columns: the first holds the
                    // source name and the second the target, and a DBNull target becomes a null
                    // mapping.
                    if (rs.Fields.Count < 2)
                        throw new ApplicationException(string.Format(
                            Res.DataFlowTaskPlus.InvalidParameter_4P,
                            ComponentMetaData.Name,
                            TI.bme(-516242237), 
                            TI.bme(-516242208),
                            rs.Fields.Count));
                    // This test is true unless both BOF and EOF are set, that is, unless the
                    // recordset is empty; a non-empty recordset is rewound so reading starts at
                    // the first row.
                    if (!rs.BOF || !rs.EOF)
                        rs.MoveFirst();
                    while (!rs.EOF)
                    {
                        string sourceName = Convert.ToString(rs.Fields[0].Value);
                        object targetNameO = rs.Fields[1].Value;
                        mappings[sourceName] = Utils.IsDbNull(targetNameO) ? null : Convert.ToString(targetNameO);
                        rs.MoveNext();
                    }
                }
                else if (mapping is DataSet)
                {
                    // Only the first table of the DataSet is read.
                    DataTable dt = ((DataSet)mapping).Tables[0];
                    if (dt.Columns.Count < 2)
                        throw new ApplicationException(string.Format(
                            Res.DataFlowTaskPlus.InvalidParameter_4P,
                            ComponentMetaData.Name,
                            TI.bme(-516242275),
                            TI.bme(-516242208),
                            dt.Columns.Count));
                    int rowCount = dt.Rows.Count;
                    for(int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                    {
                        DataRow row = dt.Rows[rowIndex];
                        object targetNameO = row[1];
                        mappings[row[0]] = (Utils.IsDbNull(targetNameO) ? null : Convert.ToString(targetNameO));
                    }
                }
                else
                {
                    // Any other value type is rejected with an exception naming the component, the
                    // Mapping property and the value.
                    throw new ApplicationException(string.Format(
                        Res.DataFlowTaskPlus.InvalidParameter_4P,
                        ComponentMetaData.Name,
                        Consts.Mapping,
                        TI.bme(-516242507),
                        mapping.ToString()));
                }

                // Each loaded pair is logged on its own line.
                if (mappings.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (DictionaryEntry de in mappings)
                    {
                        sb.Append(string.Format(TI.bme(-516242318), Environment.NewLine, de.Key, de.Value));
                    }
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogLoadedMapping_1P, sb.ToString()));
                }

                // remove columns that don't have any mapping
                ArrayList keys = new ArrayList(mappings.Values);
                // Each non-empty target name that is not itself a key is added with an empty
                // mapping, so a column that arrives under a target name is not bound a second
                // time; for example, {A: B} becomes {A: B, B: ""}. The values are copied into a
                // list first because the loop adds keys to the table.
                foreach (string key in keys)
                {
                    if (!string.IsNullOrEmpty(key) && !mappings.Contains(key))
                    {
                        mappings[key] = string.Empty;
                    }
                }

                return mappings;
            }
        }
    }
}
