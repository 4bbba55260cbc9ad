using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Res;
using WelreRio.SqlServer.SSIS.Attributes;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Forms;
using System.Data;
#if !SQL2012
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Common;
#endif
using ADODB;

namespace WelreRio.SqlServer.SSIS
{
	#region DataFlowTaskPlus

	public partial class DataFlowTaskPlus : IDataFlowTaskPlus, IDTSTaskInit100, IDTSComponentPersist100, IDTSTask100, MainPipe, IDTSPipeline100, IDTSObjectModel100, IDTSHasInternalProperties100, ISupportErrorInfo
	{
        #region Dynamic transform base

        internal abstract class DynamicTransformComponent : DynamicComponent
        {
            public static class Consts
            {
                public const string ColConfigVariable = "ColumnConfigurationVariable";
                public const string ConfigInputCol = "InputColumn";
            }

            // Loaded configuration rows.
            Hashtable[] configuration;

            public DynamicTransformComponent(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 varDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties initProps) : base(pipe, connections, varDispenser, events, log, initProps)
            { }

            #region Component overrides

            public override bool SetupThunk()
            {
                RemoveThunk();
                return false;
            }

            public override void SetColumnType(string columnName, DataType dataType, int length, int precision, int scale, int codePage)
            {
                GetOutput().OutputColumnCollection[columnName].SetDataTypeProperties(dataType, length, precision, scale, codePage);

                IDTSOutputColumn100 dynamicCol = GetDynamicColumns().Find(columnName);
                if (dynamicCol != null && dynamicCol.DataType == DataType.DT_WSTR && dynamicCol.Length == DynamicComponent.Consts.DefaultColumnLen)
                    ((DynamicComponent)dynamicCol.CustomPropertyCollection[Column_MetadataProperty].Value).SetColumnType(columnName, dataType, length, precision, scale, codePage);
            }

            #endregion

            #region Configuration

            public static bool IsValueTrue(object value)
            {
                bool result = false;
                if (value != null)
                {
                    string text = value.ToString();
                    result = text.Equals(DataFlowDynamicComponent.TrueValue) || text.Equals(DataFlowDynamicComponent.TrueNumber);
                }
                return result;
            }

            /// <summary>
            /// Get configuration rows stored in the variable named by the property.
            /// </summary>
            /// <param name="propertyName">Property holding the variable name.</param>
            /// <returns>Configuration rows.</returns>
            protected Hashtable[] GetConfiguration(string propertyName)
            {
                if (configuration == null)
                {
                    lock (DynamicComponent.g_syncRoot)
                    {
                        configuration = LoadConfiguration(propertyName);
                    }
                }
                return configuration;
            }

            Hashtable[] LoadConfiguration(string propertyName)
            {
                ArrayList rows = new ArrayList();

                string variableName = (string)GetProperty(propertyName);
                if (string.IsNullOrEmpty(variableName))
                    return new Hashtable[0];

                object value = GetVariable(variableName);
                if (value == null)
                    return new Hashtable[0];

                if (value is ICollection)
                {
                    rows = new ArrayList((ICollection)value);
                }
                else if (value is Recordset)
                {
                    Recordset recordset = (Recordset)value;
                    if (!(recordset.BOF && recordset.EOF))
                        recordset.MoveFirst();

                    while (!recordset.EOF)
                    {
                        Hashtable row = new Hashtable(StringComparer.OrdinalIgnoreCase);
                        foreach (Field field in recordset.Fields)
                        {
                            string fieldValue = TrimValue(field.Value);
                            if (!string.IsNullOrEmpty(fieldValue))
                                row[field.Name] = fieldValue;
                        }
                        rows.Add(row);
                        recordset.MoveNext();
                    }
                }
                else if (value is DataSet)
                {
                    DataTable table = ((DataSet)value).Tables[0];
                    int count = table.Rows.Count;
                    for (int i = 0; i < count; i++)
                    {
                        DataRow dataRow = table.Rows[i];
                        Hashtable row = new Hashtable(StringComparer.OrdinalIgnoreCase);
                        foreach (DataColumn column in table.Columns)
                        {
                            string fieldValue = TrimValue(dataRow[column]);
                            if (!string.IsNullOrEmpty(fieldValue))
                                row[column.ColumnName] = fieldValue;
                        }
                        rows.Add(row);
                    }
                }
                else
                {
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, variableName, Res.DataFlowTask.InvalidType, value.ToString()));
                }

