using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using wrap = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Resources = Res;

namespace WelreRio.SqlServer.SSIS
{
	partial class DataFlowTaskPlus
	{
		#region Dynamic Database Destination Component
		/// <summary>
		/// Database destination component.
		/// </summary>
		internal sealed class DynamicDatabaseDestination : DynamicDestinationComponent
		{
			public const string Clsid = "WelreRio.SqlServer.SSIS.DatabaseDestination";

			#region Mapping properties

			//
			// Insert mappings.
			//
			bool insertAutoMapping;
			Hashtable insertAllowedColumns;
			List<string> sortedInputColumns;

			//
			// Update mappings.
			//
			bool updateAutoMapping;
			Hashtable updateAllowedColumns;

			//
			// Where mappings.
			//
			bool whereAutoMapping;
			Hashtable whereAllowedColumns;

			#endregion

			public DynamicDatabaseDestination(
				MainPipe pipeline,
				wrap.IDTSConnections100 connections,
				wrap.IDTSVariableDispenser100 variableDispenser,
				wrap.IDTSComponentEvents100 events,
				wrap.IDTSLogging100 log,
				DynamicComponentProperties properties)
				: base(pipeline, connections, variableDispenser, events, log, properties)
			{
			}

			public override void Setup()
			{
				//
				// start
				//
				Hashtable outputColumns = new Hashtable();
				// Snapshot output column IDs per attached output before metadata is reinitialized;
				// after ReinitializeMetaData any ID not in this snapshot is treated as a new
				// dynamic column. Taking it later would make every column look pre-existing.
				foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
				{
					if (!output.IsAttached) continue;
					Hashtable outputColumns_ = new Hashtable();
					foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
					{
						outputColumns_[column.ID] = null;
					}
					outputColumns[output.ID] = outputColumns_;
				}
				//
				// end
				//


				ListColumns dynamicColumns = GetDynamicColumns();

				// if no dynamic columns no point of doing anything
				if (dynamicColumns.Count == 0) return;

				RemoveThunk();

				foreach (IDTSCustomProperty100 property in ComponentMetaData.CustomPropertyCollection)
				{
					WriteLog(string.Format(Resources.DataFlowTaskPlus.LogComponentProperty_3P,
						ComponentMetaData.Name, property.Name, property.Value));
				}

				IDTSInput100 input = GetInput();

				CManagedComponentWrapper wrapper = ComponentMetaData.Instantiate();

				InitializeConnections();

				wrapper.AcquireConnections(null);

				// Both table-structure switches default to false when the property is absent, so
				// components saved without these properties never alter the table.
				bool createTableIfMissing = HasProperty(WelreRio.SqlServer.SSIS.DataFlowTaskPlus.DynamicDatabaseDestination.Consts.CreateTableIfMissing) ? (bool)GetProperty(Consts.CreateTableIfMissing) : false;
				bool addMissingColumns = HasProperty(WelreRio.SqlServer.SSIS.DataFlowTaskPlus.DynamicDatabaseDestination.Consts.AddMissingColumns) ? (bool)GetProperty(Consts.AddMissingColumns) : false;

				object columnDefs = HasProperty(WelreRio.SqlServer.SSIS.DataFlowTaskPlus.DynamicDatabaseDestination.Consts.ColumnDefinitionsVariable) ? GetVariable((string)GetProperty(Consts.ColumnDefinitionsVariable)) : null;

				// Table creation or extension must run before ReinitializeMetaData so the
				// refreshed external metadata already contains the new or added columns.
				if (createTableIfMissing || addMissingColumns)
				{
					var dbDest = (DatabaseDestination)
						ComponentMetaData.CustomPropertyCollection[DatabaseDestination.Consts.ConfigurationParameters].Value;

					// The log callback is attached only for this call and detached right after, so
					// the configuration object keeps no reference to this component.
					dbDest.DynamicLog = WriteLog;
					dbDest.ManageDbTableStructure(createTableIfMissing, addMissingColumns, dynamicColumns, columnDefs);
					dbDest.DynamicLog = null;
				}

				// Connections were acquired above and must be released whether reinitialize
				// succeeds or fails, hence the finally block.
				try
				{
					wrapper.ReinitializeMetaData();
				}
				catch (System.Runtime.InteropServices.COMException ex)
				{
					bool cancel = false;
					// COM failures are first reported through the error support object by HRESULT,
					// then rethrown with the component name so the failing component can be
					// identified.
					ErrorSupport.FireError(ex.ErrorCode, out cancel);
					throw new System.Exception(
						string.Format(Resources.DataFlowTaskPlus.FailedMetadataInitialize_2P,
						ComponentMetaData.Name, Utils.GetExceptionMessage(ex, null)), ex);
				}
				catch (System.Exception ex)
				{
					throw new System.Exception(
						string.Format(Resources.DataFlowTaskPlus.FailedMetadataInitialize_2P,
						ComponentMetaData.Name, ex.Message), ex);
				}
				finally
				{
					wrapper.ReleaseConnections();
					CloseConnections();
				}

				#region Auto Mapping

				// Allowed-column tables and auto-mapping flags must be loaded before AutoMapping
				// reads them below.
				LoadMappingsFromConfiguration();

				// load normalize mappings
				var mappings = DatabaseDestinationMappings.GetMappings(ComponentMetaData);
				// Each action maps only the column sets it uses: Insert needs insert columns,
				// Delete needs match columns only, Update and Upsert also need match columns to
				// locate rows.
				switch (mappings.Action)
				{
					case DatabaseDestination.ActionTypes.Insert:
						AutoMapping("Insert", mappings.InsertMappingsUI, dynamicColumns,
							insertAllowedColumns, insertAutoMapping);
						break;
					case DatabaseDestination.ActionTypes.Update:
						AutoMapping("Update", mappings.UpdateMappingsUI, dynamicColumns,
							updateAllowedColumns, updateAutoMapping);
						AutoMapping("Match", mappings.WhereMappingsUI, dynamicColumns,
						   whereAllowedColumns, whereAutoMapping);
						break;
					case DatabaseDestination.ActionTypes.Delete:
						AutoMapping("Match", mappings.WhereMappingsUI, dynamicColumns,
						   whereAllowedColumns, whereAutoMapping);
						break;
					case DatabaseDestination.ActionTypes.Upsert:
						AutoMapping("Insert", mappings.InsertMappingsUI, dynamicColumns,
							insertAllowedColumns, insertAutoMapping);
						AutoMapping("Update", mappings.UpdateMappingsUI, dynamicColumns,
							updateAllowedColumns, updateAutoMapping);
						AutoMapping("Match", mappings.WhereMappingsUI, dynamicColumns,
						   whereAllowedColumns, whereAutoMapping);
						break;
				}
				// Mappings changed by AutoMapping are written back to the component only here.
				mappings.SaveNormalizedMappings();

				if (input.InputColumnCollection.Count == 0)
				{
					base.FireWarning(string.Format(Resources.DataFlowTaskPlus.NoInputColumnsMapped_1P, input.Name));
				}
				#endregion

				#region Update dynamic columns

				foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
				{
					if (!output.IsAttached || output.IsErrorOut)
					{
						continue;
					}

					// Attached outputs were all recorded in the snapshot, so this lookup finds a
					// table for every output reaching here; an output attached only after Setup
					// started would give null here.
					Hashtable knownColumns = (Hashtable)outputColumns[output.ID];

					ListColumns columns = new ListColumns();

					foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
					{
						// Only columns created by the reinitialize step count as dynamic; for
						// example, outputs holding IDs 5 and 6 that now hold 5, 6 and 9 publish
						// just column 9.
						if (!knownColumns.Contains(column.ID))
						{
							columns.Add(column);
						}
					}

					DynamicColumns[output.ID] = columns;
				}
				#endregion

				#region  Save used input columns
				// Input column names are captured after mapping so GetMappedColumn answers from
				// the final set of used columns.
				sortedInputColumns = new List<string>();
				IDTSInputColumnCollection100 usedColumns = input.InputColumnCollection;
				int columnCount = usedColumns.Count;
				for (int i = 0; i < columnCount; i++)
				{
					sortedInputColumns.Add(usedColumns[i].Name);
				}
				#endregion

				return;
			}// Setup

