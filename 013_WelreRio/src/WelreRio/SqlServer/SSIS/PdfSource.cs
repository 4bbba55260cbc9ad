/*
 * Reads one table, or a run of merged tables, from a PDF file and emits its rows as string columns
 * through an SSIS data flow source that has a primary and an error output. At design time
 * ProvideComponentProperties creates the settings and outputs, and ReinitializeMetaData turns the
 * names from PreviewTable into DT_WSTR(250) columns on both outputs. At run time
 * AcquireConnections records the file path, then PrimeOutput maps each external column to a table
 * position through FetchDataTableLookup and writes the rows returned by PdfTable.GetDataRows. The
 * parsed tables are cached in _tables across calls; the cache is dropped when the path changes and
 * in PostExecute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using GemBox.Document;
using GemBox.Document.Tables;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	[DataFlowDynamic]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
    [DtsPipelineComponent
		(
			ComponentType = ComponentType.SourceAdapter,
            IconResource = "Pdf.Source.Icon.ico",
            LocalizationType = typeof(PdfSource),
            UITypeName = "WelreRio.SqlServer.SSIS.PdfSourceUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
		)
	]
	public class PdfSource : PipelineComponentEx
	{
		#region Constants

		/// <summary>
		/// Initialize and the property accessors look settings up by these names, so a renamed
		/// constant no longer finds values already stored in component metadata.
		/// </summary>
		internal static class Consts
		{
			public const string PasswordProperty = "Password";
			public const string ContainsColumnNamesProperty = "ContainsColumnNames";
			public const string MergeTablesProperty = "MergeTables";
			public const string TableIndexProperty = "TableIndex";
			public const string LastRowsToSkipProperty = "LastRowsToSkip";
			public const string SkipIncompleteRowsProperty = "SkipIncompleteRows";
			public const string TableFindTypeProperty = "TableFindType";
			public const string TableFindProperty = "TableFind";

			/// <summary>
			/// Name of the runtime connection whose manager supplies the PDF file path in
			/// AcquireConnections.
			/// </summary>
			public const string FileConnection = "FILE";

			/// <summary>
			/// The number is 1-based, so the third generated column is named Column3.
			/// </summary>
			public const string Column_1P = "Column{0}";
			public const int DefaultColumnLen = 250;

			/// <summary>
			/// Splits IndexAndRowRegex criteria: "2;^Total" gives index 2 and regex "^Total". Only
			/// the first delimiter splits, so the regex part may itself contain ';'.
			/// </summary>
			public const char TableFindDelimiter = ';';
		}

		#endregion

		#region Enumerations

		/// <summary>
		/// Enumerates SKIP INCOMPLETE ROWS property values.
		/// </summary>
		public enum SkipIncompleteRowsScope
		{
			/// <summary>
			/// Incomplete rows are not handled as a special case and they are output as-is.
			/// </summary>
			None = 0,
			/// <summary>
			/// Only incomplete rows that are at the end of the table bottom right are filtered out.
			/// </summary>
			BottomRows = 1,
			/// <summary>
			/// Filter out all incomplete rows.
			/// </summary>
			All = 2
		}

		/// <summary>
		/// Enumerates what type of expression should be used to locate the table in the document.
		/// </summary>
		public enum FindTableBy
		{
			/// <summary>
			/// Table index expression.
			/// </summary>
			Index = 0,
			/// <summary>
			/// First row starting with this regular expression.
			/// </summary>
			RowRegex = 1,
			/// <summary>
			/// Table index and first row matching this regular expression, separated by the delimiter.
			/// </summary>
			IndexAndRowRegex = 2
		}

		#endregion

		private ComponentHelper h;

		/// <summary>
		/// Set by AcquireConnections, which also clears _tables when the path differs from the one
		/// stored here.
		/// </summary>
		private string _pdfFileFullPath;

		/// <summary>
		/// Filled on first use by GetTables; null means the file has not been parsed yet.
		/// </summary>
		private List<GemBox.Document.Tables.Table> _tables;

		public PdfSource()
		{
			h = new ComponentHelper(this);
		}

		#region Overrides
		public override void Initialize()
		{
			base.Initialize();

			// No custom properties means ProvideComponentProperties has not run yet, so there is
			// nothing to upgrade.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				// Obtain component and connection references for direct access to its properties.
				h.SetComponentObjectReference();

				IDTSCustomProperty100 p;

				// Create and initialize properties added in newer versions.
				p = h.GetProperty(Consts.SkipIncompleteRowsProperty);
				// Metadata saved before SkipIncompleteRows existed gets the property with the
				// BottomRows default. The type converter is assigned in both cases, so the value
				// is treated as the enum.
				if (p == null)
					p = ComponentMetaData.CustomPropertyCollection.New(Consts.SkipIncompleteRowsProperty, Res.PdfSource.SkipIncompleteRowsDescription, SkipIncompleteRowsScope.BottomRows);
				p.TypeConverter = typeof(SkipIncompleteRowsScope).AssemblyQualifiedName;

				p = h.GetProperty(Consts.TableFindTypeProperty);
				// Older metadata holds a TableIndex property instead of the
				// TableFindType/TableFind pair. It is replaced by Index mode with TableFind set to
				// the old index text. The old value must be read before RemoveObjectByID deletes
				// the property.
				if (p == null)
				{
					IDTSCustomProperty100 oldProp = ComponentMetaData.CustomPropertyCollection.FindByName(Consts.TableIndexProperty);
					p = ComponentMetaData.CustomPropertyCollection.New(Consts.TableFindTypeProperty, Res.PdfSource.TableFindTypeDescription, FindTableBy.Index);
					p.TypeConverter = typeof(FindTableBy).AssemblyQualifiedName;
					ComponentMetaData.CustomPropertyCollection.New(Consts.TableFindProperty, Res.PdfSource.TableFindDescription, oldProp.Value.ToString());
					ComponentMetaData.CustomPropertyCollection.RemoveObjectByID(oldProp.ID);
				}
			}
			catch (ApplicationException ex)
			{
				// An ApplicationException is reported as an error event and then rethrown as a
				// failing HRESULT. Any other exception is swallowed by the next handler.
				bool pbCancel = false;
				ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, ex.Message);
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
				// Ignore it when called in newer version.
			}
		}

		/// <summary>
		/// Each output column linked to an external metadata column gets the string at the file
		/// position from the lookup. Empty or missing values become NULL. If a value cannot be
		/// stored, the row either raises an error event or is moved whole into the error buffer,
		/// depending on whether an error output is attached.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			try
			{
				// Lookup external metadata columns in output.
				Hashtable lookup = FetchDataTableLookup();

				IDTSOutput100 errorOutput = null;
				PipelineBuffer errorBuffer = null;

				int errorOutputID = 0;
				int errorOutputPairID = 0;

				// Associate the input with the corresponding buffer and get error output info if any. 
				GetErrorOutputInfo(ref errorOutputID, ref errorOutputPairID);
				// With a single output in this call, errorBuffer stays null, so conversion
				// failures are reported as error events instead of being redirected.
				if (outputs > 1)
				{
					errorOutput = ComponentMetaData.OutputCollection.GetObjectByID(errorOutputID);
					errorBuffer = errorOutput.IsAttached ? buffers[errorOutputPairID] : null;
				}

				// The order of outputIDs is not fixed. If the first ID is the error output, the
				// primary output is at index 1: for example, outputIDs {7, 5} with error output 7
				// gives outputIndex 1.
				int outputIndex = outputIDs[0] == errorOutputID ? 1 : 0;
				IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[outputIndex]);
				PipelineBuffer buffer = buffers[outputIndex];

				int columns = output.OutputColumnCollection.Count;

				// The table is located again from the cached tables. The header, incomplete rows
				// and the configured trailing rows are removed before the rows arrive here.
				var dataRows = GetSelectedTable().GetDataRows(GetSkipIncompleteRowsScope(), GetLastRowsToSkip());

				foreach (var dataRow in dataRows)
				{
					// Increment the number of rows read from the source.
					IncrementRowsRead(1);

					buffer.AddRow();
					for (int i = 0; i < columns; i++)
					{
						IDTSOutputColumn100 column = output.OutputColumnCollection[i];
						// Columns with no external link are left unset in the new buffer row.
						if (column.ExternalMetadataColumnID != 0)
						{
							IDTSExternalMetadataColumn100 externalColumn = output.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);
							string val = GetValueOrNull(dataRow, (int)lookup[externalColumn.Name]);
							if (string.IsNullOrEmpty(val))
								buffer.SetNull(i);
							else
							{
								int hr;
								try
								{
									// Assigning the string makes the buffer convert it to the
									// column's data type. On success, processing moves to the next
									// column.
									buffer[i] = (object)val;
									continue;
								}
								catch (Exception ex)
								{
									hr = h.HandleOutputColumnError(column, ex);
									// A result of -1 leaves the column as it is and moves on. Any
									// other value is used below as the error code for this row.
									if (hr == -1)
										continue;
								}

								// Without an attached error output, the failure only raises an
								// event. The row stays in the primary buffer and its remaining
								// columns are still processed.
								if (errorBuffer == null)
								{
									bool pbCancel = false;
									ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, string.Format(Res.Common.FailedToProcess_2P, val, column.Name));
								}
								else
								{
									// Redirect full row to error output.
									buffer.RemoveRow();
									// The row was removed from the primary buffer first, so each
									// row lands in exactly one output.
									errorBuffer.AddRow();

									int idx = -1;
									foreach (IDTSOutputColumn100 errorCol in errorOutput.OutputColumnCollection)
									{
										idx++;

										// Columns with special flags, such as the error code and
										// error column slots, are skipped here and filled by
										// SetErrorInfo.
										if (errorCol.SpecialFlags != 0)
											continue;

										try
										{
											// Columns are matched by name through the lookup. A
											// name missing from the lookup, or a value the column
											// cannot hold, leaves NULL instead of aborting the
											// redirect.
											errorBuffer[idx] = GetValueOrNull(dataRow, (int)lookup[errorCol.Name]);
										}
										catch
										{
											errorBuffer.SetNull(idx);
										}
									}

									// Set optional error and error column info.
									errorBuffer.SetErrorInfo(errorOutput.ID, hr, column.ID);

									// Once a row is redirected, its remaining columns are not
									// processed.
									break;
								}
							}
						}
					}
				}

				// Indicate end of rowset.
				buffer.SetEndOfRowset();
				if (errorBuffer != null)
					errorBuffer.SetEndOfRowset();
			}
			catch (Exception ex)
			{
				h.HandleFatalPrimeOutputError(ex);
			}
		}

		/// <summary>
		/// A column missing from the file maps to -1 in the lookup, which yields null here.
		/// </summary>
		static string GetValueOrNull(string[] row, int index)
		{
			// For example, index -1, or index 4 on a 3-cell row, returns null, which PrimeOutput
			// writes as NULL.
			if (index >= 0 && index < row.Length)
				return row[index];
			else
				return null;
		}

		public override void PostExecute()
		{
			base.PostExecute();

			// Dropping the cache makes the next execution reload and reparse the file.
			_tables = null;
		}

		/// <summary>
		/// Returns a hashtable with output column names as hash keys and their
		/// corresponding file column indexes as hash values.
		/// </summary>
		private Hashtable FetchDataTableLookup()
		{
			Hashtable lookup = new Hashtable();

			int errorOutputID = 0;
			int errorOutputIndex = 0;

			GetErrorOutputInfo(ref errorOutputID, ref errorOutputIndex);

			// Takes whichever output is not the error output: error output at index 1 selects
			// output 0, and error output at index 0 selects output 1.
			IDTSOutput100 output = ComponentMetaData.OutputCollection[errorOutputIndex != 0 ? 0 : 1];

			List<string> fileColumnNames = PreviewTable().ToList();

			// Names are matched against PreviewTable's names with List.IndexOf, which compares
			// strings exactly. An unmatched column raises a warning and maps to -1 instead of
			// failing the run.
			for (int i = output.ExternalMetadataColumnCollection.Count, j = 0; j < i; j++)
			{
				IDTSExternalMetadataColumn100 externalColumn = output.ExternalMetadataColumnCollection[j];
				int index = fileColumnNames.IndexOf(externalColumn.Name);
				if (index == -1)
				{
					h.FireWarning(Res.Common.ColumnNotFound_1P, externalColumn.Name);
					lookup[externalColumn.Name] = -1;
				}
				else
				{
					lookup[externalColumn.Name] = index;
				}
			}

			return lookup;
		}

		private string[] PreviewTable()
		{
			var firstRow = GetSelectedTable().HeaderRow;
			List<string> previewColumns = new List<string>();
			// With a header row, names come from its cells after GetValidColumnName. An empty name
			// is replaced by its position. If the names are otherwise unchanged, cells "Name", "",
			// "Name" become Name, Column2, Name_1.
			if (DoFileContainsColumnNames())
			{
				Hashtable usedColumnNames = Utils.CreateCaseInsensitiveHashtable();
				for (int i = 0; i < firstRow.Length; i++)
				{
					string name = ComponentHelper.GetValidColumnName(firstRow[i]);
					if (string.IsNullOrEmpty(name))
						name = string.Format(Consts.Column_1P, (object)(1 + i));
					// Make sure the name is unique.
					string uniqueName = name;
					int j = 1;
					// The suffix counts up from 1 until a free name is found, so a third "Name"
					// becomes Name_2.
					while (usedColumnNames.Contains(uniqueName))
					{
						// Found a match try another name
						uniqueName = string.Format("{0}_{1}", name, (object)j);
						++j;
					}
					usedColumnNames[uniqueName] = null;
					previewColumns.Add(uniqueName);
				}
			}
			else
			{
				// Without a header row, the header cells only set the count: a 4-cell first row
				// yields Column1 to Column4.
				for (int i = 0; i < firstRow.Length; i++)
					previewColumns.Add(string.Format(Consts.Column_1P, (object)(1 + i)));
			}
			return previewColumns.ToArray();
		}

		/// <summary>
		/// A missing FILE connection, or one with no connection manager, raises an error event and
		/// throws. The manager's result is cast to string and used as the PDF path.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			IDTSRuntimeConnection100 connection;

			try
			{
				connection = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
			}
			catch (Exception)
			{
				ErrorSupport.FireErrorWithArgs(-1071611878, out bool pbCancel, Consts.FileConnection);
				throw new PipelineComponentHResultException(-1071611878);
			}

			IDTSConnectionManager100 connectionMgr = connection.ConnectionManager;

			if (connectionMgr == null)
			{
				ErrorSupport.FireErrorWithArgs(-1071611877, out bool pbCancel, connection.ConnectionManagerID);
				throw new PipelineComponentHResultException(-1071611877);
			}

			try
			{
				string path = (string)connectionMgr.AcquireConnection(null);
				// Only a different path invalidates the cache, so repeated calls for the same file
				// reuse the parsed tables.
				if (path != _pdfFileFullPath)
					_tables = null;
				_pdfFileFullPath = path;
			}
			catch (Exception ex)
			{
				h.HandleAcquireConnectionError(ex);
			}
		}

		/// <summary>
		/// The checks run in this order: no inputs, exactly two outputs, dispositions enabled, then
		/// a non-empty table locator. Only the locator check returns VS_ISBROKEN; the others return
		/// VS_ISCORRUPT. External columns on output 0 are checked only when
		/// ValidateExternalMetadata is on.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			h.VerifyLicensed();

			DTSValidationStatus status = base.Validate();

			if (status != DTSValidationStatus.VS_ISCORRUPT)
			{
				if (ComponentMetaData.InputCollection.Count > 0)
					return DTSValidationStatus.VS_ISCORRUPT;

				if (ComponentMetaData.OutputCollection.Count != 2)
				{
					bool pbCancel = false;
					ErrorSupport.FireErrorWithArgs(-1071636456, out pbCancel, 2);
					return DTSValidationStatus.VS_ISCORRUPT;
				}

				if (!ComponentMetaData.UsesDispositions)
				{
					bool pbCancel = false;
					ErrorSupport.FireError(-1073450961, out pbCancel);
					return DTSValidationStatus.VS_ISCORRUPT;
				}

				if (string.IsNullOrEmpty(GetTableFind()))
				{
					bool pbCancel = false;
					ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, Res.PdfSource.TableLocatorSettingsNotSpecified);
					return DTSValidationStatus.VS_ISBROKEN;
				}

				// Check if external metadata columns have been defined.
				if (!ComponentMetaData.ValidateExternalMetadata)
					return status;

				// Check if the external metadata columns have been defined for the output.
				if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			return status;
		}

		/// <summary>
		/// The defaults are: header row expected, no merging, Index mode with criteria "1", no
		/// trailing rows skipped, and BottomRows for incomplete rows.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// Reset the component.
			RemoveAllInputsOutputsAndCustomProperties();

			// Calling the method again will restore only if any removed.
			ComponentMetaData.ValidateExternalMetadata = true;

			// Set the component information.
			h.SetDescriptionAndContactInfo(Res.PdfSource.Description);

			// Add connection.
			h.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);

			// Construct the component object immediately.
			h.SetComponentObjectReference();

			// Add custom properties.
			ComponentMetaData.CustomPropertyCollection.New(Consts.PasswordProperty, Res.PdfSource.PasswordDescription, string.Empty);
			ComponentMetaData.CustomPropertyCollection.New(Consts.ContainsColumnNamesProperty, Res.PdfSource.ContainsColumnNamesDescription, true);
			ComponentMetaData.CustomPropertyCollection.New(Consts.MergeTablesProperty, Res.PdfSource.MergeTablesDescription, false);
			ComponentMetaData.CustomPropertyCollection.New(Consts.TableFindProperty, Res.PdfSource.TableFindDescription, "1");
			var p1 = ComponentMetaData.CustomPropertyCollection.New(Consts.TableFindTypeProperty, Res.PdfSource.TableFindTypeDescription, FindTableBy.Index);
			p1.TypeConverter = typeof(FindTableBy).AssemblyQualifiedName;
			ComponentMetaData.CustomPropertyCollection.New(Consts.LastRowsToSkipProperty, Res.PdfSource.LastRowsToSkipDescription, 0);
			var p2 = ComponentMetaData.CustomPropertyCollection.New(Consts.SkipIncompleteRowsProperty, Res.PdfSource.SkipIncompleteRowsDescription, SkipIncompleteRowsScope.BottomRows);
			p2.TypeConverter = typeof(SkipIncompleteRowsScope).AssemblyQualifiedName;

			// Add primary and error output.
			ComponentMetaData.OutputCollection.New();
			ComponentMetaData.OutputCollection[0].Name = Res.PdfSource.OutputName;
			ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.IsUsed = true;
			ComponentMetaData.UsesDispositions = true;

			// Second parameter is 0, don't use a log.
			AddErrorOutput(Res.PdfSource.ErrorOutput, 0, 0);
		}
		#endregion

		/// <summary>
		/// Locates the table to read in the (cached) PDF file tables.
		/// </summary>
		private PdfTable GetSelectedTable()
		{
			// All five properties are read on every call, so PreviewTable and PrimeOutput see the
			// current settings; only the table list itself is cached.
			return LocateAndPrepareTableForReading(GetTables(), MergeTablesProp(), DoFileContainsColumnNames(), GetTableFindType(), GetTableFind());
		}

		/// <summary>
		/// In Index mode, unparsable text leaves tableIndex at 0 because TryParse sets 0 on
		/// failure, so "abc" gives 0. RowRegex sets index -1. In IndexAndRowRegex mode, text
		/// without ';' or with a non-numeric index throws from the indexer or int.Parse.
		/// </summary>
		public static void ParseFindCriteria(FindTableBy findBy, string findCriteria, out int tableIndex, out string tableStartRegex)
		{
			switch (findBy)
			{
				case FindTableBy.Index:
					int.TryParse(findCriteria, out tableIndex);
					tableStartRegex = string.Empty;
					break;
				case FindTableBy.RowRegex:
					tableIndex = -1;
					tableStartRegex = findCriteria;
					break;
				case FindTableBy.IndexAndRowRegex:
					string[] indexAndStart = findCriteria.Split(new[] { Consts.TableFindDelimiter }, 2);
					tableIndex = int.Parse(indexAndStart[0]);
					tableStartRegex = indexAndStart[1];
					break;
				default:
					throw new ArgumentOutOfRangeException("findBy", findBy, null);
			}
		}

		internal static PdfTable LocateAndPrepareTableForReading(List<GemBox.Document.Tables.Table> tables, bool mergeTables, bool containsColumnNames, FindTableBy findTableBy, string findTable)
		{
			int tableIndex;
			string tableStartRegex;
			ParseFindCriteria(findTableBy, findTable, out tableIndex, out tableStartRegex);
			return PdfTabularDataExtractor.LocateAndPrepareTableForReading(tables, mergeTables, containsColumnNames, tableIndex, tableStartRegex);
		}

		/// <summary>
		/// Read the (cached) PDF file table(s).
		/// </summary>
		private List<GemBox.Document.Tables.Table> GetTables()
		{
			if (_tables != null)
				return _tables;

			// Loading needs the path set by AcquireConnections, so AcquireConnections must run
			// before the first call here. The Password property value is also passed to the
			// loader.
			DocumentModel pdfDocument = PdfTabularDataExtractor.LoadPdfFile(_pdfFileFullPath, GetPassword());

			_tables = PdfTabularDataExtractor.GetTablesFromPdf(pdfDocument);
			return _tables;
		}

		/// <summary>
		/// Both outputs get identical DT_WSTR(250) columns named by PreviewTable, which lets the
		/// error output hold a full copy of any redirected row.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			string[] columns = PreviewTable();

			ArrayList errorOutputColumns = new ArrayList();
			ArrayList output1Columns = new ArrayList();

			foreach (string columnName in columns)
			{
				errorOutputColumns.Add(new RefreshColumn
				{
					Name = columnName,
					DataType = DataType.DT_WSTR,
					Length = Consts.DefaultColumnLen
				});
				output1Columns.Add(new RefreshColumn
				{
					Name = columnName,
					DataType = DataType.DT_WSTR,
					Length = Consts.DefaultColumnLen
				});
			}

			var errorOutputID = 0;
			var errorOutputPairId = 0;
			GetErrorOutputInfo(ref errorOutputID, ref errorOutputPairId);
			IDTSOutput100 primaryOutput, errorOutput;
			// errorOutputPairId is the error output's position in the collection, so 0 means the
			// error output comes first.
			if (errorOutputPairId == 0)
			{
				primaryOutput = ComponentMetaData.OutputCollection[1];
				errorOutput = ComponentMetaData.OutputCollection[0];
			}
			else
			{
				primaryOutput = ComponentMetaData.OutputCollection[0];
				errorOutput = ComponentMetaData.OutputCollection[1];
			}

			var outputMap = new OrderedDictionary
			{
				{primaryOutput.Name, output1Columns},
				{errorOutput.Name, errorOutputColumns},
			};

			h.RefreshOutputColumns(outputMap, false, false);
		}

		/// <summary>
		/// Inputs and outputs are fixed. Each of these four overrides raises an error event and
		/// throws, so the designer cannot add or remove them.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool pbCancel = false;
			ErrorSupport.FireError(-1071611890, out pbCancel);
			throw new PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID)
		{
			bool pbCancel = false;
			ErrorSupport.FireError(-1071611888, out pbCancel);
			throw new PipelineComponentHResultException(-1071611888);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool pbCancel = false;
			ErrorSupport.FireError(-1071611889, out pbCancel);
			throw new PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(int outputID)
		{
			bool pbCancel = false;
			ErrorSupport.FireError(-1071611887, out pbCancel);
			throw new PipelineComponentHResultException(-1071611887);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			return base.InsertOutputColumnAt(outputID, outputColumnIndex, h.GetOutputColumnName(outputID, name), description);
		}

		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			// Any type settings are accepted on an output column without checks, so users can
			// retype the default DT_WSTR columns. PrimeOutput still assigns strings and relies on
			// the buffer to convert them.
			IDTSOutputColumn100 col = ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID);

			col.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#region Component Assembly Attribute Accessors

		[Browsable(false)]
		public static string ComponentDescription { get { return Res.PdfSource.Description; } }

		[Browsable(false)]
		public static string ComponentDisplayName { get { return Res.PdfSource.DisplayName; } }

		#endregion

		#region Properties Accessors

		private string GetPassword()
		{
			return h.GetPropertyAsString(Consts.PasswordProperty);
		}

		/// <summary>
		/// Gets if the file contains header row with column names.
		/// </summary>
		private bool DoFileContainsColumnNames()
		{
			return h.GetPropertyValue(Consts.ContainsColumnNamesProperty, false);
		}

		/// <summary>
		/// Gets if the files with tables should be merged - used when data splits across pages.
		/// </summary>
		private bool MergeTablesProp()
		{
			return h.GetPropertyValue(Consts.MergeTablesProperty, false);
		}

		/// <summary>
		/// Gets the number of last rows to skip when processing the document.
		/// </summary>
		private int GetLastRowsToSkip()
		{
			return h.GetPropertyValue(Consts.LastRowsToSkipProperty, 0);
		}

		private SkipIncompleteRowsScope GetSkipIncompleteRowsScope()
		{
			return h.GetPropertyValue(Consts.SkipIncompleteRowsProperty, SkipIncompleteRowsScope.None);
		}

		/// <summary>
		/// Get how to locate the table in the document - by index or by regular expression.
		/// </summary>
		private FindTableBy GetTableFindType()
		{
			return h.GetPropertyValue(Consts.TableFindTypeProperty, FindTableBy.Index);
		}

		private string GetTableFind()
		{
			return h.GetPropertyAsString(Consts.TableFindProperty);
		}

		#endregion
	}
}