                Hashtable[] result = (Hashtable[])rows.ToArray(typeof(Hashtable));

                WriteLog(string.Format(Res.DataFlowTaskPlus.LogLoadedConfig_1P, variableName));
                foreach (Hashtable row in result)
                {
                    string line = string.Empty;
                    foreach (DictionaryEntry entry in row)
                        line += string.Format(DataFlowDynamicComponent.ConfigEntryFormat, entry.Key, entry.Value);

                    WriteLog(line);
                }

                return result;
            }

            /// <summary>
            /// Get column configuration rows keyed by input column name.
            /// </summary>
            protected Hashtable GetColumnConfiguration()
            {
                Hashtable result = new Hashtable(StringComparer.OrdinalIgnoreCase);
                foreach (Hashtable row in GetConfiguration(Consts.ColConfigVariable))
                {
                    string columnName = TrimValue(row[Consts.ConfigInputCol]);
                    if (!string.IsNullOrEmpty(columnName))
                        result[columnName] = row;
                }
                return result;
            }

            string TrimValue(object value)
            {
                if (value == null)
                    return null;

                return value.ToString().Trim();
            }

            protected object GetConfiguration(Hashtable row, string key)
            {
                object value = row[key];
                if (value is string && string.IsNullOrEmpty((string)value))
                    value = null;

