/*
 * Wraps four stock SSIS data flow transforms (Export Column, Derived Column, Term Lookup and Fuzzy
 * Grouping) so they can be wired to columns that are only known at run time, and gives the OLE DB
 * destination a pass-through constructor. Each wrapper's Setup does nothing when there are no
 * dynamic columns; otherwise it removes the thunk column and turns the dynamic columns into input
 * and output columns carrying the custom properties the stock component reads. Restore undoes that
 * work, and AddColumn and RemoveColumn are the per-column steps both of them use. Term Lookup
 * keeps the reference table and column values in fields between Setup and Restore, and Fuzzy
 * Grouping keeps its column configuration in a field that AddColumn reads.
 */
using System;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus12 : IDataFlowTaskPlus
    {
		#region Destinations
		internal partial class DynamicOleDestination : DynamicDbDestination
		{
			public DynamicOleDestination(MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props)
				: base(dataFlow, connections, variableDispenser, events, log, props)
			{
			}
		}
		#endregion

		#region Transformations

		/// <summary>
		/// Pairs columns: for each configured dynamic column, a result column named in its
		/// configuration and the dynamic column itself become input columns, and the result column
		/// records the other column's ID in FileDataColumnID.
		/// </summary>
		internal class DynamicExportCol : DynamicTransformComponent
		{
			public const string Clsid = "{AC2C07E7-6818-4D65-B66D-0B1664211568}";

			public DynamicExportCol(MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props)
				: base(dataFlow, connections, variableDispenser, events, log, props)
			{
			}

			public override void Setup()
			{
				var dynCols = GetDynamicColumns();
				if (dynCols.Count == 0)
					return;

				RemoveThunk();	// Remove thunk column

				var input = GetInput();
				var configs = GetColumnConfiguration();
				// Holds result column names already set up, compared case-insensitively. A dynamic
				// column whose name is already a key is skipped at the check below, so if column A
				// names B as its result column, B is not set up again even when B has its own
				// configuration.
				var setArray = new Hashtable(StringComparer.OrdinalIgnoreCase);

				foreach (IDTSOutputColumn100 dynCol in dynCols)
				{
					var config = (Hashtable)configs[dynCol.Name];
					if (config == null || setArray.Contains(dynCol.Name))
						continue;

					// vars
					var resultColName = (string)GetConfiguration(config, Consts.ConfigResultCol);
					// The three flags come from the column's configuration and are copied onto the
					// result column once AddColumn has created the properties with their false
					// defaults.
					var writeBOM = IsValueTrue(config[Consts.ConfigBOM]);
					var forceTruncate = IsValueTrue(config[Consts.ConfigTruncate]);
					var allowAppend = IsValueTrue(config[Consts.ConfigAppend]);

					setArray[resultColName] = null;
					AddColumn(resultColName);
					var resultCol = input.InputColumnCollection[resultColName];
					resultCol.CustomPropertyCollection[Consts.ConfigBOM].Value = writeBOM;
					resultCol.CustomPropertyCollection[Consts.ConfigTruncate].Value = forceTruncate;
					resultCol.CustomPropertyCollection[Consts.ConfigAppend].Value = allowAppend;

					AddColumn(dynCol.Name);
					var fileDataCol = input.InputColumnCollection[dynCol.Name];
					// The data column gets AllowAppend set to true whatever the configuration
					// says; its FileDataColumnID stays 0 from AddColumn.
					fileDataCol.CustomPropertyCollection[Consts.ConfigAppend].Value = true;

					// This link is how RemoveColumn finds the paired column and how Restore tells
					// result columns (nonzero) from data columns (0).
					resultCol.CustomPropertyCollection["FileDataColumnID"].Value = fileDataCol.ID;
				}
			}

			public override bool SetupThunk()
			{
				return false;
			}

			protected override void Restore()
			{
				var dynCols = GetDynamicColumns();
				if (dynCols.Count == 0)
					return;

				var input = GetInput();
				var colCount = input.InputColumnCollection.Count;
				// Walking backwards keeps the lower indexes valid while columns are removed. Only
				// dynamic result columns reach RemoveColumn, which removes the result column
				// together with its linked data column.
				for (int i = colCount - 1; i >= 0; i--)
				{
					var inCol = input.InputColumnCollection[i];
					var fileDataColID = (int)inCol.CustomPropertyCollection["FileDataColumnID"].Value;

					if (!dynCols.Exists(inCol.Name) || fileDataColID == 0)
						continue;

					RemoveColumn(inCol.Name);
				}
			}

			/// <summary>
			/// Column types are left unchanged for this component.
			/// </summary>
			public override void SetColumnType(string column, DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
			{ }

			/// <summary>
			/// Turns the named dynamic column into an input column and gives it the four custom
			/// properties with neutral defaults; Setup then overwrites them with configured values.
			/// </summary>
			public override void AddColumn(string colName)
			{
				var outCol = GetDynamicColumns().Get(colName);
				var inCol = UseDynamicColumn(outCol);

				// custom props
				IDTSCustomProperty100 cp = null;
				cp = inCol.CustomPropertyCollection.New(); cp.Name = "FileDataColumnID"; cp.Value = 0;
				cp = inCol.CustomPropertyCollection.New(); cp.Name = Consts.ConfigBOM; cp.Value = false;
				cp = inCol.CustomPropertyCollection.New(); cp.Name = Consts.ConfigTruncate; cp.Value = false;
				cp = inCol.CustomPropertyCollection.New(); cp.Name = Consts.ConfigAppend; cp.Value = false;
			}

			/// <summary>
			/// Removes the linked data column by its stored ID first, then the column itself.
			/// </summary>
			public override void RemoveColumn(string colName)
			{
				var input = GetInput();
				var col = input.InputColumnCollection[colName];
				var fileDataColID = (int)col.CustomPropertyCollection["FileDataColumnID"].Value;
				input.InputColumnCollection.RemoveObjectByID(fileDataColID);
				input.InputColumnCollection.RemoveObjectByID(col.ID);
			}

			static class Consts
			{
				public const string ConfigResultCol = "ResultColumn";
				public const string ConfigBOM = "WriteBOM";
				public const string ConfigTruncate = "ForceTruncate";
				public const string ConfigAppend = "AllowAppend";
			}
		}

		/// <summary>
		/// Reads a list of configurations, each naming a result column and an expression.
		/// Expressions are rewritten to refer to columns by ID, and every dynamic column named in
		/// an expression is made an input column.
		/// </summary>
		internal class DynamicDerivedColumn : DynamicTransformComponent
		{
			public const string Clsid = "{18E9A11B-7393-47C5-9D47-687BE04A6B09}";

			public DynamicDerivedColumn(MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props)
				: base(dataFlow, connections, variableDispenser, events, log, props)
			{
			}

			public override void Setup()
			{
				var dynCols = GetDynamicColumns();
				if (dynCols.Count == 0)
					return;

				RemoveThunk();	// Remove thunk column

				// Yields one Hashtable per derived column, read from the configuration variable.
				var configs = GetConfiguration(Consts.DerivedConfigVariable);
				var input = GetInput();
				var output = GetOutput();

				// need to setup list columns, otherwise they don't persist causing an obscure error later
				// reason is that only SetPropertyIDs() is called by the runtime which has no concept of a newly created columns incl. lists
				var list = (ListColumns)DynamicColumns[output.ID];
				if (list == null)
				{
					list = new ListColumns();
					DynamicColumns[output.ID] = list;
				}

				foreach (Hashtable config in configs)
				{
					var resultColumn = (string)GetConfiguration(config, Consts.ConfigResultCol);
					var expression = (string)GetConfiguration(config, Consts.ConfigExpression);
					// finalExp is the expression with dynamic column names replaced by "#ID"; the
					// original text is kept as FriendlyExpression.
					var finalExp = _GetSpecExpression(expression);

					// to get in the input columns that are present in expression
					foreach (IDTSOutputColumn100 col in dynCols)
						if (System.Text.RegularExpressions.Regex.IsMatch(expression, string.Format(Consts.ColumnRE_1P, col.Name)))
							UseDynamicColumn(col);
					
					// test if result column is already an existing dynamic column-could happen in package reload
					IDTSCustomProperty100 cp = null;
					// Find returns null when no dynamic column has this name, which selects the
					// new-output-column branch.
					var outCol = dynCols.Find(resultColumn);
					if (outCol != null)
					{
						// existing input column
						var resultCol = UseDynamicColumn(outCol, input, DTSUsageType.UT_READWRITE);
						resultCol.ErrorOrTruncationOperation = $"Computation";	// this messages are LOVC strings so won't be removed
						resultCol.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
						resultCol.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
						// input columns don't have SetDataTypeProperties() so assume that data type and size are set correctly
						// only do user expression here, otherwise set later
						cp = resultCol.CustomPropertyCollection.New(); cp.Name = "FriendlyExpression"; cp.Value = expression;
						cp = resultCol.CustomPropertyCollection.New(); cp.Name = "Expression"; cp.Value = finalExp;
					}
					else
					{
						var resultCol = output.OutputColumnCollection.New(); resultCol.Name = resultColumn;
						// The type comes from the configuration by enum name, for example
						// "DT_WSTR", and the numeric settings go through Convert.ToInt32; an
						// unknown type name makes Enum.Parse throw.
						resultCol.SetDataTypeProperties(
							(DataType)Enum.Parse(typeof(DataType), (string)GetConfiguration(config, Consts.ConfigDataType)),
							Convert.ToInt32(GetConfiguration(config, Consts.ConfigLength)),
							Convert.ToInt32(GetConfiguration(config, Consts.ConfigPrec)),
							Convert.ToInt32(GetConfiguration(config, Consts.ConfigScale)),
							Convert.ToInt32(GetConfiguration(config, Consts.ConfigCodePage))
						);
						resultCol.ErrorOrTruncationOperation = $"Computation";	// this messages are LOVC strings so won't be removed
						resultCol.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
						resultCol.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
						// Records the new output column in the list registered for this output
						// above.
						list.Add(resultCol);
						// it's an output here!
						cp = resultCol.CustomPropertyCollection.New(); cp.Name = "Expression"; cp.Value = finalExp;
						cp = resultCol.CustomPropertyCollection.New(); cp.Name = "FriendlyExpression"; cp.Value = expression;

						// update lineage LabelManager/Filler incorrect lineage index
						OnColumnAdded(false, resultCol.Name);
					}
				}
			}

			public override bool SetupThunk()
			{
				return false;
			}

			/// <summary>
			/// Result columns named in the configuration are removed first, whether they are inputs
			/// or outputs. Then every dynamic column name is tried, and failures are ignored,
			/// because only columns used in an expression became input columns.
			/// </summary>
			protected override void Restore()
			{
				var dynCols = GetDynamicColumns();
				if (dynCols.Count == 0)
					return;

				// remove output columns
				var configs = GetConfiguration(Consts.DerivedConfigVariable);
				foreach (Hashtable config in configs)
				{
					var resultColumn = (string)GetConfiguration(config, Consts.ConfigResultCol);
					RemoveColumn(resultColumn);
				}
				// remove potential input columns
				foreach (IDTSOutputColumn100 outCol in dynCols)
					try { RemoveColumn(outCol.Name); }
					catch { }
			}

			/// <summary>
			/// Columns are created directly in Setup, so nothing is done here.
			/// </summary>
			public override void AddColumn(string colName) {}

			/// <summary>
			/// Looks the name up among input columns first; if that lookup or removal throws, it
			/// tries the output columns. A name found in neither makes the output lookup throw to
			/// the caller.
			/// </summary>
			public override void RemoveColumn(string colName)
			{
				try
				{
					var input = GetInput();
					var col = input.InputColumnCollection[colName];
					input.InputColumnCollection.RemoveObjectByID(col.ID);
				}
				catch
				{
					var output = GetOutput();
					var col = output.OutputColumnCollection[colName];
					output.OutputColumnCollection.RemoveObjectByID(col.ID);
				}
			}

			/// <summary>
			/// For each dynamic column, first replaces the bracketed form "[Name]" literally; only
			/// if that changed nothing is the bare name replaced through the column regex. Example:
			/// with column Qty of ID 42, both "[Qty] * 2" and "Qty * 2" become "#42 * 2". If both
			/// forms appear, only the bracketed ones are replaced for that column.
			/// </summary>
			string _GetSpecExpression(string expression)
			{
				var ret = expression;

				var input = GetInput();
				var dynCols = GetDynamicColumns();
				foreach (IDTSOutputColumn100 col in dynCols)
				{
					var repl = string.Format("#{0}", col.ID);
					// cleanup because if the column name is at the end of the string, the regex after will fail in this case
					var test = ret.Replace(string.Format("[{0}]", col.Name), repl);
					if (ret != test)
						ret = test;
					else
						ret = System.Text.RegularExpressions.Regex.Replace(ret, string.Format(Consts.ColumnRE_1P, col.Name), repl);
				}

				return ret;
			}

			internal static class Consts
			{
				public const string DerivedConfigVariable = "DerivedConfigurationVariable";
				public const string ConfigResultCol = "ResultColumn";
				public const string ConfigExpression = "Expression";
				public const string ConfigDataType = "DataType";
				public const string ConfigLength = "Length";
				public const string ConfigPrec = "Precision";
				public const string ConfigScale = "Scale";
				public const string ConfigCodePage = "CodePage";

				/// <summary>
				/// {0} takes the column name unescaped. The lookarounds reject a word character or
				/// colon on either side, so Qty matches in "Qty * 2" but not in "QtyMax" or
				/// "x::Qty".
				/// </summary>
				public const string ColumnRE_1P = @"(?<![\w:]){0}(?![\w:])";
			}
		}

		/// <summary>
		/// Points the reference table and column at values read from variables, makes each dynamic
		/// column a pass-through input with a matching output, and marks the column named by the
		/// lookup variable as the term column.
		/// </summary>
		internal class DynamicTermLookup : DynamicTransformComponent
		{
			public const string Clsid = "{B91A578F-C1F1-4815-B14D-73E756272B1C}";

			public DynamicTermLookup(MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props)
				: base(dataFlow, connections, variableDispenser, events, log, props)
			{
			}

			/// <summary>
			/// Values the component had before Setup replaced them, written back by Restore; they
			/// stay null if Setup returned early.
			/// </summary>
			string m_origRefTable;
			string m_origRefCol;
			public override void Setup()
			{
				var dynCols = GetDynamicColumns();
				if (dynCols.Count == 0)
					return;

				RemoveThunk();	// Remove thunk column

				// Two steps: the component property holds a variable name, and that variable's
				// value holds the actual column or table name.
				var lookupColVar = (string)GetVariable((string)GetProperty(Consts.LookupColVariable));
				var refTermVar = (string)GetVariable((string)GetProperty(Consts.RefTableVariable));
				m_origRefTable = (string)ComponentMetaData.CustomPropertyCollection["RefTermTable"].Value;
				ComponentMetaData.CustomPropertyCollection["RefTermTable"].Value = refTermVar;
				var refTermCol = (string)GetVariable((string)GetProperty(Consts.RefColVariable));
				m_origRefCol = (string)ComponentMetaData.CustomPropertyCollection["RefTermColumn"].Value;
				ComponentMetaData.CustomPropertyCollection["RefTermColumn"].Value = refTermCol;

				foreach (IDTSOutputColumn100 dynCol in dynCols)
				{
					var inCol = _AddInputCol(dynCol);
					if (dynCol.Name.Equals(lookupColVar, StringComparison.OrdinalIgnoreCase))
						inCol.CustomPropertyCollection["InputColumnType"].Value = 2;	// CT_TERMCOL

					_AddOutputCol(inCol);
				}
			}

			/// <summary>
			/// Returns true only when the input had no columns after the base call, so a
			/// THUNK_COLUMN was added.
			/// </summary>
			public override bool SetupThunk()
			{
				bool ret = false;

				// base version should've already deleted same old
				base.SetupThunk();

				// Term Lookup don't need a hard-coded column, but all UI designer have it
				// add one anyway
				var input = GetInput();
				if (input.InputColumnCollection.Count == 0)		// then reasonably sure base.SetupThunk() was called above
				{
					ret = true;
					AddColumn("THUNK_COLUMN");
				}

				return ret;
			}

			protected override void Restore()
			{
				var dynCols = GetDynamicColumns();
				if (dynCols.Count == 0)
					return;

				// Writes back the reference settings saved in Setup.
				ComponentMetaData.CustomPropertyCollection["RefTermTable"].Value = m_origRefTable;
				ComponentMetaData.CustomPropertyCollection["RefTermColumn"].Value = m_origRefCol;

				var input = GetInput();
				var colCount = input.InputColumnCollection.Count;
				for (int i = colCount - 1; i >= 0; i--)
				{
					var inCol = input.InputColumnCollection[i];
					// Only input columns that are also dynamic columns are removed; other input
					// columns stay.
					if (!dynCols.Exists(inCol.Name))
						continue;

					RemoveColumn(inCol.Name);
				}
			}

			/// <summary>
			/// Forces the dynamic column to DT_WSTR of length 250 before using it, then adds it as
			/// a term column with a mirrored output column.
			/// </summary>
			public override void AddColumn(string colName)
			{
				var dynCol = GetDynamicColumns().Get(colName);
				var dynComponent = (DynamicComponent)dynCol.CustomPropertyCollection["DynamicComponent"].Value;
				dynComponent.SetColumnType(colName, DataType.DT_WSTR, 250, 0, 0, 0);

				var inCol = _AddInputCol(dynCol);
				inCol.CustomPropertyCollection["InputColumnType"].Value = 2;	// CT_TERMCOL
				_AddOutputCol(inCol);
			}

			/// <summary>
			/// The output column is found by the same name because _AddOutputCol names it after its
			/// input column. Only when InputColumnType is not 1 is that output column removed as
			/// well.
			/// </summary>
			public override void RemoveColumn(string colName)
			{
				var input = GetInput();
				var inCol = input.InputColumnCollection[colName];
				var inColType = (int)inCol.CustomPropertyCollection["InputColumnType"].Value;
				if (inColType != 1)		// CT_SEARCHCOL
				{
					var output = GetOutput();
					var outCol = output.OutputColumnCollection[colName];
					output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
				}
				input.InputColumnCollection.RemoveObjectByID(inCol.ID);
			}

			/// <summary>
			/// Every input column starts as pass-through (0); callers change the type afterwards
			/// where needed.
			/// </summary>
			IDTSInputColumn100 _AddInputCol(IDTSOutputColumn100 dynamicCol)
			{
				var inCol = UseDynamicColumn(dynamicCol);
				var cp = inCol.CustomPropertyCollection.New();
				cp.Name = "InputColumnType";
				cp.Value = 0;	// CT_PASSTHROUGH

				return inCol;
			}

			/// <summary>
			/// Creates an output column with the input column's name and type, links it to the
			/// input through CustomLineageID, and records it in the dynamic column list for this
			/// output, creating that list on first use.
			/// </summary>
			IDTSOutputColumn100 _AddOutputCol(IDTSInputColumn100 inColumn)
			{
				var output = GetOutput();
				var outCol = output.OutputColumnCollection.New();
				outCol.Name = inColumn.Name;
				outCol.SetDataTypeProperties(inColumn.DataType, inColumn.Length, inColumn.Precision, inColumn.Scale, inColumn.CodePage);
				// this is from LineageHelper
				var cp = outCol.CustomPropertyCollection.New(); cp.Name = "CustomLineageID"; cp.Value = inColumn.LineageID;

				var list = (ListColumns)DynamicColumns[output.ID];
				if (list == null)
				{
					list = new ListColumns();
					DynamicColumns[output.ID] = list;
				}
				list.Add(outCol);

				// update lineage LabelManager/Filler incorrect lineage index
				OnColumnAdded(false, outCol.Name);

				return outCol;
			}

			internal static class Consts
			{
				public const string LookupColVariable = "LookupColumnVariable";
				public const string RefTableVariable = "ReferenceTableVariable";
				public const string RefColVariable = "ReferenceColumnVariable";
			}
		}

		internal partial class DynamicFuzzyGrouping : DynamicTransformComponent
		{
			public const string Clsid = "{045EB6AE-C5ED-49E8-BD21-C6696E456564}";

			public DynamicFuzzyGrouping(MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props)
				: base(dataFlow, connections, variableDispenser, events, log, props)
			{
			}

			/// <summary>
			/// Configuration per input column, keyed case-insensitively by column name. Setup or
			/// SetupThunk sets it, and AddColumn reads it, so it must be set before AddColumn runs.
			/// </summary>
			Hashtable m_configs;

			/// <summary>
			/// Adds every dynamic column with its output columns, then builds a runtime instance of
			/// the component and validates it so it can load its external metadata.
			/// </summary>
			public override void Setup()
			{
				var dynCols = GetDynamicColumns();
				if (dynCols.Count == 0)
					return;

				RemoveThunk();	// Remove thunk column

				m_configs = GetColumnConfiguration();
				foreach (IDTSOutputColumn100 dynCol in dynCols)
					AddColumn(dynCol.Name);

				// fuzzy grouping reads external metadata, so we need to instantiate the component
				{
					// Connections are acquired before Validate and released in finally, so they
					// are freed even when validation fails; a validation error is rethrown with
					// the component name added.
					var component = ComponentMetaData.Instantiate();
					InitializeConnections();
					component.AcquireConnections(null);
					try
					{
						try
						{
							component.Validate();
						}
						catch (Exception ex)
						{
							throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, ex.Message), ex);
						}
					}
					finally
					{
						component.ReleaseConnections();
						CloseConnections();
					}
				}
			}

			public override bool SetupThunk()
			{
				bool ret = false;

				// base version should've already deleted same old
				base.SetupThunk();

				// Fuzzy grouping require a hard-coded column to link the GUI
				var input = GetInput();
				// The thunk configuration holds only InputColumn, which makes ToBeCleaned true for
				// it, and it replaces any earlier m_configs.
				if (input.InputColumnCollection.Count == 0)		// then reasonably sure base.SetupThunk() was called above
				{
					ret = true;
					var inColumn = "THUNK_COLUMN";
					var dynCol = GetDynamicColumns().Get(inColumn);
					var dynComponent = (DynamicComponent)dynCol.CustomPropertyCollection["DynamicComponent"].Value;
					dynComponent.SetColumnType(inColumn, DataType.DT_WSTR, 250, 0, 0, 0);

					var config = new Hashtable(StringComparer.OrdinalIgnoreCase);
					config["InputColumn"] = inColumn;

					m_configs = new Hashtable(StringComparer.OrdinalIgnoreCase);
					m_configs[inColumn] = config;

					AddColumn(inColumn);
				}

				return ret;
			}

			protected override void Restore()
			{
				var dynCols = GetDynamicColumns();
				if (dynCols.Count == 0)
					return;

				// remove input columns for fuzzy grouping
				var input = GetInput();
				var colCount = input.InputColumnCollection.Count;
				for (int i = colCount - 1; i >= 0; i--)
				{
					var inCol = input.InputColumnCollection[i];
					if (!dynCols.Exists(inCol.Name))
						continue;

					RemoveColumn(inCol.Name);
				}
			}

			/// <summary>
			/// Adds the input column and a pass-through output (type 5) linked by InputId. Without
			/// a configuration, the input gets default properties and nothing more is added. With
			/// one, the pass-through may be renamed and two more outputs follow. Example: City with
			/// no name overrides gives outputs City, City_clean and _Similarity_City.
			/// </summary>
			public override void AddColumn(string colName)
			{
				var dynCol = GetDynamicColumns().Get(colName);
				var inCol = UseDynamicColumn(dynCol);
				var outCol = _AddOutputCol(colName);
				outCol.SetDataTypeProperties(inCol.DataType, inCol.Length, inCol.Precision, inCol.Scale, inCol.CodePage);
				outCol.CustomPropertyCollection["ColumnType"].Value = 5;	// OCT_PASSTHROUGH
				outCol.CustomPropertyCollection["InputId"].Value = inCol.LineageID;

				// setup info package
				var config = (Hashtable)m_configs[dynCol.Name];
				if (config == null)
				{
					// An empty table gives every property its default and makes ToBeCleaned false.
					_SetupInputColProps(inCol, new Hashtable());

					// update lineage LabelManager/Filler incorrect lineage index
					OnColumnAdded(false, outCol.Name);

					return;
				}
				_SetupInputColProps(inCol, config);
				if (config.Contains("ResultColumn"))
					outCol.Name = (string)config["ResultColumn"];

				// update lineage LabelManager/Filler incorrect lineage index
				OnColumnAdded(false, outCol.Name);

				{
					// Group basis output (type 6), named "{column}_clean" unless GroupColumn is
					// configured, with the input's type.
					IDTSOutputColumn100 resultCol = null;
					string cleanCol = string.Format("{0}_clean", dynCol.Name);
					if (config.Contains("GroupColumn"))
						cleanCol = (string)config["GroupColumn"];
					resultCol = _AddOutputCol(cleanCol);
					resultCol.SetDataTypeProperties(inCol.DataType, inCol.Length, inCol.Precision, inCol.Scale, inCol.CodePage);
					resultCol.CustomPropertyCollection["ColumnType"].Value = 6;	// OCT_GROUPBASIS
					resultCol.CustomPropertyCollection["InputId"].Value = inCol.LineageID;

					// update lineage LabelManager/Filler incorrect lineage index
					OnColumnAdded(false, resultCol.Name);
				}

				{
					// Similarity output (type 4), always DT_R4, named "_Similarity_{column}"
					// unless SimilarityColumn is configured.
					IDTSOutputColumn100 resultCol = null;
					string confidenceCol = string.Format("_Similarity_{0}", dynCol.Name);
					if (config.Contains("SimilarityColumn"))
						confidenceCol = (string)config["SimilarityColumn"];
					resultCol = _AddOutputCol(confidenceCol);
					resultCol.SetDataTypeProperties(DataType.DT_R4, 0, 0, 0, 0);
					resultCol.CustomPropertyCollection["ColumnType"].Value = 4;	// OCT_CONFIDENCE
					resultCol.CustomPropertyCollection["InputId"].Value = inCol.LineageID;

					// update lineage LabelManager/Filler incorrect lineage index
					OnColumnAdded(false, resultCol.Name);
				}
			}

			/// <summary>
			/// Removes every output column whose InputId equals the input column's lineage ID,
			/// which covers the up to three outputs AddColumn made, then removes the input column.
			/// Walking backwards keeps the remaining indexes valid.
			/// </summary>
			public override void RemoveColumn(string colName)
			{
				var input = GetInput();
				var inCol = input.InputColumnCollection[colName];
				var output = GetOutput();
				var colCount = output.OutputColumnCollection.Count;
				for (int i = colCount - 1; i >= 0; i--)
				{
					var outCol = output.OutputColumnCollection[i];
					var inputId = (int)outCol.CustomPropertyCollection["InputId"].Value;
					if (inputId == inCol.LineageID)
						output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
				}
				input.InputColumnCollection.RemoveObjectByID(inCol.ID);
			}

			/// <summary>
			/// Each property gets a default that is replaced when the configuration has the
			/// matching key, converted to int or float. ToBeCleaned depends only on whether
			/// InputColumn is present.
			/// </summary>
			private void _SetupInputColProps(IDTSInputColumn100 inColumn, Hashtable config)
			{
				IDTSCustomProperty100 cp = null;

				cp = inColumn.CustomPropertyCollection.New();
				cp.Name = "ToBeCleaned";
				cp.Value = config.Contains("InputColumn");

				cp = inColumn.CustomPropertyCollection.New();
				cp.Name = "ExactFuzzy";
				cp.Value = 2;	// MT_FULLFUZZY
				if (config.Contains("MatchType"))
					cp.Value = Convert.ToInt32(config["MatchType"]);

				cp = inColumn.CustomPropertyCollection.New();
				cp.Name = "LeadingTrailingNumeralsSignificant";
				cp.Value = 0;	// NS_DONTDIFFERENTIATE
				if (config.Contains("Numerals"))
					cp.Value = Convert.ToInt32(config["Numerals"]);

				cp = inColumn.CustomPropertyCollection.New();
				cp.Name = "MinSimilarity";
				cp.Value = 0f;	// MIN_SIMILARITY_DEFAUL
				if (config.Contains("MinSimilarity"))
					cp.Value = Convert.ToSingle(config["MinSimilarity"]);

				cp = inColumn.CustomPropertyCollection.New();
				cp.Name = "FuzzyComparisonFlags";
				cp.Value = 1;	// CASE_SENSITIVE
				if (config.Contains("FuzzyComparisonFlags"))
					cp.Value = Convert.ToInt32(config["FuzzyComparisonFlags"]);
			}
		}
		#endregion
    }
}