			/// <summary>
			/// Error outputs that are asynchronous get a FlowRowType boolean column mirrored by the
			/// thunk, created only when the indexer throws because the column does not exist yet.
			/// </summary>
			public override bool SetupThunk()
			{
				// calls the base class to clone the meta-data
				bool success = base.SetupThunk();
				if (!success)
					return false;

				// on error outputs add support for dynamic input columns
				foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
				{
					if (output.SynchronousInputID == 0)
					{
						// find the FlowRowType column
						IDTSOutputColumn100 define = null;
						try
						{
							define = output.OutputColumnCollection[DatabaseDestination.Consts.FlowRowType];
							success = true;
						}
						catch
						{
							define = output.OutputColumnCollection.New();
							define.Name = DatabaseDestination.Consts.FlowRowType;
							define.SetDataTypeProperties(DataType.DT_BOOL, 0, 0, 0, 0);
							success = true;
						}

						// ask the thunk component to mirror the extra columns
						DynamicComponent.ListColumns mirrorColumns = new DynamicComponent.ListColumns();

						mirrorColumns.Add(define);

						DynamicColumns[output.ID] = mirrorColumns;
					}
				}

				// Reflects only the result of the last asynchronous output handled, or the base
				// result when there is none.
				return success;
			}

			public override void SetColumnType(string column, DataType type, int length, int precision, int scale, int codepage)
			{
				IDTSInput100 input = GetInput();
				// Without external metadata the destination keeps no column type of its own, so
				// nothing is changed.
				if (input.ExternalMetadataColumnCollection.IsUsed)
				{
					// Get the external column ID for this column
					IDTSExternalMetadataColumn100 extCol = input.ExternalMetadataColumnCollection[column];

					extCol.DataType = type;
					extCol.Length = length;
					extCol.Precision = precision;
					extCol.Scale = scale;
					extCol.CodePage = codepage;
				}
			}