                if (value == null)
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, key, Res.DataFlowTask.MissingProperty, DataFlowDynamicComponent.None));

                return value;
            }

            #endregion
        }

        #endregion

        #region Built-in transforms

        internal sealed class DynamicUnionAll : DynamicTransformComponent
        {
            public const string Clsid = "{190DA0CA-EB43-4D46-A47C-FAD498103565}";

            public DynamicUnionAll(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 varDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties initProps) : base(pipe, connections, varDispenser, events, log, initProps)
            { }

            #region Component overrides

            /// <summary>
            /// Setup component.
            /// </summary>
            public override void Setup()
            {
                RemoveThunk();

                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    if (input.Dangling)
                        continue;

                    SetupColumns(input);
                }
            }

            public override bool SetupThunk()
            {
                bool bAddedTempCol = false;
                base.SetupThunk();

                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    if (input.Dangling)
                        continue;

                    if (SetupThunk(input))
                        bAddedTempCol = true;
                }

                return bAddedTempCol;
            }

            protected override void Restore()
            {
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    if (input.Dangling)
                        continue;

                    RestoreColumns(input);
                }
            }

            #endregion

            #region Dynamic column handling

            public override void AddColumn(string columnName)
            {
            }

            public override void RemoveColumn(string columnName)
            {
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    if (input.Dangling)
                        continue;

                    RemoveColumn(input, columnName);
                }
            }

            #endregion

            #region Dynamic column helpers

            void SetupColumns(IDTSInput100 input)
            {
                DynamicComponent.ListColumns dynamicCols = GetDynamicColumns(input.ID);
                if (dynamicCols.Count == 0)
                    return;

                foreach (IDTSOutputColumn100 outCol in dynamicCols)
                    CloneInputColumn(input, outCol);
            }

            bool SetupThunk(IDTSInput100 input)
            {
                bool bAddedTempCol = false;
                if (input.InputColumnCollection.Count == 0)
                {
                    bAddedTempCol = true;

                    // Use temp
                    IDTSOutputColumn100 outTempCol = GetDynamicColumns(input.ID).Get(TEMP_COL);
                    CloneInputColumn(input, outTempCol);
                }
                return bAddedTempCol;
            }

            void RestoreColumns(IDTSInput100 input)
            {
                DynamicComponent.ListColumns dynamicCols = GetDynamicColumns(input.ID);
                if (dynamicCols.Count == 0)
                    return;

                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 inCol = input.InputColumnCollection[i];
                    if (dynamicCols.Exists(inCol.Name))
                        RemoveColumn(input, inCol.Name);
                }
            }

            void CloneInputColumn(IDTSInput100 input, IDTSOutputColumn100 dynamicCol)
            {
                IDTSOutput100 output = GetOutput();
                if (output == null)
                    return;

                IDTSOutputColumn100 outCol = null;
                try
                {
                    outCol = output.OutputColumnCollection[dynamicCol.Name];
                }
                catch
                {
                    // Only the first input creates the output columns.
                    if (input.ID != ComponentMetaData.InputCollection[0].ID)
                        return;

                    outCol = output.OutputColumnCollection.New();
                    outCol.Name = dynamicCol.Name;
                    outCol.SetDataTypeProperties(dynamicCol.DataType, dynamicCol.Length, dynamicCol.Precision, dynamicCol.Scale, dynamicCol.CodePage);

                    DynamicComponent.ListColumns cols = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                    if (cols == null)
                    {
                        cols = new DynamicComponent.ListColumns();
                        DynamicColumns[output.ID] = cols;
                    }
                    cols.Add(outCol);

                    OnColumnAdded(output.Name, outCol);
                }

                IDTSCustomProperty100 custProp = UseDynamicColumn(dynamicCol, input, DTSUsageType.UT_READONLY).CustomPropertyCollection.New();
                custProp.Name = PASSTHROUGH_COLUMN_ID;
                custProp.Value = outCol.ID;
            }

            void RemoveColumn(IDTSInput100 input, string columnName)
            {
                try
                {
                    IDTSInputColumn100 inCol = input.InputColumnCollection[columnName];

                    int outColID = (int)inCol.CustomPropertyCollection[PASSTHROUGH_COLUMN_ID].Value;
                    
                    input.InputColumnCollection.RemoveObjectByID(inCol.ID);

                    // The first input will clone the output columns so remove the output columns.
                    if (input.ID == ComponentMetaData.InputCollection[0].ID)
                    {
                        IDTSOutput100 output = GetOutput();
                        if (output != null || outColID != 0)
                            output.OutputColumnCollection.RemoveObjectByID(outColID);
                    }

                }
                catch { }
            }

            #endregion
        }
        
		#endregion

		#region Dynamic transforms 

		#region DynamicTermLookup

		internal sealed partial class DynamicTermLookup : DynamicTransformComponent
		{
			internal static class Consts
			{
				public const string LookupColVariable = "LookupColumnVariable";
				public const string RefTableVariable = "ReferenceTableVariable";
				public const string RefColVariable = "ReferenceColumnVariable";
			}

			public DynamicTermLookup(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 varDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties initProps) : base(pipe, connections, varDispenser, events, log, initProps)
			{ }

			#region Component overrides

			/// <summary>
			/// Setup component.
			/// </summary>
			public override void Setup()
			{
				DynamicComponent.ListColumns dynamicCols = GetDynamicColumns();

				if (dynamicCols.Count == 0)
					return;

				RemoveThunk();

                string s_col = Convert.ToString(GetVariable((string)GetProperty(Consts.LookupColVariable)));
                string t_q = Convert.ToString(GetVariable((string)GetProperty(Consts.RefTableVariable)));
                masterLexisColumn = Convert.ToString(ComponentMetaData.CustomPropertyCollection[Component_ReferenceTableVarName].Value);
                ComponentMetaData.CustomPropertyCollection[Component_ReferenceTableVarName].Value = t_q;
                string t_col = Convert.ToString(GetVariable((string)GetProperty(Consts.RefColVariable)));
                optionsText = Convert.ToString(ComponentMetaData.CustomPropertyCollection[Component_ReferenceColumnName].Value);
                ComponentMetaData.CustomPropertyCollection[Component_ReferenceColumnName].Value = t_col;

                foreach (IDTSOutputColumn100 outCol in dynamicCols)
                {
                    IDTSInputColumn100 inCol = CreateInputColumn(outCol);
                    if (outCol.Name.Equals(s_col, StringComparison.OrdinalIgnoreCase))
                        inCol.CustomPropertyCollection[PASSTHROUGH_JOIN_PARAM].Value = (int) 2;
                    CloneOutputColumn(inCol);
                }
			}

			public override bool SetupThunk()
			{
				bool bAddedTempCol = false;
				base.SetupThunk();

				if (GetInput().InputColumnCollection.Count == 0)
				{
					bAddedTempCol = true;
					AddColumn(TEMP_COL);
				}
				return bAddedTempCol;
			}

			protected override void Restore()
			{
				DynamicComponent.ListColumns dynamicCols = GetDynamicColumns();
				if (dynamicCols.Count == 0)
					return;

                ComponentMetaData.CustomPropertyCollection[Component_ReferenceTableVarName].Value = masterLexisColumn;
                ComponentMetaData.CustomPropertyCollection[Component_ReferenceColumnName].Value = optionsText;

                IDTSInput100 input = GetInput();
				
				for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
				{
					IDTSInputColumn100 inCol = input.InputColumnCollection[i];

					if (dynamicCols.Exists(inCol.Name))
						RemoveColumn(inCol.Name);
				}
			}

			#endregion

			#region Dynamic column handling

			/// <summary>
			/// Add column to component.
			/// NOTE: Column structure is pointless in the lookup since it is Unicode only.
			/// </summary>
			/// <param name="columnName">Column name.</param>
			public override void AddColumn(string columnName)
			{
				IDTSOutputColumn100 outCol = GetDynamicColumns().Get(columnName);

                // Allow source column to be reference
				((DynamicComponent)outCol.CustomPropertyCollection[Column_MetadataProperty].Value).SetColumnType(columnName, DataType.DT_WSTR, DynamicComponent.Consts.DefaultColumnLen, 0, 0, 0); 
				
				IDTSInputColumn100 inCol = CreateInputColumn(outCol);
                inCol.CustomPropertyCollection[PASSTHROUGH_JOIN_PARAM].Value = (int) 2;
				CloneOutputColumn(inCol);
			}

            public override void RemoveColumn(string columnName)
            {
                IDTSInput100 input = GetInput();

                IDTSInputColumn100 inCol = input.InputColumnCollection[columnName];

                int join_param = Convert.ToInt32(inCol.CustomPropertyCollection[PASSTHROUGH_JOIN_PARAM].Value);

                if (join_param != 1)
                {
                    IDTSOutput100 output = GetOutput();
                    IDTSOutputColumn100 outCol = output.OutputColumnCollection[columnName];
                    output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
                }

                input.InputColumnCollection.RemoveObjectByID(inCol.ID);
            }

			#endregion

			#region Auxiliary

			IDTSInputColumn100 CreateInputColumn(IDTSOutputColumn100 outCol)
			{
				IDTSInputColumn100 inCol = UseDynamicColumn(outCol);
                IDTSCustomProperty100 custProp = inCol.CustomPropertyCollection.New();
                custProp.Name = PASSTHROUGH_JOIN_PARAM;
                custProp.Value = (int) 0;
				return inCol;
			}

			IDTSOutputColumn100 CloneOutputColumn(IDTSInputColumn100 inCol)
			{
				IDTSOutput100 output = GetOutput();
				IDTSOutputColumn100 outCol = output.OutputColumnCollection.New();
				outCol.Name = inCol.Name;

				outCol.SetDataTypeProperties(inCol.DataType, inCol.Length, inCol.Precision, inCol.Scale, inCol.CodePage);
                
                IDTSCustomProperty100 custProp = outCol.CustomPropertyCollection.New();
                custProp.Name = PASSTHROUGH_COLUMN_ID;
                custProp.Value = inCol.LineageID;

				DynamicComponent.ListColumns cols = (DynamicComponent.ListColumns)DynamicColumns[output.ID];

				if (cols == null)
				{
					cols = new DynamicComponent.ListColumns();
					DynamicColumns[output.ID] = cols;
				}
				cols.Add(outCol);

				OnColumnAdded(output.Name, outCol);

				return outCol;
			}

			#endregion
		}

		#endregion

		#region DynamicUnpivot

		internal sealed class DynamicUnpivot : DynamicTransformComponent
		{
			#region Class props

			public const string Clsid = "{69E6B4F1-5C46-4E29-BA44-8F354FB954F5}";

			internal static class Consts
			{
				public const string PivotColVariable = "PivotColumnVariable";
				public const string DestColVariable = "DestinationColumnVariable";
				public const string PivotKeysVariable = "PivotKeysVariable";
			}

			#endregion

			public DynamicUnpivot(MainPipe pipe, IDTSConnections100 connections,IDTSVariableDispenser100 varDispenser,IDTSComponentEvents100 events,IDTSLogging100 log, DynamicComponentProperties initProps) : base(pipe, connections, varDispenser,events,log, initProps)
			{ }

			#region Component overrides

			/// <summary>
			/// Setup component.
			/// </summary>
			public override void Setup()
			{
                DynamicComponent.ListColumns dynamicCols = GetDynamicColumns();

                if (dynamicCols.Count == 0)
					return;

				RemoveThunk();

                string pivotCol = Convert.ToString(GetVariable((string)GetProperty(Consts.PivotColVariable)));
			    if (string.IsNullOrEmpty(pivotCol))
					throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, Consts.PivotColVariable, Res.DataFlowTask.MissingProperty, DataFlowDynamicComponent.None));

				string destCol = Convert.ToString(GetVariable((string)GetProperty(Consts.DestColVariable)));
				if (string.IsNullOrEmpty(destCol))
					throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, Consts.DestColVariable, Res.DataFlowTask.MissingProperty, DataFlowDynamicComponent.None));

                string pivotColVariable = (string)GetProperty(Consts.PivotKeysVariable);
				string[] pivotValues = Convert.ToString(GetVariable(pivotColVariable)).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				if (pivotValues.Length == 0)
					throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, Consts.PivotKeysVariable, Res.DataFlowTask.MissingProperty, Res.DataFlowTask.ReadWriteVariable));

                
				IDTSInput100 input = GetInput();
				IDTSOutput100 output = GetOutput();

                // Go through all inputs
                foreach (IDTSOutputColumn100 dynamicCol in dynamicCols)
                {
                    // Fixed columns
                    if (!Array.Exists<string>(pivotValues, delegate(string s) { return s.Trim().Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase); }))
					{
					    IDTSInputColumn100 inCol = CreateInputColumn(dynamicCol);

						IDTSOutputColumn100 outCol = CreateOutputColumn(inCol.Name);
						outCol.SetDataTypeProperties(inCol.DataType, inCol.Length, inCol.Precision, inCol.Scale, inCol.CodePage);

						inCol.CustomPropertyCollection[PASSTHROUGH_COLUMN_ID].Value = outCol.ID;

						OnColumnAdded(output.Name, outCol);
					}
				}

				// Create pivot colum
				IDTSOutputColumn100 pivotOutCol = CreateOutputColumn(pivotCol);
				// Pivot columns are Unicode and this will be a pass through.
				pivotOutCol.SetDataTypeProperties(DataType.DT_WSTR, 250, 0, 0, 0);
                pivotOutCol.CustomPropertyCollection[PASSTHROUGH_VALUE_COLUMN].Value = true;
				OnColumnAdded(output.Name, pivotOutCol);

				// Create the destination columns the data will be piped to!
				IDTSOutputColumn100 destOutput = null;
				foreach (IDTSOutputColumn100 dynamicCol in dynamicCols)
				{
                    // We change the names so go through the compiled columns
					if (Array.Exists<string>(pivotValues, delegate(string s) { return s.Trim().Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase); }))
					{
						IDTSInputColumn100 inCol = CreateInputColumn(dynamicCol);
                        inCol.CustomPropertyCollection[PASSTHROUGH_DUMMY_NAME].Value = dynamicCol.Name;
					    if (destOutput == null)
						{
                            destOutput = CreateOutputColumn(destCol);
							destOutput.SetDataTypeProperties(inCol.DataType, inCol.Length, inCol.Precision, inCol.Scale, inCol.CodePage);
							OnColumnAdded(output.Name, destOutput);
						}
                        
                        inCol.CustomPropertyCollection[PASSTHROUGH_COLUMN_ID].Value = destOutput.ID;
					}
				}
			}

			public override bool SetupThunk()
			{
				bool bAddedTempCol = false;
				base.SetupThunk();

				if (GetInput().InputColumnCollection.Count == 0)
				{
					bAddedTempCol = true;
					AddColumn(TEMP_COL);
				}
				return bAddedTempCol;
			}

			protected override void Restore()
			{
				if (GetDynamicColumns().Count==0)
					return;
				
                GetInput().InputColumnCollection.RemoveAll();
                GetOutput().OutputColumnCollection.RemoveAll();
			}

			#endregion

			#region Dynamic column handling

			/// <summary>
			/// Add input column to component. 
			/// </summary>
			/// <param name="columnName">Input column name.</param>
			public override void AddColumn(string columnName)
			{
				IDTSOutputColumn100 outCol = GetDynamicColumns().Get(columnName);

                // Always text
                IDTSOutputColumn100 tmpColumn = CreateOutputColumn(TEMP_COL);
                tmpColumn.SetDataTypeProperties(DataType.DT_WSTR, 250, 0, 0, 0);

                // Can by pass these columns.
                tmpColumn.CustomPropertyCollection[PASSTHROUGH_VALUE_COLUMN].Value = true;

                // These are the input columns
                IDTSInputColumn100 inCol = CreateInputColumn(outCol);
                // User to identify column by spoofing the name pre-pivot.
                inCol.CustomPropertyCollection[PASSTHROUGH_DUMMY_NAME].Value = outCol.Name;

                // Create the column we will pivot the value too
                IDTSOutputColumn100 destOutput = CreateOutputColumn(outCol.Name);
                destOutput.SetDataTypeProperties(inCol.DataType, inCol.Length, inCol.Precision, inCol.Scale, inCol.CodePage);

                // This is the reference between input and pivot. 
                inCol.CustomPropertyCollection[PASSTHROUGH_COLUMN_ID].Value = destOutput.ID;
			}

			public override void RemoveColumn(string columnName)
			{
                GetInput().InputColumnCollection.RemoveAll();
                GetOutput().OutputColumnCollection.RemoveAll();
			}

			#endregion

			#region Auxilliary

            IDTSInputColumn100 CreateInputColumn(IDTSOutputColumn100 outCol)
            {
                IDTSInputColumn100 inCol = UseDynamicColumn(outCol);

                // To map outputs (hidden) and input (hidden), see pipeline component.
                IDTSCustomProperty100 custProp = inCol.CustomPropertyCollection.New();
                custProp.Name = PASSTHROUGH_COLUMN_ID;
                IDTSCustomProperty100 custProp2 = inCol.CustomPropertyCollection.New();
                custProp2.Name = PASSTHROUGH_DUMMY_NAME;

                return inCol;
            }

            IDTSOutputColumn100 CreateOutputColumn(string columnName)
            {
                IDTSOutputColumn100 outCol = null;

                IDTSOutput100 output = GetOutput();
                outCol = output.OutputColumnCollection.New();
                outCol.Name = columnName;
                
                IDTSCustomProperty100 custProp = outCol.CustomPropertyCollection.New();
                custProp.Name = PASSTHROUGH_VALUE_COLUMN;
                custProp.Value = false;

                DynamicComponent.ListColumns cols = (DynamicComponent.ListColumns)DynamicColumns[output.ID];

                if (cols == null)
                {
                    cols = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = cols;
                }
                cols.Add(outCol);

                return outCol;
            }

			#endregion
		}

		#endregion

		#endregion

        #region Dynamic composite component helpers

        /// <summary>
        /// Dynamic type assocoation cache
        /// </summary>
        internal sealed class DynamicTypesCache
        {
            readonly Dictionary<string, Type> types;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="baseType">Base type to lookup by.</param>
            public DynamicTypesCache(Type baseType)
            {
                types = new Dictionary<string, Type>();

                bool isSameAssembly = baseType.Assembly == typeof(WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamicAttribute).Assembly;

                foreach (Type type in Utils.GetLoadedTypes(baseType.Assembly))
                {
                    if (!type.IsAbstract && type.IsSubclassOf(baseType))
                        RegisterDynamicComponentClsId(type);
                    else if (isSameAssembly && IsCompositeDynamicComponent(type))
                        RegisterCompositeDynamicComponent(type);
                }
            }

            /// <summary>
            /// Is type a composite dynamic component.
            /// </summary>
            static bool IsCompositeDynamicComponent(Type t)
            {
                object[] attribs = t.GetCustomAttributes(typeof(WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamicAttribute), true);
                return attribs != null && attribs.Length != 0;
            }

            /// <summary>
            /// Get pipeline component type
            /// </summary>
            /// <param name="t">Type.</param>
            /// <returns>Pipeline ComponentType.</returns>
            static ComponentType GetPipelineComponentType(Type t)
            {
                return ((DtsPipelineComponentAttribute)t.GetCustomAttributes(typeof(DtsPipelineComponentAttribute), true)[0]).ComponentType;
            }

            /// <summary>
            /// Register dyanmic component type by it's clsid
            /// </summary>
            /// <param name="type">Component type</param>
            void RegisterDynamicComponentClsId(Type type)
            {
                // make sure we unitiaze static members
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);

                // Get string that uniquey identifient the component - in case we have multiple dynamic parents with same componentclsid
                string key = (string)type.InvokeMember("Clsid", BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField, null, null, new object[0]);

                if (!string.IsNullOrEmpty(key))
                    types[key] = type;
            }

            /// <summary>
            /// Register composite dynamic component type
            /// NOTE: this only is used for pipeline components (sources and destinatiosn). Transformation components use presistence mechanism.
            /// </summary>
            /// <param name="type">Component type</param>
            void RegisterCompositeDynamicComponent(Type type)
            {
                switch (GetPipelineComponentType(type))
                {
                    case ComponentType.SourceAdapter:

                        if (types.ContainsKey(type.FullName) && types[type.FullName] != typeof(DynamicDbSource))
                            break;

                        types[type.FullName] = typeof(DynamicDbSource);
                        break;

                    case ComponentType.DestinationAdapter:

                        if (types.ContainsKey(type.FullName) && types[type.FullName] != typeof(DynamicDbDestination))
                            break;

                        types[type.FullName] = typeof(DynamicDbDestination);
                        break;

                    default:

                        throw new Exception("Unknown composite dynamic indentifier!");
                }
            }

            /// <summary>
            /// Find type for a given class id.
            /// </summary>
            /// <param name="name">Passed clsid on task load.</param>
            /// <returns>Type corresponding to the class id.</returns>
            public Type FindTypeByClsid(string name)
            {
                // We pass the clsid from PostPersist which is in the form of "{69E6B4F1-5C46-4E29-BA44-8F354FB954F5}"" or "WelreRio.SqlServer.SSIS.XmlSource"
                // while MetaData.MetaDataGuid is in the form of "{69E6B4F1-5C46-4E29-BA44-8F354FB954F5}{00000000-0000-0000-0000-000000000000}"
                // therefore we add StartsWith clause to the following foreach loop.
                foreach (KeyValuePair<string, Type> kvp in types)
                    if (name.StartsWith(kvp.Key, StringComparison.OrdinalIgnoreCase))
                        return kvp.Value;
                
                return null;
            }
        }

        #endregion
    }
	#endregion
}
