/*
 * Reads rows of a chosen page through an IConnection and emits them on a single output of a
 * data-flow pipeline. ProvideComponentProperties creates the BatchSize, Page and PageFilter
 * properties and the output, and Initialize re-attaches their editors. AcquireConnections opens
 * _connection, which ReinitializeMetaData uses to build output columns and PrimeOutput uses to
 * fetch data, and ReleaseConnections closes it. PrimeOutput fetches batches, carrying a bookmark
 * from one call to the next, and splits each row string into field/value pairs for the buffer.
 * GetTables keeps a sorted page list cached per connection manager ID.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using RuntimeWrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using PipelineWrapper = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.Dynamics.Nav;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DataFlowDynamic]
	[DtsPipelineComponent(
		ComponentType = ComponentType.DestinationAdapter,
		IconResource = "Dynamics.NavSource.Icon.ico",
		LocalizationType = typeof(NavSource)
		)]
	public class NavSource : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// Names of the custom properties and of the runtime connection, used both when they are
		/// created and when they are read back.
		/// </summary>
		private static class Consts
		{
			/// <summary>
			/// The runtime connection is registered under this name in ProvideComponentProperties
			/// and looked up by it in AcquireConnections.
			/// </summary>
			public const string NavConnection = "DYNAMICS-NAV";

			public const string BatchSize = "BatchSize";
			public const string Page = "Page";
			public const string PageFilter = "PageFilter";
		}

		ComponentHelper helper;
		/// <summary>
		/// Opened in AcquireConnections and set to null in ReleaseConnections, so
		/// ReinitializeMetaData and PrimeOutput depend on a connection having been acquired first.
		/// </summary>
		IConnection _connection;

		/// <summary>
		/// Cache for GetTables: the sorted page names and the connection manager ID they were
		/// loaded for.
		/// </summary>
		List<string> _tableNames;
		string _dataSetName = String.Empty;
		public NavSource()
		{
			helper = new ComponentHelper(this);
		}

		[Browsable(false)]
		static public string ComponentDescription
		{
			get { return Res.NavSource.Description; }
		}

		[Browsable(false)]
		static public string ComponentDisplayName
		{
			get { return Res.NavSource.DisplayName; }
		}

		#region Properties

		internal int BatchSize
		{
			// Casts the stored value straight to int; ProvideComponentProperties creates it with
			// the default 500.
			get { return (int)helper.GetProperty(Consts.BatchSize).Value; }
		}

		internal string Page
		{
			get { return helper.GetPropertyAsString(Consts.Page, String.Empty); }
		}

		internal string PageFilter
		{
			// Read with the invariant culture, so the filter text does not change with the
			// machine's locale.
			get { return helper.GetPropertyAsStringInvariant(Consts.PageFilter); }
		}

		#endregion

		public override void Initialize()
		{
			// base call
			base.Initialize();

			// Properties do not exist yet when ProvideComponentProperties has not run, and then
			// there are no editors to re-attach.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				helper.SetComponentObjectReference();
				// Attaches again the same type converter and text editor that
				// ProvideComponentProperties sets when it creates these two properties.
				helper.GetProperty(Consts.Page).TypeConverter = Utils.GetTableEditor();
				helper.GetProperty(Consts.PageFilter).UITypeEditor = Utils.GetTextEditor();
			}
			catch (ApplicationException ex)
			{
				bool cancel = false;
				// An ApplicationException is reported as an error event and then ends
				// initialization with an HResult exception.
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
				// Any other failure is ignored, and the component stays initialized without the
				// editors.
				return;
			}
		}

		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			try
			{
				// Wraps the single output buffer with the culture of the component's LocaleID.
				PipelineBufferWS w = new PipelineBufferWS(buffers[0],
					System.Globalization.CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));

				IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

				// Maps field names to buffer column indexes for this output, so fields that are
				// not output columns are skipped.
				Hashtable outputColumnIndexes = (Hashtable)helper.GetOutputColumnsIndex()[output.Name];

				string page = Page;
				string filter = PageFilter;
				// Empty for the first call; after each batch it holds the bookmark of the last row
				// read and is passed to the next ReadMultiple call.
				string bookmark = String.Empty;
				int size = BatchSize;

				string[] rows;
				int count;
				do
				{
					// Paging stops when a batch returns fewer rows than BatchSize. With size 500
					// and 1,120 rows, the calls return 500, 500 and 120 and the loop ends after
					// the third. With exactly 1,000 rows, a fourth call returns 0.
					rows = _connection.ReadMultiple(page, filter, bookmark, size);
					count = rows.Length;
					IncrementRowsRead(count);

					for (int i = 0; i < count; i++)
					{
						w.AddRow();

						// Empty entries are dropped, so consecutive separators do not produce
						// empty fields.
						string[] columns = rows[i].Split(new string[] { Connection.Consts.ColumnSeparator }, StringSplitOptions.RemoveEmptyEntries);
						for (int j = columns.Length, k = 0; k < j; k++)
						{
							string column = columns[k];
							// The split happens at the first value separator only, so a value may
							// itself contain that separator.
							int t = column.IndexOf(Connection.Consts.ValueSeparator);
							string field = column.Substring(0, t);
							string val = column.Substring(t + 1);

							// The bookmark column is matched without regard to case; because each
							// row overwrites it, the bookmark used for the next call comes from
							// the last row of the batch.
							if (field.Equals(Connection.Consts.BookmarkColumn, StringComparison.OrdinalIgnoreCase))
								bookmark = val;

							if (outputColumnIndexes.Contains(field))
							{
								int columnIndex = (int)outputColumnIndexes[field];

								// An empty value is written as NULL instead of being converted.
								if (String.IsNullOrEmpty(val))
									w.SetNull(columnIndex);
								else
								{
									try
									{
										// A value the buffer cannot convert raises an error event
										// for that field and the row continues with the remaining
										// fields.
										w[columnIndex] = val;
									}
									catch (Exception)
									{
										bool cancel = false;
										ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
											String.Format(Res.Common.FailedToProcess_2P, val, field));
									}
								}
							}
						}
					}
				}
				while (count >= size);

				// Marks the end of data only after the last, short batch has been written.
				w.SetEndOfRowset();
			}
			catch (Exception ex)
			{
				bool cancel;
				// Any failure outside the per-value conversion raises two error events and then
				// aborts with an HResult exception.
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Utils.GetExceptionMessage(ex, null));
				ErrorSupport.FireErrorWithArgs(-1071607563, out cancel, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(-1071607563);
			}
		}

		public override void AcquireConnections(object transaction)
		{
			// A second acquire without a release in between is reported as an error and rejected.
			if (_connection != null)
			{
				bool cancel;
				ErrorSupport.FireError(-1071636470, out cancel);
				throw new PipelineComponentHResultException(-1071636470);
			}

			IDTSRuntimeConnection100 connection;
			try
			{
				// Any failure to find the named runtime connection is turned into an error event
				// that carries the connection name.
				connection = ComponentMetaData.RuntimeConnectionCollection[Consts.NavConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Consts.NavConnection);
				throw new PipelineComponentHResultException(-1071611878);
			}

			RuntimeWrapper.IDTSConnectionManager100 connectionManager = connection.ConnectionManager;
			if (connectionManager == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, connection.ConnectionManagerID);
				throw new PipelineComponentHResultException(-1071611877);
			}

			try
			{
				IConnection cn = (IConnection)connectionManager.AcquireConnection(null);
				cn.Connect();
				// Stored only after Connect succeeds, so a failed connect leaves _connection null
				// and the error goes to the helper.
				_connection = cn;
			}
			catch (Exception ex)
			{
				helper.HandleAcquireConnectionError(ex);
			}
		}

		public override void ReleaseConnections()
		{
			if (_connection != null)
			{
				// Clearing the field lets the next AcquireConnections call pass its
				// already-acquired check.
				_connection.Close();
				_connection = null;
			}
		}

		public override PipelineWrapper.DTSValidationStatus Validate()
		{
			// License checking
			helper.VerifyLicensed();

			// The checks below run only when the base validation did not already find the
			// component corrupt.
			PipelineWrapper.DTSValidationStatus status = base.Validate();

			if (status != PipelineWrapper.DTSValidationStatus.VS_ISCORRUPT)
			{
				// must not have any inputs
				if (ComponentMetaData.InputCollection.Count != 0)
					return PipelineWrapper.DTSValidationStatus.VS_ISCORRUPT;

				// must have only one output
				if (ComponentMetaData.OutputCollection.Count != 1)
					return PipelineWrapper.DTSValidationStatus.VS_ISCORRUPT;

				// Without external metadata validation, the page check and the column check are
				// skipped and the base status is returned.
				if (!ComponentMetaData.ValidateExternalMetadata)
					return status;

				if (String.IsNullOrEmpty(Page))
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.NavSource.PageNotSpecified);
					return PipelineWrapper.DTSValidationStatus.VS_ISBROKEN;
				}

				// must refresh meta-data then
				if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
					return PipelineWrapper.DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			return status;
		}

		#region Design Time

		public override void ProvideComponentProperties()
		{
			// base 
			base.ProvideComponentProperties();

			// remove default inputs & outputs
			RemoveAllInputsOutputsAndCustomProperties();

			// do metadata validation
			ComponentMetaData.ValidateExternalMetadata = true;

			// set the description of the component
			helper.SetDescriptionAndContactInfo(Res.NavSource.Description);

			// define runtime connection
			helper.SetRuntimeConnection(Consts.NavConnection, Res.NavSource.ConnectionDescription);

			helper.SetComponentObjectReference();

			// BatchSize is the row count requested from each ReadMultiple call in PrimeOutput.
			ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.NavSource.BatchSizeDescription, 500, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

			// Page and PageFilter are created with CPET_NOTIFY so they can be set through
			// expressions.
			ComponentMetaData.CustomPropertyCollection.New(Consts.Page, Res.NavSource.PageDescription, String.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
			ComponentMetaData.CustomPropertyCollection.New(Consts.PageFilter, Res.NavSource.FilterDescription, String.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();

			// create output
			ComponentMetaData.OutputCollection.New();
			ComponentMetaData.OutputCollection[0].Name = Res.NavSource.OutputName;
			// External metadata columns are used, which Validate checks to decide whether new
			// metadata is needed.
			ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.IsUsed = true;
		}

		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			// Rejected before the connection is used, because a page name is required to list its
			// fields.
			if (String.IsNullOrEmpty(Page))
				throw new PipelineComponentHResultException(Res.NavSource.PageNotSpecified, -1071628250);

			IPageField[] fields = _connection.GetPageFields(Page);

			ArrayList list = new ArrayList();

			foreach (IPageField field in fields)
			{
				string name = field.Name;

				RefreshColumn c = new RefreshColumn();
				c.Name = name;
				// The field type is cast directly to the pipeline data type. The code page is 0
				// for every column.
				c.DataType = (RuntimeWrapper.DataType)field.FieldType;
				c.Length = field.Length;
				c.Precision = field.Precision;
				c.Scale = field.Scale;
				c.CodePage = 0;
				list.Add(c);
			}

			helper.RefreshOutputColumns(list);
		}

		#endregion

		#region ITableNamesProvider Members

		string[] ITableNamesProvider.GetTables(ConnectionManager cm)
		{
			// The cache key is the connection manager ID of the first runtime connection, while
			// the page list is read through the cm argument.
			string connKey = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (connKey == _dataSetName)
				return _tableNames.ToArray();

			List<string> l = new List<string>();

			IConnection conn = (IConnection)cm.AcquireConnection(null);
			conn.Connect();
			// The connection is closed even when GetPages throws, and then the cache is left
			// unchanged.
			try
			{
				l.AddRange(conn.GetPages());
				l.Sort();
				_tableNames = l;
				_dataSetName = connKey;
			}
			finally
			{
				conn.Close();
			}

			return l.ToArray();
		}

		#endregion

		#region Not Supported

		/// <summary>
		/// Inputs, outputs and output columns cannot be added or removed: each of these overrides
		/// raises an error event and then throws.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611890, out cancel);
			throw new PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611888, out cancel);
			throw new PipelineComponentHResultException(-1071611888);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement,
			int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611889, out cancel);
			throw new PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611887, out cancel);
			throw new PipelineComponentHResultException(-1071611887);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(
			int outputID,
			int outputColumnIndex,
			string name,
			string description)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611879, out cancel);
			throw new PipelineComponentHResultException(-1071611879);
		}

		public override void SetOutputColumnDataTypeProperties(
			int outputID,
			int outputColumnID,
			RuntimeWrapper.DataType dataType,
			int length,
			int precision,
			int scale,
			int codePage)
		{
			// Data type changes are the only output edit allowed, and they are passed straight to
			// the column.
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).
				OutputColumnCollection.GetObjectByID(outputColumnID).
					SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#endregion
	}
}