			/// <summary>
			/// The input column is named after the dynamic column so later lookups by name,
			/// including GetMappedColumn, match it.
			/// </summary>
			public override void AddColumn(string column)
			{
				//
				// 1. Create input column
				//
				IDTSOutputColumn100 virtInputCol =
					base.GetDynamicColumns().Get(column);
				IDTSInputColumn100 col = UseDynamicColumn(virtInputCol);
				col.Name = column;

				//
				// 2. Add column to external metadata
				//
				IDTSInput100 input = GetInput();
				if (input.ExternalMetadataColumnCollection.IsUsed)
				{
					IDTSExternalMetadataColumn100 extCol =
						input.ExternalMetadataColumnCollection.New();
					extCol.Name = column;
					// Links the input column to its new external column before the type is copied,
					// because SetColumnType looks the external column up by name.
					col.ExternalMetadataColumnID = extCol.ID;
					SetColumnType(column, virtInputCol.DataType,
						virtInputCol.Length, virtInputCol.Precision,
						virtInputCol.Scale, virtInputCol.CodePage);
				}
			}

			protected override string GetMappedColumn(string column)
			{
				// Only columns kept as input columns in Setup are reported as mapped; any other
				// name yields null.
				if (!sortedInputColumns.Contains(column)) return null;
				return column;
			}

