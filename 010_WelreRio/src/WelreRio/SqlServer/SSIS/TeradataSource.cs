/*
 * Implements a data flow source component that reads rows through a bulk-copy export object and
 * fills its single output with them. At design time ProvideComponentProperties creates the custom
 * properties and the one runtime connection, Validate checks them, ReinitializeMetaData builds the
 * output columns from a schema-only ODBC query, and GetTables lists tables for the table editor.
 * At run time AcquireConnections must supply an ODBC connection before PreExecute configures the
 * export object from that connection's string and the mapped columns. PrimeOutput then decodes
 * each row after its null-indicator bitmap, and PostExecute and ReleaseConnections free the export
 * object and the connection.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Odbc;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;
using System.Text;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using ConnectionManager = Microsoft.SqlServer.Dts.Runtime.ConnectionManager;

using CZSSISPlus;
using WelreRio.ODBC;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Source adapter with no inputs and exactly one output whose columns come only from external
	/// metadata; every override that would change inputs, outputs or column types fires an error
	/// and throws.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DataFlowDynamic]
	[DtsPipelineComponent(
		ComponentType = ComponentType.SourceAdapter,
		LocalizationType = typeof(TeradataSource),
		IconResource = "Teradata.Source.Icon.ico"
	)]
	[ComVisible(false)]
	public class TeradataSource : PipelineComponent
	{
		/// <summary>
		/// Reads and writes the component's custom properties and refreshes output columns; every
		/// typed property getter below goes through it.
		/// </summary>
		private ComponentHelper m_helper;
		/// <summary>
		/// Set by AcquireConnections and disposed by ReleaseConnections; null means no connection
		/// is held, which ReinitializeMetaData and PreExecute rely on.
		/// </summary>
		private OdbcConnection m_connection;
		/// <summary>
		/// Cached table names for the editor, valid only while m_prevTablesID matches the current
		/// connection manager ID.
		/// </summary>
		private ArrayList m_tables;
		private string m_prevTablesID = string.Empty;
		/// <summary>
		/// Lives from PreExecute to PostExecute; PrimeOutput pulls rows from it.
		/// </summary>
		private TdBulkCopy90 m_bulkCopy;
		/// <summary>
		/// One entry per mapped output column, in the same order as the columns added to the export
		/// object, which is also their order in each row.
		/// </summary>
		private TdUtils.ColumnData[] m_colData;
		/// <summary>
		/// Bytes of null-indicator bitmap at the front of every row: one bit per column, rounded up
		/// to whole bytes.
		/// </summary>
		private int m_indLen;

		public TeradataSource()
		{
			m_helper = new ComponentHelper(this);
		}

		#region Public Methods

		/// <summary>
		/// Runs when the component is loaded and reassigns the component object, the designer name
		/// and the editors on the properties created in ProvideComponentProperties.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize ();
			try
			{
				// An ApplicationException from here or the steps below is reported and turned into
				// a validation failure.
				m_helper.CheckLicense ();

				IDTSCustomProperty90 property = null;

				property = m_helper.GetProperty (Consts.ComponentObject);
				property.Value = this;


				property = m_helper.GetProperty (Consts.DtsComponentDesigner);
				property.Value = this._GetComponentDesigner ();


				property = m_helper.GetProperty (Consts.InputType);
				property.TypeConverter = typeof (TeradataSource.InputTypes).AssemblyQualifiedName;


				property = m_helper.GetProperty (Consts.Table);
				property.TypeConverter = Utils.GetTableEditor ();


				property = m_helper.GetProperty (Consts.Statement);
				property.UITypeEditor = Utils.GetTextEditor ();
			}
			catch (ApplicationException ex)
			{
				bool cancel = false;
				base.ErrorSupport.FireErrorWithArgs (
					Errors.GenericError,
					out cancel,
					ex.Message
				);

				throw new PipelineComponentHResultException (Errors.EpvNotValidated);
			}
			catch (Exception) {
			}
		}


		/// <summary>
		/// Pulls rows from the export object until it returns an empty array, decoding each row
		/// into a new row of the single output buffer, then marks the end of the rowset.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			try
			{
				PipelineBuffer buffer = buffers [0];

				int len = m_colData.Length;

				while (true)
				{
					byte[] data = m_bulkCopy.GetRow ();
					if (data.Length == 0)
						break;

					buffer.AddRow ();

					// Skips the indicator bitmap so the reader starts at the first column value;
					// the bitmap itself is read straight from data.
					MemoryStream ms = new MemoryStream (data, m_indLen, data.Length - m_indLen);
					BinaryReader reader = new BinaryReader (ms);

					for (int k = 0; k < len; k++)
					{
						TdUtils.ColumnData colData = m_colData [k];

						// A set bit means NULL, but the null column still occupies bytes in the
						// row, so they must be consumed to keep the following columns aligned.
						if (this._GetIndicatorBit (data, k))
						{
							buffer.SetNull (colData.Index);

							switch (colData.Type)
							{
							case DataType.DT_BYTES:
							case DataType.DT_WSTR:
							case DataType.DT_NTEXT:
							case DataType.DT_IMAGE:
							case DataType.DT_TEXT:
							case DataType.DT_STR:
								// Variable-length types are skipped by their 2-byte length field
								// only; fixed-size types skip their full column size.
								reader.ReadBytes (sizeof (ushort));
								break;
							default:
								reader.ReadBytes (colData.Size);
								break;
							}
						}
						else
						{
							// Index is the column's position in the output column collection,
							// recorded in PreExecute.
							buffer [colData.Index] = this._ReadColumnValue (colData, reader);
						}
					}
				}

				buffer.SetEndOfRowset ();
			}
			catch (Exception ex)
			{
				// Reports the full exception text first, then a processing failure naming this
				// component, and throws so the pipeline stops.
				bool cancel;
				base.ErrorSupport.FireErrorWithArgs (
					Errors.GenericError,
					out cancel,
					ex.ToString ()
				);

				base.ErrorSupport.FireErrorWithArgs (
					Errors.ProcessInputFailed,
					out cancel,
					base.ComponentMetaData.IdentificationString
				);

				throw new PipelineComponentHResultException (Errors.ProcessInputFailed);
			}
		}

		/// <summary>
		/// Requires AcquireConnections to have run, since _SetupBulkCopy reads m_connection. Column
		/// definitions must be added before Init.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute ();

			IDTSOutput90 output = base.ComponentMetaData.OutputCollection [0];

			// The select statement built here walks the same output columns with the same filter
			// as the loop below, so the listed columns and the AddColumn order match.
			m_bulkCopy = this._SetupBulkCopy ();

			ArrayList columns = new ArrayList ();

			int count = output.OutputColumnCollection.Count;
			for (int i = 0; i < count; i++)
			{
				IDTSOutputColumn90 oc = output.OutputColumnCollection [i];

				// Only output columns linked to external metadata are read; their size comes from
				// the ColumnSize property set in ReinitializeMetaData.
				if (oc.ExternalMetadataColumnID != 0)
				{
					IDTSExternalMetadataColumn90 emc = output.ExternalMetadataColumnCollection.GetObjectByID (oc.ExternalMetadataColumnID);

					TdUtils.ColumnData data = new TdUtils.ColumnData ();
					data.Name = emc.Name;
					data.Index = i;
					data.Type = emc.DataType;
					data.Size = (int)emc.CustomPropertyCollection [Consts.ColumnSize].Value;
					data.Precision = emc.Precision;
					data.Scale = emc.Scale;
					columns.Add (data);

					m_bulkCopy.AddColumn (data.Name, TdUtils.GetTdColumnType (emc.DataType), (uint)data.Size, (uint)data.Precision, (uint)data.Scale);
				}
			}

			m_bulkCopy.Init ();

			m_colData = (TdUtils.ColumnData[])columns.ToArray (typeof (TdUtils.ColumnData));

			// For example 10 columns give (10 + 7) / 8 = 2 indicator bytes; 8 columns give 1.
			m_indLen = (m_colData.Length + 7) / 8;
		}

		/// <summary>
		/// Finishes the export and releases the COM object, resetting state so a later PreExecute
		/// starts fresh.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute ();

			if (m_bulkCopy != null)
			{
				m_bulkCopy.Done ();
				Marshal.ReleaseComObject (m_bulkCopy);
				m_bulkCopy = null;
			}

			m_colData = null;
			m_indLen = 0;
		}

		/// <summary>
		/// Throws if a connection is still held. Otherwise looks up the runtime connection by name
		/// and accepts only an ODBC connection from its manager.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			bool cancel;

			if (m_connection != null)
			{
				base.ErrorSupport.FireError (Errors.ConnectionAlreadyAcquired, out cancel);
				throw new PipelineComponentHResultException (Errors.ConnectionAlreadyAcquired);
			}

			IDTSRuntimeConnection90 rc;
			try
			{
				// The indexer throws when no runtime connection has that name; that case is
				// reported as an invalid index.
				rc = base.ComponentMetaData.RuntimeConnectionCollection [Consts.DbConnection];
			}
			catch (Exception)
			{
				bool canceltmp;
				base.ErrorSupport.FireErrorWithArgs(
					Errors.InvalidRuntimeConnectionIndex,
					out canceltmp,
					Consts.DbConnection
				);

				throw new PipelineComponentHResultException(Errors.InvalidRuntimeConnectionIndex);
			}

			IDTSConnectionManager90 cm = rc.ConnectionManager;
			if (cm == null)
			{
				bool canceltmp;
				base.ErrorSupport.FireErrorWithArgs(
					Errors.NoRuntimeConnectionManager,
					out canceltmp,
					rc .ConnectionManagerID
				);

				throw new PipelineComponentHResultException(Errors.NoRuntimeConnectionManager);
			}

			ConnectionManager manager = Utils.GetConnectionManager (cm);
			m_connection = Utils.GetConnection (manager) as OdbcConnection;
			if (m_connection == null)
			{
				bool canceltmp;
				base.ErrorSupport.FireErrorWithArgs(
					Errors.InvalidRuntimeConnection,
					out canceltmp,
					Consts.DbConnection,
					Res.TdSource.ConnectionDescription,
					manager.CreationName
				);

				throw new PipelineComponentHResultException(Errors.InvalidRuntimeConnection);
			}
		}

		/// <summary>
		/// Safe to call when nothing was acquired; nulling the field lets AcquireConnections run
		/// again.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (m_connection != null)
			{
				m_connection.Dispose ();
				m_connection = null;
			}
		}

		/// <summary>
		/// Checks in order: base corruption, shape (no inputs, one output), error dispositions,
		/// then, only when external metadata is validated, the required Table or Statement property
		/// and whether columns exist yet.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			DTSValidationStatus status = base.Validate ();
			if (status == DTSValidationStatus.VS_ISCORRUPT)
			{
				return status;
			}

			if (base.ComponentMetaData.InputCollection.Count != 0)
			{
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (base.ComponentMetaData.OutputCollection.Count != 1)
			{
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			bool cancel;

			if (!base.ComponentMetaData.UsesDispositions)
			{
				base.ErrorSupport.FireError (
					Errors.ErrorDispositionsNotSupported,
					out cancel
				);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (!base.ComponentMetaData.ValidateExternalMetadata)
			{
				return status;
			}

			switch (this.InputType) 
			{
			case InputTypes.Table:
				if (string.IsNullOrEmpty (this.Table))
				{
					base.ErrorSupport.FireErrorWithArgs (
						Errors.GenericError,
						out cancel,
						Res.TdSource.TableNotSpecified
					);
					return DTSValidationStatus.VS_ISBROKEN;
				}
				break;
			case InputTypes.Statement:
				if (string.IsNullOrEmpty (this.Statement))
				{
					base.ErrorSupport.FireErrorWithArgs (
						Errors.GenericError,
						out cancel,
						Res.TdSource.StatementNotSpecified
					);
					return DTSValidationStatus.VS_ISBROKEN;
				}
				break;
			}

			IDTSOutput90 output = base.ComponentMetaData.OutputCollection [0];
			// No external columns yet means ReinitializeMetaData has not run, so the designer is
			// asked to refresh metadata.
			if (output.ExternalMetadataColumnCollection.Count == 0)
			{
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			return status;
		}


		/// <summary>
		/// Resets the component to one runtime connection, one output using external metadata, and
		/// a fixed set of custom properties with defaults such as table input, block size 64330 and
		/// 1 to 4 sessions.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties ();

			base.RemoveAllInputsOutputsAndCustomProperties ();

			base.ComponentMetaData.UsesDispositions = true;

			base.ComponentMetaData.Description = Res.TdSource.Description;
			base.ComponentMetaData.ContactInfo = string.Concat (
				new string[]
				{ 
					base.ComponentMetaData.Description, 
					"; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
					0.ToString ()
				}
			);

			IDTSRuntimeConnection90 rc = base.ComponentMetaData.RuntimeConnectionCollection.New ();
			rc.Name = Consts.DbConnection;
			rc.Description = Res.TdSource.ConnectionDescription;


			IDTSCustomProperty90 property = null;


			property = base.ComponentMetaData.CustomPropertyCollection.New ();
			property.Name = Consts.ComponentObject;
			property.Value = this;
			// NOTBROWSABLE keeps this property and the designer name out of the property grid.
			property.TypeConverter = "NOTBROWSABLE";


			property = base.ComponentMetaData.CustomPropertyCollection.New ();
			property.Name = Consts.DtsComponentDesigner;
			property.Value = this._GetComponentDesigner ();
			property.TypeConverter = "NOTBROWSABLE";


			property = base.ComponentMetaData.CustomPropertyCollection.New ();
			property.Name = Consts.InputType;
			property.Value = InputTypes.Table;
			property.TypeConverter = typeof (TeradataSource.InputTypes).AssemblyQualifiedName;
			property.Description = Res.TdSource.InputTypeDescription;


			property = base.ComponentMetaData.CustomPropertyCollection.New ();
			property.Name = Consts.Table;
			property.Value = string.Empty;
			property.TypeConverter = Utils.GetTableEditor ();
			property.Description = Res.TdSource.TableDescription;
			// CPET_NOTIFY lets Table and Statement be set from property expressions.
			property.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;


			property = base.ComponentMetaData.CustomPropertyCollection.New ();
			property.Name = Consts.Statement;
			property.Value = string.Empty;
			property.UITypeEditor = Utils.GetTextEditor ();
			property.Description = Res.TdSource.StatementDescription;
			property.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

			property = base.ComponentMetaData.CustomPropertyCollection.New ();
			property.Name = Consts.BlockSize;
			property.Value = 64330;
			property.Description = Res.TdSource.BlockSizeDescription;


			property = base.ComponentMetaData.CustomPropertyCollection.New ();
			property.Name = Consts.DataEncryption;
			property.Value = false;
			property.Description = Res.TdSource.DataEncryptionDescription;


			property = base.ComponentMetaData.CustomPropertyCollection.New ();
			property.Name = Consts.MinSessions;
			property.Value = 1;
			property.Description = Res.TdSource.MinSessionsDescription;


			property = base.ComponentMetaData.CustomPropertyCollection.New ();
			property.Name = Consts.MaxSessions;
			property.Value = 4;
			property.Description = Res.TdSource.MaxSessionsDescription;


			property = base.ComponentMetaData.CustomPropertyCollection.New ();
			property.Name = Consts.TraceFile;
			property.Value = string.Empty;
			property.Description = Res.TdSource.TraceFileDescription;
			property.UITypeEditor = Utils.GetFileEditor ();


			property = base.ComponentMetaData.CustomPropertyCollection.New ();
			property.Name = Consts.TenacityHours;
			property.Value = 4;
			property.Description = Res.TdDestination.TenacityHoursDescription;


			property = base.ComponentMetaData.CustomPropertyCollection.New ();
			property.Name = Consts.TenacitySleep;
			property.Value = 6;
			property.Description = Res.TdSource.TenacitySleepDescription;


			base.ComponentMetaData.OutputCollection.New ();

			base.ComponentMetaData.OutputCollection [0].Name = Res.TdSource.OutputName;
			base.ComponentMetaData.OutputCollection [0].ExternalMetadataColumnCollection.IsUsed = true;

			base.ComponentMetaData.ValidateExternalMetadata = true;
		}

		/// <summary>
		/// Runs the select with every column in schema-only mode over the held connection and turns
		/// each schema row into a refresh column carrying its DTS type and adjusted size.
		/// </summary>
		public override void  ReinitializeMetaData()
		{
			base.ReinitializeMetaData ();


			if (m_connection == null)
			{
				throw new Exception (Res.Common.NoConnectionForMetadata);
			}

			OdbcCommand cmd = m_connection.CreateCommand ();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = this._GetSelectStatement (true);

			// SchemaOnly returns column information without fetching rows.
			DataTable table = cmd.ExecuteReader (CommandBehavior.SchemaOnly).GetSchemaTable ();
			cmd.Dispose ();

			int count = table.Rows.Count;

			ArrayList refColumns = new ArrayList ();

			try
			{
				for (int i = 0; i < count; i++)
				{
					DataRow row = table.Rows [i];

					string colName = (string)row ["ColumnName"];
					int colSize = (int)row ["ColumnSize"];

					RefreshColumn refCol = new RefreshColumn ();
					refCol.Name = colName;

					Utils.GetDtsTypeFromDataRow (
						row,
						out refCol.DataType,
						out refCol.Length,
						out refCol.Precision,
						out refCol.Scale,
						out refCol.CodePage
					);

					// FixColumnSize may adjust the type and size by precision; the adjusted size
					// is what PreExecute later passes to the export object.
					TdUtils.FixColumnSize (refCol.Precision, ref refCol.DataType, ref colSize);

					refCol.Properties = new Hashtable ();
					refCol.Properties [Consts.ColumnSize] = colSize;

					refColumns.Add (refCol);
				}
			}
			finally
			{
				table.Dispose ();
			}

			// Replaces the output and external metadata columns with this list.
			m_helper.RefreshColumns (refColumns, false);
		}

		/// <summary>
		/// Lists base tables for the table editor, caching the result per connection manager ID.
		/// </summary>
		internal ArrayList GetTables(ConnectionManager manager)
		{
			string connectionID = base.ComponentMetaData.RuntimeConnectionCollection [0].ConnectionManagerID;
			if (connectionID == m_prevTablesID)
			{
				return m_tables;
			}

			m_tables = new ArrayList ();

			OdbcConnection connection = Utils.GetConnection (manager) as OdbcConnection;
			if (connection == null)
			{
				bool cancel;
				base.ErrorSupport.FireErrorWithArgs(
					Errors.InvalidRuntimeConnection,
					out cancel,
					Consts.DbConnection,
					Res.TdSource.ConnectionDescription,
					manager.CreationName
				);

				throw new PipelineComponentHResultException(Errors.InvalidRuntimeConnection);
			}

			try
			{
				string quote = OdbcBulkCopy.GetQuoteChar (connection);
				// In the ODBC Tables schema, column 1 is the schema, 2 the table name and 3 the
				// table type; only rows of type TABLE are kept.
				DataTable schema = connection.GetSchema ("Tables");

				foreach (DataRow row in schema.Rows)
				{
					string tableType = ((string)row [3]).ToUpper ();
					if (tableType != "TABLE")
					{
						continue;
					}

					string name = string.Format ("{0}{1}{0}", quote, (string)row [2]);
					string owner = row [1].ToString ();
					if (!string.IsNullOrEmpty (owner))
					{
						// With quote " and owner dbo, table Orders becomes "dbo"."Orders", which
						// _GetSelectStatement uses unchanged after FROM.
						name = string.Format ("{0}{1}{0}.{2}", quote, owner, name);
					}

					m_tables.Add (name);
				}

				// Set only after the listing succeeds, so a failed listing is retried on the next
				// call.
				m_prevTablesID = connectionID;
			}
			finally
			{
				connection.Dispose ();
			}

			return m_tables;
		}

		public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			// No inputs, no reason to call this method.
			bool cancel;
			base.ErrorSupport.FireError(
				Errors.CannotAddInput,
				out cancel
			);
			throw new PipelineComponentHResultException (Errors.CannotAddInput);
		}

		public override void DeleteInput(int inputID)
		{
			// No inputs, no reason to call this method.
			bool cancel;
			base.ErrorSupport.FireError(
				Errors.CannotDeleteInput,
				out cancel
			);
			throw new PipelineComponentHResultException (Errors.CannotDeleteInput);
		}

		public override IDTSOutput90 InsertOutput(
			DTSInsertPlacement insertPlacement, int outputID)
		{
			// Don't allow outputs.
			bool cancel;
			base.ErrorSupport.FireError(
				Errors.CannotAddOutput,
				out cancel
			);
			throw new PipelineComponentHResultException (Errors.CannotAddOutput);
		}

		public override void DeleteOutput(int outputID)
		{
			// Don't allow outputs to deleted.
			bool cancel;
			base.ErrorSupport.FireError(
				Errors.CannotDeleteOutput,
				out cancel
			);
			throw new PipelineComponentHResultException (Errors.CannotDeleteOutput);
		}

		public override IDTSOutputColumn90 InsertOutputColumnAt(
			int outputID,
			int outputColumnIndex,
			string name,
			string description)
		{
			// Don't allow individual output columns to be added.
			bool cancel;
			base.ErrorSupport.FireError(
				Errors.CannotAddOutputColumn,
				out cancel
			);
			throw new PipelineComponentHResultException (Errors.CannotAddOutputColumn);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			// Don't allow individual output column to be deleted.
			bool cancel;
			base.ErrorSupport.FireError(
				Errors.CannotDeleteOutputColumn,
				out cancel
			);
			throw new PipelineComponentHResultException (Errors.CannotDeleteOutputColumn);
		}

		public override void SetOutputColumnDataTypeProperties(
			int iOutputID, 
			int iOutputColumnID, 
			DataType eDataType, 
			int iLength, 
			int iPrecision, 
			int iScale, 
			int iCodePage)
		{
			// Don't allow the individual column data types to be changed.
			bool cancel;
			base.ErrorSupport.FireErrorWithArgs (
				Errors.NoColumnDataTypeChange,
				out cancel,
				base.ComponentMetaData.IdentificationString
			);

			// Raised as a COMException carrying the error code as its HRESULT, unlike the other
			// overrides, which throw PipelineComponentHResultException.
			COMException comEx = new COMException (string.Empty, Errors.NoColumnDataTypeChange);
			throw comEx;
		}

		#endregion

		#region Properties

		[Browsable (false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.TdSource.Description;
			}
		}

		[Browsable (false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.TdSource.DisplayName;
			}
		}

		/// <summary>
		/// Each getter reads the stored custom property on every call; the casts expect the value
		/// types that ProvideComponentProperties stored.
		/// </summary>
		internal InputTypes InputType 
		{
			get { return (InputTypes)m_helper.GetProperty (Consts.InputType).Value; }
		}

		internal string Table
		{
			get { return m_helper.GetPropertyAsString (Consts.Table); }
		}

		internal string Statement
		{
			get { return m_helper.GetPropertyAsString (Consts.Statement); }
		}

		internal int BlockSize 
		{ 
			get { return (int)m_helper.GetProperty (Consts.BlockSize).Value; }
		}

		internal bool DataEncryption 
		{ 
			get { return (bool)m_helper.GetProperty (Consts.DataEncryption).Value; }
		}

		internal int MinSessions 
		{ 
			get { return (int)m_helper.GetProperty (Consts.MinSessions).Value; }
		}

		internal int MaxSessions 
		{ 
			get { return (int)m_helper.GetProperty (Consts.MaxSessions).Value; }
		}

		internal string TraceFile
		{
			get { return m_helper.GetPropertyAsString (Consts.TraceFile); }
		}

		internal int TenacityHours
		{
			get { return (int)m_helper.GetProperty (Consts.TenacityHours).Value; }
		}

		internal int TenacitySleep
		{
			get { return (int)m_helper.GetProperty (Consts.TenacitySleep).Value; }
		}

		#endregion

		/// <summary>
		/// Assembly-qualified type name of the designer class, stored in the DtsComponentDesigner
		/// property.
		/// </summary>
		private string _GetComponentDesigner()
		{
			return "WelreRio.SqlServer.SSIS.TdSourceDesigner, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
		}

		/// <summary>
		/// Creates the export COM object and copies into it the server, database and credentials
		/// from the connection and its connection string, the select statement and the tuning
		/// properties. Releases the COM object if any step throws.
		/// </summary>
		private TdBulkCopy90 _SetupBulkCopy() 
		{
			TdBulkCopy90 bulkCopy = new TdBulkCopy90Class ();

			try
			{
				object objICO = Utils.GetProperty (m_connection, "InnerConnection");
				objICO
					.GetType ()
					.BaseType
					.InvokeMember (
						"_hidePassword",
						BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Instance,
						null,
						objICO,
						new object[] { false }
					);

				string connectionString = m_connection.ConnectionString;

				bulkCopy.Server = m_connection.DataSource;
				bulkCopy.Username = Utils.GetParameter (connectionString, "UID", string.Empty);
				bulkCopy.Password = Utils.GetParameter (connectionString, "PWD", string.Empty);

				if (!string.IsNullOrEmpty (m_connection.Database))
				{
					bulkCopy.Database = m_connection.Database;
				}

				bulkCopy.SelectStatement = _GetSelectStatement (false);

				// Optional connection-string keys are copied only when present and non-empty,
				// leaving the export object's own defaults otherwise.
				string value = Utils.GetParameter (connectionString, "LOGMECH", string.Empty);

				if (!string.IsNullOrEmpty (value))
				{
					bulkCopy.LogonMech = value;
				}

				value = Utils.GetParameter (connectionString, "LOGDATA", string.Empty);
				if (!string.IsNullOrEmpty (value))
				{
					bulkCopy.LogonMechData = value;
				}

				value = Utils.GetParameter (connectionString, "AcctId", string.Empty);
				if (!string.IsNullOrEmpty (value))
				{
					bulkCopy.AccountId = value;
				}

				value = Utils.GetParameter (connectionString, "CHARSET", string.Empty);
				if (!string.IsNullOrEmpty (value))
				{
					bulkCopy.Charset = value;
				}

				bulkCopy.OperatorType = TdOperatorTypes.tdOperatorExport;
				bulkCopy.BlockSize = this.BlockSize;
				bulkCopy.DataEncryption = this.DataEncryption;
				bulkCopy.MinSessions = this.MinSessions;
				bulkCopy.MaxSessions = this.MaxSessions;

				if (!string.IsNullOrEmpty (this.TraceFile))
				{
					bulkCopy.TraceFile = this.TraceFile;
				}

				bulkCopy.TenacityHours = TenacityHours;
				bulkCopy.TenacitySleep = TenacitySleep;
			}
			catch
			{
				Marshal.ReleaseComObject (bulkCopy);
				throw;
			}

			return bulkCopy;
		}

		/// <summary>
		/// Builds the query text. With allColumns it selects every column for metadata discovery;
		/// otherwise it lists only the mapped external columns, quoted, in output column order.
		/// Statement input returns the stored text unchanged in both cases.
		/// </summary>
		private string _GetSelectStatement(bool allColumns)
		{
			string sel = string.Empty;
			switch (this.InputType)
			{
			case InputTypes.Table:
				string tab = this.Table;
				if (string.IsNullOrEmpty (tab))
				{
					bool cancel;
					base.ErrorSupport.FireErrorWithArgs(
						Errors.PropertyRequired,
						out cancel,
						Consts.Table,
						base.ComponentMetaData.IdentificationString
					);
					throw new PipelineComponentHResultException(Errors.PropertyRequired);
				}

				string cols = "*";
				if (!allColumns)
				{
					cols = string.Empty;
					IDTSOutput90 output = base.ComponentMetaData.OutputCollection [0];
					int count = output.OutputColumnCollection.Count;
					for (int i = 0; i < count; i++)
					{
						IDTSOutputColumn90 col = output.OutputColumnCollection [i];
						if (col.ExternalMetadataColumnID != 0)
						{
							IDTSExternalMetadataColumn90 extCol = output.ExternalMetadataColumnCollection.GetObjectByID (col.ExternalMetadataColumnID);
							if (!string.IsNullOrEmpty (cols))
							{
								cols += ", ";
							}

							// Embedded double quotes are doubled, so a column named a"b becomes
							// "a""b".
							cols += string.Format ("\"{0}\"", extCol.Name.Replace ("\"", "\"\""));
						}
					}
				}

				sel = string.Format (
					"SELECT {0} FROM {1};",
					cols,
					tab
				);
				break;
			case InputTypes.Statement:
				string stm = this.Statement;
				if (string.IsNullOrEmpty (stm))
				{
					bool cancel;
					base.ErrorSupport.FireErrorWithArgs(
						Errors.PropertyRequired,
						out cancel,
						Consts.Statement,
						base.ComponentMetaData.IdentificationString
					);
					throw new PipelineComponentHResultException(Errors.PropertyRequired);
				}

				sel = stm;
				break;
			default:
				throw new Exception (string.Format(Res.Common.UnhandledType_1P, this.InputType));
			}

			return sel;
		}

		/// <summary>
		/// Reads one non-null value in the binary row layout for the column's DTS type, advancing
		/// the reader past it.
		/// </summary>
		private object _ReadColumnValue(TdUtils.ColumnData colData, BinaryReader reader)
		{
			object value = null;

			switch (colData.Type)
			{
			case DataType.DT_I1:
				value = reader.ReadSByte ();
				break;
			case DataType.DT_I2:
				value = reader.ReadInt16 ();
				break;
			case DataType.DT_I4:
				value = reader.ReadInt32 ();
				break;
			case DataType.DT_I8:
				value = reader.ReadInt64 ();
				break;
			case DataType.DT_UI1:
				value = reader.ReadByte ();
				break;
			case DataType.DT_UI2:
				value = reader.ReadUInt16 ();
				break;
			case DataType.DT_UI4:
				value = reader.ReadUInt32 ();
				break;
			case DataType.DT_UI8:
				value = reader.ReadUInt64 ();
				break;
			case DataType.DT_R4:
				// The R4 value is read as an 8-byte double and narrowed to float.
				value = Convert.ToSingle( reader.ReadDouble ());
				break;
			case DataType.DT_R8:
				value = reader.ReadDouble ();
				break;
			case DataType.DT_STR:
			case DataType.DT_WSTR:
			case DataType.DT_TEXT:
			case DataType.DT_NTEXT:
				{
					// Strings carry a 2-byte length in bytes followed by UTF-16 data.
					int lenx = reader.ReadUInt16 ();
					byte[] rawx = reader.ReadBytes (lenx);
					value = Encoding.Unicode.GetString (rawx);
					break;
				}
			case DataType.DT_DECIMAL:
			case DataType.DT_NUMERIC:
				{
					byte[] raw = reader.ReadBytes (colData.Size);

					bool m_minus = false;
					// Values are little-endian two's complement of colData.Size bytes; a negative
					// one is turned into its magnitude by inverting every byte and adding 1 with
					// carry.
					if ((raw [colData.Size - 1] & 0x80) == 0x80)
					{
						m_minus = true;

						for (int i = 0; i < colData.Size; i++)
						{
							raw [i] = (byte)~raw [i];
						}

						// Example with 2 bytes FE FF: inverting gives 01 00, adding 1 gives 02 00,
						// so lo is 2, negative, and with scale 2 the result is -0.02.
						for (int add = 1, i = 0; i < colData.Size && add == 1; i++)
						{
							int s = raw[i] + add;
							if ((s) < 0x100)
							{
								raw [i] = (byte)s;
								add = 0;
							}
							else
							{
								raw[i] = 0;
								add = 1;
							}
						}
					}

					// decimal holds a 96-bit magnitude, so any nonzero byte from 12 to 15 of a
					// 16-byte value cannot fit.
					for (int i = 12; i < colData.Size && i < 16; i++)
					{
						if (raw [i] > 0)
						{
							throw new ArgumentOutOfRangeException (colData.Name, "Value overflows .NET decimal.");
						}
					}

					int lo = 0, mid = 0, hi = 0;
					if (colData.Size == 1)
					{
						lo = raw [0];
					}
					else if (colData.Size == 2)
					{
						lo = BitConverter.ToUInt16 (raw, 0);
					}
					else if (colData.Size == 4)
					{
						lo = BitConverter.ToInt32 (raw, 0);
					}
					else if (colData.Size == 8)
					{
						lo = BitConverter.ToInt32 (raw, 0);
						mid = BitConverter.ToInt32 (raw, 4);
					}
					else if (colData.Size == 16)
					{
						lo = BitConverter.ToInt32 (raw, 0);
						mid = BitConverter.ToInt32 (raw, 4);
						hi = BitConverter.ToInt32 (raw, 8);
					}

					// lo, mid and hi are the low, middle and high 32 bits of the magnitude; sign
					// and scale are given separately.
					value = new decimal (
								lo,
								mid,
								hi,
								m_minus,
								(byte)colData.Scale
							);
				}
				break;
			case DataType.DT_DBTIMESTAMP:
				{
					// Timestamps arrive as 52 bytes of UTF-16 text, 26 characters, parsed with
					// Convert.ToDateTime.
					byte[] buf = reader.ReadBytes (52);
					value = Convert.ToDateTime (Encoding.Unicode.GetString (buf));
				}
				break;
			case DataType.DT_DBDATE:
				{
					// Dates are encoded as (year - 1900) * 10000 + month * 100 + day. For 1230415:
					// year 2023, month (1230415 - 1230000) / 100 = 4, day 15. Floor also handles
					// dates before 1900: -8799 gives 1899-12-01.
					int d = reader.ReadInt32 ();

					int y = (int)Math.Floor(d / 10000d) + 1900;
					int m = (d - (y - 1900) * 10000) / 100;
					int day = d - m * 100 - (y - 1900) * 10000;

					value = new DateTime (y, m, day);
				}
				break;
			case DataType.DT_BYTES:
			case DataType.DT_IMAGE:
				{
					// Binary values use the same 2-byte length prefix as strings.
					ushort len = reader.ReadUInt16 ();
					value = reader.ReadBytes (len);
				}
				break;
			default:
				throw new Exception (string.Format(Res.Common.UnhandledType_1P, colData.Type));
			}

			return value;
		}


		/// <summary>
		/// Bits run most significant first within each byte: column 0 is bit 7 of byte 0, and
		/// column 9 is bit 6 of byte 1.
		/// </summary>
		private bool _GetIndicatorBit(byte[] buf, int index)
		{
			int by = index / 8;
			int bi = 7 - index % 8;
			return (((buf [by] >> bi) & 1) == 1);
		}

		/// <summary>
		/// Custom property names, the runtime connection name and the external column property that
		/// holds the size read in PreExecute.
		/// </summary>
		internal static class Consts
		{
			public const string ComponentObject = "ComponentObject";
			public const string DtsComponentDesigner = "DtsComponentDesigner";

			public const string DbConnection = "IDbConnection";

			public const string InputType = "InputType";
			public const string Table = "Table";
			public const string Statement = "Statement";

			public const string BlockSize = "BlockSize";
			public const string DataEncryption = "DataEncryption";

			public const string MinSessions = "MinSessions";
			public const string MaxSessions = "MaxSessions";

			public const string TraceFile = "TraceFile";
			public const string TenacityHours = "TenacityHours";
			public const string TenacitySleep = "TenacitySleep";

			public const string ColumnSize = "ColumnSize";
		}

		/// <summary>
		/// Chooses whether the query is built from the Table property or taken from the Statement
		/// property.
		/// </summary>
		internal enum InputTypes
		{
			Table = 0,
			Statement = 1,
		}
	}
}
