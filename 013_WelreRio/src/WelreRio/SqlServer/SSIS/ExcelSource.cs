/*
 * Reads cells from one worksheet through an IExcelConnection and feeds them into an SSIS data flow
 * as a source with a primary output and an error output. At design time ProvideComponentProperties
 * creates the custom properties and both outputs, Initialize adds properties that older components
 * lack, and ReinitializeMetaData rebuilds both outputs' columns from the sheet's header row or
 * from Column{n} names. At run time AcquireConnections connects, PreExecute can point that
 * connection at a stream read from a variable and resolves the sheet index, PrimeOutput reads
 * every row, and PostExecute and ReleaseConnections dispose the stream and close the connection.
 * The fields _connection, _stream and _sheetIndex carry state between these calls, so they must
 * run in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	[
	DtsPipelineComponent(
		ComponentType = ComponentType.SourceAdapter,
		IconResource = "Excel.Source.Icon.ico",
		UITypeName = "WelreRio.SqlServer.SSIS.ExcelSourceUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		LocalizationType = typeof(ExcelSource)
	), 
	ComVisible(false),
	DataFlowDynamic
	]
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ExcelSource : PipelineComponentEx, ITableNamesProvider
	{
		#region Methods

		#region PiplineComponent Methods

		/// <summary>
		/// Called by service provider ones when System.ComponentModel.Design.IDesigner.Initialize is called for us.
		/// </summary>
		public override void Initialize()
		{
			// When the collection is empty, none of the properties below exist yet, so the lookups
			// that follow would return null.
			base.Initialize();

			// If there are no custom properties, it is likely that the component is being upgraded.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			// An ApplicationException becomes a reported error plus an HRESULT exception. Every
			// other exception is swallowed so that loading still completes.
			try
			{
				_helper.SetComponentObjectReference();

				// Support legacy properties
				_helper.GetProperty(Consts.Sheet).TypeConverter = Utils.GetTableEditor();
				// Type converters are set again on every load so the property grid uses the
				// editors and enum types of the loaded assembly.
				_helper.GetProperty(Consts.OutputType).TypeConverter = typeof(OutputTypes).AssemblyQualifiedName;
				// Components that lack this property get false, so their column names stay
				// untrimmed. New components get true in ProvideComponentProperties.
				if (_helper.GetProperty(Consts.TrimColumnNames) == null)
					ComponentMetaData.CustomPropertyCollection.New(Consts.TrimColumnNames, Res.ExcelSource.TrimColumnNamesDescription, false, DTSCustomPropertyExpressionType.CPET_NONE);

				// Support new properties
				var sourceTypeProperty = _helper.GetProperty(Consts.SourceType) ?? ComponentMetaData.CustomPropertyCollection.New(Consts.SourceType, Res.ExcelSource.SourceTypeDescription, SourceTypes.File, DTSCustomPropertyExpressionType.CPET_NONE);
				// The ?? adds the property only when it is missing, defaulting to File. The
				// converter is assigned in both cases.
				sourceTypeProperty.TypeConverter = typeof(SourceTypes).AssemblyQualifiedName;

				// Added with an empty variable name when missing. Validate rejects an empty name
				// only when the source type is Variable.
				var sourceVariableProperty = _helper.GetProperty(Consts.SourceVariable) ?? ComponentMetaData.CustomPropertyCollection.New(Consts.SourceVariable, Res.ExcelSource.SourceVariableDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE);
				sourceVariableProperty.TypeConverter = Utils.GetVariableEditor();

				// Defaults to Xlsx when missing. PreExecute and ReinitializeMetaData cast this
				// value to int for the connection's FormatType.
				var formatProperty = _helper.GetProperty(Consts.Format) ?? ComponentMetaData.CustomPropertyCollection.New(Consts.Format, Res.ExcelSource.FormatDescription, ExcelConnectionManager.FormatTypes.Xlsx, DTSCustomPropertyExpressionType.CPET_NONE);
				formatProperty.TypeConverter = typeof(ExcelConnectionManager.FormatTypes).AssemblyQualifiedName;
			}
			catch (ApplicationException ex)
			{
				bool cancel;
				// The exception message goes into the error event, then the HRESULT exception
				// stops the caller.
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
				// The component is being upgraded.
			}
		}

		/// <summary>
		/// Created in the constructor, so every method can use it for property lookup, error
		/// reporting and column refresh.
		/// </summary>
		private ComponentHelper _helper;

		/// <summary>
		/// Set only by AcquireConnections after Connect succeeds and cleared by ReleaseConnections.
		/// Region, FillColumnNames and PrimeOutput all read through it.
		/// </summary>
		private IExcelConnection _connection;
		/// <summary>
		/// A seekable copy of the source variable's content. It is loaded once, reused by
		/// ReinitializeMetaData and PreExecute, and disposed in PostExecute.
		/// </summary>
		private Stream _stream;
		/// <summary>
		/// Sorted sheet names cached by GetTables. They are reloaded whenever _tablesConnectionId
		/// differs from the current connection manager ID.
		/// </summary>
		private List<string> _tables;
		private string _tablesConnectionId = string.Empty;
		/// <summary>
		/// Stays -1 until PreExecute asks the connection for the index of Sheet. PrimeOutput passes
		/// it to every cell read.
		/// </summary>
		private int _sheetIndex = -1;

		public ExcelSource()
		{
            _helper = new ComponentHelper(this);
		}

		/// <summary>
		/// Called in DataFlow execution tree after connections are acquired, before source reads from stream.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			// The thread culture is switched to the component's LocaleID for the whole read.
			// Convert.ChangeType in ConvertToManagedType and the Regional output type both use the
			// current culture. The finally block restores the original culture.
			base.PrimeOutput(outputs, outputIDs, buffers);

			var currentCulture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID);

			try
			{
				// Create column mapping
				var htOutputColumn2ExcelColumn = CreateColumnsMapping();

				// Get descriptor of error output and additional info to use latter
				int errorOutputId = 0, errorRowDispositionValue = 0;
				// The second value is used as the error output's position, both in
				// OutputCollection and in buffers.
				GetErrorOutputInfo(ref errorOutputId, ref errorRowDispositionValue);

				// Get buffer and output by which we later can write row to error buffer;
				// Also get column for which error occured 
				IDTSOutput100 errorOutput = null;
				PipelineBuffer errorBuffer = null;
				// With fewer than two buffers there is no error output. A detached error output
				// also leaves errorBuffer null, so failing cells raise errors instead of diverting
				// rows.
				if (outputs > 1)
				{
					errorOutput = ComponentMetaData.OutputCollection.GetObjectByID(errorOutputId);
					errorBuffer = errorOutput.IsAttached ? buffers[errorRowDispositionValue] : null;
				}

				// Get buufer and output from which we can read metadata about columns;
				// We buffer output will assigns data with appropriate type to buffer column
				int outputIndex = outputIDs[0] == errorOutputId ? 1 : 0;
				// The primary output is whichever of the first two IDs is not the error output.
				var output = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[outputIndex]);
				var buffer = buffers[outputIndex];
				var oRegion = Region;
				// Region is 1-based; Validate requires Y and X to be at least 1.
				int startRow = oRegion.Y;

				int columnsCount = output.OutputColumnCollection.Count;

				// A Height of -1 means "to the last row". Example: 100 sheet rows and startRow 3
				// give 100 - 3 + 1 = 98 rows.
				int rowsCount = oRegion.Height;
				if (rowsCount == -1)
					rowsCount = _connection.GetRowsCount(Sheet) - startRow + 1;

				// The header row is skipped. In the example above, reading starts at row 4 and
				// covers 97 rows.
				if (FirstRowHasColName)
				{
					startRow++;
					rowsCount--;
				}

				// The count is recorded up front, so it includes rows later diverted to the error
				// output.
				IncrementRowsRead(rowsCount);

				var outputType = OutputType;

				for (int i = 0; i < rowsCount; i++)
				{
					buffer.AddRow();
					for (int j = 0; j < columnsCount; j++)
					{
						IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[j];

						// Output columns without an external metadata link receive nothing from
						// the sheet.
						if (outputColumn.ExternalMetadataColumnID == 0)
							continue;

						var inputColumn = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);

						// The mapping holds 1-based sheet columns keyed by external column name. A
						// column missing from the sheet maps to -1, GetCellValue returns null, and
						// the cell is set to NULL below.
						string cellValue = GetCellValue(_connection, outputType, _sheetIndex, (int)htOutputColumn2ExcelColumn[inputColumn.Name], startRow + i);
						if (string.IsNullOrEmpty(cellValue))
						{
							buffer.SetNull(j);
							continue;
						}

						int errorCode = -1;
						try
						{
							// On success, continue moves to the next column. The code after the
							// catch runs only for conversion errors that the helper does not
							// ignore.
							buffer[j] = ConvertToManagedType(buffer.GetColumnInfo(j).DataType, cellValue);
							continue;
						}
						catch (Exception ex)
						{
							// A return of -1 means the error disposition is to ignore the failure,
							// so the column is left unset and the row continues.
							errorCode = _helper.HandleOutputColumnError(outputColumn, ex);
							if (errorCode == -1)
								continue;
						}

						// Without an attached error output, an error event is fired and the rest
						// of the row is still processed.
						if (errorBuffer == null)
						{
							bool cancel;
							ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { string.Format(Res.Common.FailedToProcess_2P, cellValue, outputColumn.Name) });
							continue;
						}

						// Manulaly pump row to error output along with error meta-data, divert current row from buffer
						buffer.RemoveRow();

						errorBuffer.AddRow();
						int col = -1;
						foreach (IDTSOutputColumn100 oCol in errorOutput.OutputColumnCollection)
						{
							col++;
							// Columns with SpecialFlags, such as error code and error column, are
							// filled by SetErrorInfo, so only ordinary columns are read. They are
							// matched by name, which works because ReinitializeMetaData gives both
							// outputs the same names.
							if (oCol.SpecialFlags == 0)
							{
								try
								{
									errorBuffer[col] = GetCellValue(_connection, outputType, _sheetIndex, (int)htOutputColumn2ExcelColumn[oCol.Name], startRow + i);
								}
								catch
								{
									// A name absent from the mapping makes the (int) unboxing of
									// null throw. The catch leaves that column NULL instead of
									// failing the row.
									errorBuffer.SetNull(col);
								}
							}
						}

						// Assign error information to buffer
						errorBuffer.SetErrorInfo(errorOutput.ID, errorCode, outputColumn.ID);
						// The diverted row carries only the first failing column. The remaining
						// columns of that row are not processed.
						break;
					}
				}

				// Both outputs must be closed, or downstream components wait for more rows.
				buffer.SetEndOfRowset();
				if (errorBuffer != null)
					errorBuffer.SetEndOfRowset();
			}
			catch (Exception ex)
			{
				// Anything thrown outside the per-cell handling, including from Region or
				// CreateColumnsMapping, goes to the helper.
				_helper.HandleFatalPrimeOutputError(ex);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = currentCulture;
			}
		}

		/// <summary>
		/// PreExecute method allows for the component writer to perform any necessary operations before
		/// the Execute method is called for the first time.
		/// e.g.: Typically the component performs operations in the PreExecute method
		/// such as caching column information so that the column information does not have
		/// to be retrieved on each iteration through the Execute method.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			// For a Variable source, the connection opened in AcquireConnections is reconnected to
			// the variable's stream. The format must be set before Connect. A File source keeps
			// the connection as acquired.
			if (SourceType == SourceTypes.Variable)
			{
				LoadStreamIfNeeded();

				_connection.FormatType = (int)Format;
				_connection.Connect(_stream);
			}

			// Get sheet index
			_sheetIndex = _connection.GetSheetIndex(Sheet);
		}

		/// <summary>
		/// PostExecute method allows the component to perform whatever cleanup tasks it might need to do.
		/// e.g.: releasing object references
		/// or resetting member variables that might be used on subsequent iterations.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			// Disposing and nulling the stream makes the next execution reload the variable
			// instead of reusing old content.
			if (_stream != null)
			{
				_stream.Dispose();
				_stream = null;
			}
		}

		/// <summary>
		/// Acquire connections to connection managers used by component.
		/// </summary>
		/// <param name="transaction">
		/// Identifies the transaction currently used by the package that contains this component.
		/// </param>
		public override void AcquireConnections(object transaction)
		{
			// Only one connection manager supported and it is mandatory
			if (_connection != null)
			{
				// A non-null connection means connections were acquired again without
				// ReleaseConnections, which is reported as an error.
				bool cancel;
				ErrorSupport.FireError(-1071636470, out cancel);
				throw new PipelineComponentHResultException(-1071636470);
			}
			// Get the connection manager
			IDTSRuntimeConnection100 item;
			try
			{
				// The collection indexer throws when no runtime connection has this name, which is
				// reported as a missing connection.
				item = ComponentMetaData.RuntimeConnectionCollection[Consts.ExcelConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.ExcelConnection });
				throw new PipelineComponentHResultException(-1071611878);
			}

			IDTSConnectionManager100 cm = item.ConnectionManager;
			// The runtime connection exists but has no connection manager assigned.
			if (cm == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { item.ConnectionManagerID });
				throw new PipelineComponentHResultException(-1071611877);
			}

			try
			{
				// Get the connection
				var connectionManager = (IExcelConnection)cm.AcquireConnection(null);
				// _connection is assigned only after Connect succeeds, so a failed attempt leaves
				// it null for the next try.
				connectionManager.Connect();
				_connection = connectionManager;
			}
			catch (Exception e)
			{
				_helper.HandleAcquireConnectionError(e);
			}
		}

		/// <summary>
		/// Release connections.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (_connection != null)
			{
				// Nulling the field lets AcquireConnections run again without tripping its
				// duplicate check.
				_connection.Close();
				_connection = null;
			}
		}

		/// <summary>
		/// Validates the component metadata and custom properties.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			// The license check runs before any metadata checks.
			_helper.VerifyLicensed();

			var result = base.Validate();
			if (result == DTSValidationStatus.VS_ISCORRUPT)
				return result;

			// Check number of inputs
			if (ComponentMetaData.InputCollection.Count > 0)
				return DTSValidationStatus.VS_ISCORRUPT;

			// Check number of outputs
			if (ComponentMetaData.OutputCollection.Count != 2)
			{
				// Exactly two outputs are required: the primary output and the error output.
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 2 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

		    // Check error settings
		    if (!ComponentMetaData.UsesDispositions)
		    {
                // The error output and the row diversion in PrimeOutput rely on dispositions, so
                // they are required.
                bool cancel;
                ErrorSupport.FireError(-1073450961, out cancel);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

			// Check does we need tho validate external metadata
			if (!ComponentMetaData.ValidateExternalMetadata)
				return result;

			// Validate primary output
			if (string.IsNullOrEmpty(Sheet))
			{
				// Problems with the sheet, region and variable return VS_NEEDSNEWMETADATA instead
				// of corrupt.
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.ExcelSource.SheetNotSpecified });
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			// Start column and row must be at least 1. Width and height must be -1, meaning to the
			// sheet's end, or at least 1. For example, a width of 0 fails and -1 passes. Reading
			// Region uses _connection when the region string names a range.
			var region = Region;
			if (region.X < 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.ExcelSource.InvalidStartCol });
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			if (region.Width != -1 && region.Width < 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.ExcelSource.InvalidWidth });
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			if (region.Y < 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.ExcelSource.InvalidStartRow });
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			if (region.Height != -1 && region.Height < 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.ExcelSource.InvalidHeight });
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			if (SourceType == SourceTypes.Variable && string.IsNullOrEmpty(SourceVariable))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.ExcelSource.SourceVariableNotSelected });
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

		    int errorOutputId = 0, errorRowDipositionValue = 0;
		    GetErrorOutputInfo(ref errorOutputId, ref errorRowDipositionValue);
		    // When the error output is not at position 0, the primary output is at 0; otherwise it
		    // is at 1.
		    IDTSOutput100 output = ComponentMetaData.OutputCollection[errorRowDipositionValue != 0 ? 0 : 1];

		    // A primary output with no external columns has not had its metadata built yet.
		    if (output.ExternalMetadataColumnCollection.Count == 0)
		    {
		        return DTSValidationStatus.VS_ISBROKEN;
		    }

			return result;
		}

		#endregion

		#region BasicPipelineComponent Methods

		/// <summary>
		/// Set up the output columns, properties, configurations, etc. of the component. 
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// This method guarantees a fresh component.
			RemoveAllInputsOutputsAndCustomProperties();

			// External metadata validation is on by default, so Validate runs the sheet and region
			// checks below.
			ComponentMetaData.ValidateExternalMetadata = true;

			_helper.SetDescriptionAndContactInfo(Res.ExcelSource.Description);
			_helper.SetRuntimeConnection(Consts.ExcelConnection, Res.ExcelSource.ConnectionDescription);

			_helper.SetComponentObjectReference();

			// Add custom properties
			var property = ComponentMetaData.CustomPropertyCollection.New(Consts.Sheet, Res.ExcelSource.SheetDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY);
			// CPET_NOTIFY lets the sheet be set by an expression.
			property.TypeConverter = Utils.GetTableEditor();

			ComponentMetaData.CustomPropertyCollection.New(Consts.FirstRowHasColName, Res.ExcelSource.FirstRowHasColNameDescription, true, DTSCustomPropertyExpressionType.CPET_NONE);
			// The default is "X,Y,Width,Height", in the format that GetRectangleFromString parses.
			// Each -1 means up to the last column or row.
			ComponentMetaData.CustomPropertyCollection.New(Consts.Region, Res.ExcelSource.RegionDescription, "0,0,-1,-1", DTSCustomPropertyExpressionType.CPET_NOTIFY);

			property = ComponentMetaData.CustomPropertyCollection.New(Consts.OutputType, Res.ExcelSource.OutputTypeDescription, OutputTypes.FormattedValue, DTSCustomPropertyExpressionType.CPET_NONE);
			property.TypeConverter = typeof(OutputTypes).AssemblyQualifiedName;

			ComponentMetaData.CustomPropertyCollection.New(Consts.TrimColumnNames, Res.ExcelSource.TrimColumnNamesDescription, true, DTSCustomPropertyExpressionType.CPET_NONE);

			property = ComponentMetaData.CustomPropertyCollection.New(Consts.SourceType, Res.ExcelSource.SourceTypeDescription, SourceTypes.File, DTSCustomPropertyExpressionType.CPET_NONE);
			property.TypeConverter = typeof(SourceTypes).AssemblyQualifiedName;

			property = ComponentMetaData.CustomPropertyCollection.New(Consts.SourceVariable, Res.ExcelSource.SourceVariableDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE);
			property.TypeConverter = Utils.GetVariableEditor();

			property = ComponentMetaData.CustomPropertyCollection.New(Consts.Format, Res.ExcelSource.FormatDescription, ExcelConnectionManager.FormatTypes.Xlsx, DTSCustomPropertyExpressionType.CPET_NONE);
			property.TypeConverter = typeof(ExcelConnectionManager.FormatTypes).AssemblyQualifiedName;

			// Add primary output
			var output = ComponentMetaData.OutputCollection.New();
			output.Name = Res.ExcelSource.OutputName;
			// External metadata columns give PrimeOutput the names it uses to look up sheet
			// columns.
			output.ExternalMetadataColumnCollection.IsUsed = true;
			// Validate rejects the component when UsesDispositions is false.
			ComponentMetaData.UsesDispositions = true;

			// Add error output
			AddErrorOutput(Res.ExcelSource.ErrorOutput, 0, 0);
		}

		/// <summary>
		/// Regenerates output columns to those that are currently available via the connection manager.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			// Outside the designer with a Variable source, the variable's content is read so the
			// header row can be taken from it.
			if (!Utils.IsRunningInDesignMode() && SourceType == SourceTypes.Variable)
			{
				LoadStreamIfNeeded();

				_connection.FormatType = (int)Format;
				_connection.Connect(_stream);
			}

			// Check if table is selected
			if (string.IsNullOrEmpty(Sheet))
				throw new PipelineComponentHResultException(Res.ExcelSource.SheetNotSpecified, -1071628250);

			// The names come from the current sheet, so rerunning this picks up renamed or added
			// header cells.
			var columns = FillColumnNames();

			// Each output gets its own list and its own RefreshColumn objects. All columns start
			// as DT_WSTR of length 250, and PrimeOutput converts the cell strings when the user
			// changes types.
			var columns2 = new ArrayList();
			var columns3 = new ArrayList();
			foreach (string t in columns)
			{
				var refreshColumn = new RefreshColumn {
					Name = t,
					DataType = DataType.DT_WSTR,
					Length = 250
				};
				var refreshColumn2 = new RefreshColumn {
					Name = t,
					DataType = DataType.DT_WSTR,
					Length = 250
				};
				columns2.Add(refreshColumn);
				columns3.Add(refreshColumn2);
			}

			int errorOutputId = 0, errorRowDipositionValue = 0;
			GetErrorOutputInfo(ref errorOutputId, ref errorRowDipositionValue);

			IDTSOutput100 primaryOutput;
			IDTSOutput100 errorOutput;
			// Same position rule as Validate: error at 0 means primary at 1.
			if (errorRowDipositionValue == 0)
			{
				primaryOutput = ComponentMetaData.OutputCollection[1];
				errorOutput = ComponentMetaData.OutputCollection[0];
			}
			else
			{
				primaryOutput = ComponentMetaData.OutputCollection[0];
				errorOutput = ComponentMetaData.OutputCollection[1];
			}

			var mappings = new OrderedDictionary();
			mappings[primaryOutput.Name] = columns2;
			mappings[errorOutput.Name] = columns3;

			_helper.RefreshOutputColumns(mappings, false, false);
		}

		public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
		{
			// Switching to File clears SourceVariable so a stale variable name is not kept. The
			// requested value is then applied normally.
			if (propertyName == Consts.SourceType && (SourceTypes)propertyValue == SourceTypes.File)
			{
				base.SetComponentProperty(Consts.SourceVariable, string.Empty);
			}

			return base.SetComponentProperty(propertyName, propertyValue);
		}

		#endregion

		#region Interfaces members 

		string[] ITableNamesProvider.GetTables(ConnectionManager cm)
		{
			// The cache key is the ID of the component's first runtime connection.
			string key = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (_tablesConnectionId != key)
			{
				_tables = new List<string>();
				// A separate connection is acquired from the given manager, so _connection is not
				// touched. It is closed in finally.
				var cm2 = (IExcelConnection)cm.AcquireConnection(null);
				cm2.Connect();

				try
				{
					_tables.AddRange(cm2.GetSheetsList());
					_tables.Sort();
					// The key is stored only after the list loads, so a failed load is retried on
					// the next call.
					_tablesConnectionId = key;
				}
				finally
				{
					cm2.Close();
				}
			}

			return _tables.ToArray();
		}

		#endregion

		// Not supported functions

		#region Only valid for input 

		/// <summary>
		/// Wizard can not add any inputInfos
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			// A source has no inputs, and Validate reports any input as corrupt.
			bool cancel;
			ErrorSupport.FireError(-1071611890, out cancel);
			throw new PipelineComponentHResultException(-1071611890);
		}

		/// <summary>
		/// Wizard can not delete any inputInfos
		/// </summary>
		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611888, out cancel);
			throw new PipelineComponentHResultException(-1071611888);
		}

		#endregion

		#region Only valid for output

		/// <summary>
		/// Wizard can not add any outputInfos
		/// </summary>
		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			// The two outputs are fixed; Validate requires exactly two.
			bool cancel;
			ErrorSupport.FireError(-1071611889, out cancel);
			throw new PipelineComponentHResultException(-1071611889);
		}

		/// <summary>
		/// Wizard can not delete any outputInfos
		/// </summary>
		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611887, out cancel);
			throw new PipelineComponentHResultException(-1071611887);
		}

		/// <summary>
		/// Describe error code of redirected buffer. We use standard code for this message.
		/// </summary>
		public override string DescribeRedirectedErrorCode(int iErrorCode)
		{
			string description = null;
			// Only this one code is described. Every other code returns null.
			if (iErrorCode == -1071628257)
				description = ComponentMetaData.GetErrorDescription(iErrorCode);
			return description;
		}

		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			var outputInfo = ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID);
			// Types can be set freely because PrimeOutput converts each cell string to the
			// column's buffer type.
			outputInfo.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#endregion

		#endregion

		#region Properties

		[Browsable(false)]
		public static string ComponentDescription { get { return Res.ExcelSource.Description; } }

		[Browsable(false)]
		public static string ComponentDisplayName { get { return Res.ExcelSource.DisplayName; } }

		#endregion

		#region Internals

		/// <summary>
		/// GetProperty looks custom properties up by these strings, so they must match the names
		/// stored with the component.
		/// </summary>
		internal static class Consts
		{
			public const string ExcelConnection = "EXCEL+";

			public const string Sheet = "Worksheet";
			public const string Format = "Format";
			public const string FirstRowHasColName = "FirstRowHasColumnName";
			public const string TrimColumnNames = "TrimColumnNames";
			public const string Region = "Region";
			public const string OutputType = "OutputType";
			public const string SourceType = "SourceType";
			public const string SourceVariable = "SourceVariable";

			/// <summary>
			/// Placeholder names are 1-based: Column1, Column2 and so on.
			/// </summary>
			public const string Column_1P = "Column{0}";
			public const int DefaultColumnLen = 250;
		}

		/// <summary>
		/// Selects which cell accessor GetCellValue uses.
		/// </summary>
		internal enum OutputTypes
		{
			FormattedValue = 0,
			RawValue,
			Formula,
			Regional
		}
		internal enum SourceTypes
		{
			File = 0,
			Variable
		}

		internal ExcelConnection Connection
		{
			// Throws InvalidCastException when the connection is some other IExcelConnection
			// implementation, and returns null when no connection is held.
			get { return (ExcelConnection)_connection; }
		}

		internal string Sheet
		{
			get { return _helper.GetProperty(Consts.Sheet).Value.ToString(); }
		} // Sheet to export

		internal bool FirstRowHasColName { get { return (bool)_helper.GetProperty(Consts.FirstRowHasColName).Value; } } // If true first row contains names for columns

		internal bool TrimColumnNames { get { return (bool)_helper.GetProperty(Consts.TrimColumnNames).Value; } } // If true, all names of columns will be trimmed before importing to data flow field names

		internal Rectangle Region
		{
			get
			{
				// A string without the whole-sheet marker is treated as a named range. The
				// connection resolves it to a rectangle, which is turned into text and then parsed
				// again.
				var regionStr = _helper.GetPropertyAsString(Consts.Region);
				if (!regionStr.Contains(Res.ExcelSource.ExportWholeSheetMsg))
				{
					int startCol, startRow, width, height;
					_connection.GetNamedRangeRegion(Sheet, regionStr, out startCol, out startRow, out width, out height);
					regionStr = GetStringFromRectangle(new Rectangle(startCol, startRow, width, height));
		        }
				return GetRectangleFromString(regionStr);
			}
		}

		internal OutputTypes OutputType
		{
			get { return (OutputTypes)_helper.GetProperty(Consts.OutputType).Value; }
		}

		internal ExcelConnectionManager.FormatTypes Format
		{
			get { return (ExcelConnectionManager.FormatTypes)_helper.GetProperty(Consts.Format).Value; }
		}

		internal string SourceVariable
		{
			get { return _helper.GetProperty(Consts.SourceVariable).Value.ToString(); }
		}

		internal SourceTypes SourceType
		{
			get { return (SourceTypes)_helper.GetProperty(Consts.SourceType).Value; }
		}
		#endregion

		#region Helpers
		internal static Rectangle GetRectangleFromString(string region)
		{
			// Expects four comma-separated integers. For example, "2,3,-1,10" gives X 2, Y 3,
			// Width -1 and Height 10. Convert.ToInt32 throws on text that is not a number.
			var parts = region.Split(new[] { ',' });
			Utils.Requires(parts.Length == 4, "Invalid rectangle");

			return new Rectangle(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2]), Convert.ToInt32(parts[3]));
		}

		internal static string GetStringFromRectangle(Rectangle val)
		{
			// The inverse of GetRectangleFromString, using the same X,Y,Width,Height order.
			return string.Format("{0},{1},{2},{3}", val.X, val.Y, val.Width, val.Height);
		}

		private ArrayList FillColumnNames()
		{
			var resultColumns = new ArrayList();
			var region = Region;

			int startCol = region.X;
			int columnsCount = region.Width;
			// A width of -1 reads to the last column. For example, 10 columns starting at column 3
			// give 10 - 3 + 1 = 8.
			if (columnsCount == -1)
				columnsCount = _connection.GetColumnsCount(Sheet) - startCol + 1;

			if (FirstRowHasColName)
			{
				int sheetIndex = _connection.GetSheetIndex(Sheet);
				int startRow = region.Y;

				// Duplicate names are detected case-insensitively.
				var hashSet = Utils.CreateCaseInsensitiveHashtable();
				for (int i = 0; i < columnsCount; i++)
				{
					// Header text is read from the region's first row as formatted values, made
					// valid by the helper, and then optionally trimmed.
					string columnName = ComponentHelper.GetValidColumnName(_connection.GetCellValue(sheetIndex, startCol + i, startRow));

					if (TrimColumnNames)
						columnName = columnName.Trim();

					if (string.IsNullOrEmpty(columnName))
						columnName = string.Format(Consts.Column_1P, (1 + i));

					string column = columnName;
					int suffix = 1;
					// A name is suffixed until it is unique. For example, "Name", "name", "Name"
					// become Name, name1, Name2, because "Name1" collides with "name1".
					while (hashSet.Contains(column))
					{
						column = string.Format("{0}{1}", columnName, suffix);
						suffix++;
					}

					hashSet[column] = null;

					resultColumns.Add(column);
				}
			}
			else
			{
				for (int i = 0; i < columnsCount; i++)
				{
					resultColumns.Add(string.Format(Consts.Column_1P, (1 + i)));
				}
			}

			return resultColumns;
		}

		private Hashtable CreateColumnsMapping()
		{
			var htOutputColumn2ExcelColumn = new Hashtable();

			int errorOutputId = 0, errorRowDipositionValue = 0;
			GetErrorOutputInfo(ref errorOutputId, ref errorRowDipositionValue);

			// The primary output is chosen by the same position rule as Validate and
			// ReinitializeMetaData.
			IDTSOutput100 primaryOutput = ComponentMetaData.OutputCollection[errorRowDipositionValue == 0 ? 1 : 0];
			var columns = FillColumnNames();
			int columnsCount = primaryOutput.ExternalMetadataColumnCollection.Count;

			var region = Region;
			int startCol = region.X;

			for (int i = 0; i < columnsCount; i++)
			{
				var imcol = primaryOutput.ExternalMetadataColumnCollection[i];
				// External columns are matched by name against the header list just reread. For
				// example, with startCol 2 and "Price" third in the list, it maps to sheet column
				// 4.
				int indexOfColumn = columns.IndexOf(imcol.Name);
				if (indexOfColumn == -1)
				{
					_helper.FireWarning(Res.Common.ColumnNotFound_1P, imcol.Name);
					// A missing column gets a warning instead of an error. Its -1 makes every cell
					// in that column NULL.
					htOutputColumn2ExcelColumn[imcol.Name] = -1;
				}
				else
				{
					htOutputColumn2ExcelColumn[imcol.Name] = startCol + indexOfColumn;
				}
			}

			return htOutputColumn2ExcelColumn;
		}

		private void LoadStreamIfNeeded()
		{
            // Load file if not loaded yet
            if (_stream == null)
            {
                // The variable is loaded only on the first call, and the result is wrapped so it
                // can be repositioned.
                var rowStream = _helper.LoadStream(SourceVariable, true, 65001);
                _stream = Utils.GetSeekableStream(rowStream);
            }

            // Reset positon
            _stream.Position = 0;
        }

		internal static string GetCellValue(IExcelConnection connection, OutputTypes outputType, int sheetIndex, int colIndex, int rowIndex)
		{
			string result = null;
			if (colIndex == -1)
			{
				// The -1 set by CreateColumnsMapping for a missing column yields null without
				// asking the connection.
				return result;
			}

			switch (outputType)
			{
				case OutputTypes.FormattedValue:
					result = connection.GetCellValue(sheetIndex, colIndex, rowIndex);
					break;
				case OutputTypes.RawValue:
					result = connection.GetCellRawValue(sheetIndex, colIndex, rowIndex);
					break;
				case OutputTypes.Formula:
					result = connection.GetCellFormula(sheetIndex, colIndex, rowIndex);
					break;
				case OutputTypes.Regional:
					// a number in the machine's regional format; any other value as the cell shows it
					double number;
					// The raw value is parsed with the invariant culture and printed in the
					// current culture, which PrimeOutput has set to LocaleID. For example, a raw
					// "1234.5" under a German locale becomes "1234,5". Non-numeric cells fall back
					// to the formatted value.
					result = connection.GetCellRawValue(sheetIndex, colIndex, rowIndex);
					result = double.TryParse(result, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)
						? number.ToString(System.Globalization.CultureInfo.CurrentCulture)
						: connection.GetCellValue(sheetIndex, colIndex, rowIndex);
					break;
				default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, outputType));
			}
			return result;
		}

		private object ConvertToManagedType(DataType type, string value)
		{
			// With an invariant LocaleID the string is returned unchanged, and the buffer setter
			// handles the conversion.
			if (ComponentMetaData.LocaleID == CultureInfo.InvariantCulture.LCID)
				return value;

			// This call will clean format flags of "type".
			bool isRecognized = false;
			type = ConvertBufferDataTypeToFitManaged(type, ref isRecognized);

			// The cleaned buffer type is mapped to its CLR type. Convert.ChangeType then parses
			// with the current thread culture, so a German locale turns "1,5" into 1.5 for a DT_R8
			// column.
			var t = BufferTypeToDataRecordType(type);
			return Convert.ChangeType(value, t);
		}

		#endregion
	}
}