			void LoadMappingsFromConfiguration()
			{
				// create new hastables
				this.insertAllowedColumns = new Hashtable(
					StringComparer.OrdinalIgnoreCase);
				this.updateAllowedColumns = new Hashtable(
					StringComparer.OrdinalIgnoreCase);
				this.whereAllowedColumns = new Hashtable(
					StringComparer.OrdinalIgnoreCase);

				// set default properties
				this.insertAutoMapping = false;
				this.updateAutoMapping = false;
				this.whereAutoMapping = false;

				// read configuration variable
				object variable = GetVariable(
					(string)GetProperty(WelreRio.SqlServer.SSIS.DataFlowTaskPlus.DynamicDatabaseDestination.Consts.ConfigurationVariable));

				// if configuration not present AUTO map everything
				if (variable == null)
				{
					insertAutoMapping = true;
					updateAutoMapping = true;
					whereAutoMapping = true;
					return;
				}

				ADODB.Recordset recordset = variable as ADODB.Recordset;
				if (recordset != null)
				{
					// Rows need at least column, expression and type fields; fewer is rejected
					// instead of partially read.
					if (recordset.Fields.Count < 3)
						throw new System.ApplicationException(
							string.Format(Resources.DataFlowTaskPlus.InvalidParameter_4P, new object[]
							{
								ComponentMetaData.Name, 
								Resources.DataFlowTaskPlus.PropertyConfigurationVariable,
								Resources.DataFlowTaskPlus.ExpectedThreeColumns,
								recordset.Fields.Count
							}));

					loadMappingsFromRecordset(recordset);
				}
				else if (variable is System.Data.DataSet)
				{
					System.Data.DataSet dataset = (System.Data.DataSet)variable;
					// Only the first table of the data set is read.
					System.Data.DataTable table = dataset.Tables[0];
					if (table.Columns.Count < 3)
						throw new System.ApplicationException(
							string.Format(Resources.DataFlowTaskPlus.InvalidParameter_4P, new object[]
							{
								ComponentMetaData.Name, 
								Resources.DataFlowTaskPlus.PropertyConfigurationVariable,
								Resources.DataFlowTaskPlus.ExpectedThreeColumns,
								table.Columns.Count
							}));

					loadMappingsFromDataTable(table);
				}
				else
				{
					throw new System.ApplicationException(
						string.Format(Resources.DataFlowTaskPlus.InvalidParameter_4P, new object[]
						{
							ComponentMetaData.Name, 
							Resources.DataFlowTaskPlus.PropertyConfigurationVariable,
							Resources.DataFlowTaskPlus.ExpectedTwoParameter,
							variable.ToString()
						}));
				}

				// An action with no explicit entries falls back to auto-mapping, so a
				// configuration listing only Insert rows still auto-maps Update and Match.
				if (insertAllowedColumns.Count == 0) insertAutoMapping = true;
				if (updateAllowedColumns.Count == 0) updateAutoMapping = true;
				if (whereAllowedColumns.Count == 0) whereAutoMapping = true;
				logMappings(Consts.Insert, insertAutoMapping, insertAllowedColumns);
				logMappings(Consts.Update, updateAutoMapping, updateAllowedColumns);
				logMappings(Consts.Match, whereAutoMapping, whereAllowedColumns);
			}

			void loadMappingsFromRecordset(ADODB.Recordset recordset)
			{
				// A recordset that is both BOF and EOF holds no rows; MoveFirst on it would fail.
				if (recordset.BOF && recordset.EOF)
				{
					return;
				}

				recordset.MoveFirst();
				while (!recordset.EOF)
				{
					string column = Convert.ToString(recordset.Fields[0].Value);
					object expression = recordset.Fields[1].Value;
					string type = Convert.ToString(recordset.Fields[2].Value);

					// Rows whose type is not Insert, Update or Match are skipped. Type matching is
					// case-sensitive, while the auto keyword is compared after lowercasing the
					// column.
					Hashtable table = getTypeTable(type);
					if (table != null)
					{
						if (column.ToLower() == WelreRio.SqlServer.SSIS.DataFlowTaskPlus.DynamicDatabaseDestination.Consts.AutoMappingKeyword)
						{
							setAutoMappingForTypeTable(type);
						}
						else
						{
							// if expression is null map column
							table[column] = Utils.IsDbNull(expression) ? null : Convert.ToString(expression);
						}
					}

					recordset.MoveNext();
				}
			}

			void loadMappingsFromDataTable(System.Data.DataTable table)
			{
				int count = table.Rows.Count;
				for (int row = 0; row < count; row++)
				{
					System.Data.DataRow dataRow = table.Rows[row];

					string column = Convert.ToString(dataRow[0]);
					object expression = dataRow[1];
					string type = Convert.ToString(dataRow[2]);

					Hashtable table_ = getTypeTable(type);
					if (table_ != null)
					{
						if (column.ToLower() == WelreRio.SqlServer.SSIS.DataFlowTaskPlus.DynamicDatabaseDestination.Consts.AutoMappingKeyword)
						{
							setAutoMappingForTypeTable(type);
						}
						else
						{
							// if expression is null map column
							table_[column] = Utils.IsDbNull(expression) ? null : Convert.ToString(expression);
						}
					}
				}
			}

			Hashtable getTypeTable(string type)
			{
				switch (type)
				{
					case DynamicDatabaseDestination.Consts.Insert:
						return this.insertAllowedColumns;
					case DynamicDatabaseDestination.Consts.Update:
						return this.updateAllowedColumns;
					case DynamicDatabaseDestination.Consts.Match:
						return this.whereAllowedColumns;
					default:
						return null;
				}
			}

			void setAutoMappingForTypeTable(string type)
			{
				switch (type)
				{
					case DynamicDatabaseDestination.Consts.Insert:
						insertAutoMapping = true;
						return;
					case DynamicDatabaseDestination.Consts.Update:
						updateAutoMapping = true;
						return;
					case DynamicDatabaseDestination.Consts.Match:
						whereAutoMapping = true;
						return;
				}
			}

			/// <summary>
			/// Nothing is logged for an action without explicit entries, even when it auto-maps.
			/// </summary>
			void logMappings(string type, bool autoMapping, Hashtable mappings)
			{
				if (mappings.Count > 0)
				{
					StringBuilder builder = new StringBuilder();
					builder.AppendLine();
					builder.AppendFormat(Resources.DataFlowTaskPlus.LogMappingType_1P, type);
					builder.AppendLine();
					builder.AppendFormat(Resources.DataFlowTaskPlus.LogAutoMapping_1P, autoMapping);
					builder.AppendLine();
					foreach (DictionaryEntry entry in mappings)
					{
						builder.AppendFormat(@"{0}{1} >> {2}", Environment.NewLine, entry.Key, entry.Value);
					}
					WriteLog(string.Format(Resources.DataFlowTaskPlus.LogLoadedMapping_1P, builder.ToString()));
				}
			}

			void AutoMapping(string type,
							 Dictionary<string, string> mappings,
							 ListColumns dynamicColumns,
							 Hashtable allowedColumns,
							 bool autoMapping)
			{
				WriteLog(string.Format(Resources.DataFlowTaskPlus.LogMappingsForType_1P, type));

				// Inverts target-to-source pairs so a source column already mapped is skipped; two
				// targets sharing one source would make ToDictionary throw.
				var ColumnNames = mappings.ToDictionary(n => n.Value, p => p.Key);

				IDTSInput100 Input = GetInput();

				// loop all output columns check if mapped and map them to external if not
				foreach (IDTSOutputColumn100 outputColumn in dynamicColumns)
				{
					string Name = outputColumn.Name;
					try
					{
						if (!ColumnNames.ContainsKey(Name))
						{
							string mappingColumn = null;

							// An explicit entry overrides the auto name; for example, a source
							// "Cust" listed with "CustomerId" maps to CustomerId even when
							// auto-mapping is on.
							if (autoMapping) mappingColumn = Name;
							if (allowedColumns.Contains(Name)) mappingColumn = (string)allowedColumns[Name];

							// Null or empty means the column stays unmapped.
							if (string.IsNullOrEmpty(mappingColumn)) continue;

							foreach (IDTSExternalMetadataColumn100 externalColumn in Input.ExternalMetadataColumnCollection)
							{
								// External names match ignoring case, and the stored key uses the
								// external column's own spelling.
								if (externalColumn.Name.Equals(mappingColumn, StringComparison.OrdinalIgnoreCase))
								{
									mappings[externalColumn.Name] = Name;
									AdjustAndLogColumn(Input.Name, outputColumn, externalColumn);
									break;
								}
							}
						}
					}
					catch (Exception ex)
					{
						// Wraps any failure with the input and column names so the failing column
						// can be identified.
						throw new Exception(
							string.Format(Resources.DataFlowTaskPlus.FailedColumnInitialize_3P,
							Input.Name, Name, ex.Message), ex);
					}
				}
			}

			public static class Consts
			{
				public const string ConfigurationVariable = "ConfigurationVariable";
				public const string CreateTableIfMissing = "CreateTableIfMissing";
				public const string AddMissingColumns = "AddMissingColumns";
				public const string ColumnDefinitionsVariable = "ColumnDefinitionsVariable";

				/// <summary>
				/// Compared against the lowercased column value, so the keyword must stay
				/// lowercase.
				/// </summary>
				public const string AutoMappingKeyword = "##auto##";
				public const string Insert = "Insert";
				public const string Update = "Update";
				public const string Match = "Match";
			}
		}
		#endregion
	}
}
