/*
 * Reads rows through the project's Axapta connection types into the single output of an SSIS data
 * flow component, and defines an abstract connection base whose retain flag decides whether Close
 * disposes. ProvideComponentProperties creates the output, the "OUTPUT" runtime connection and the
 * InputTables and Statement properties. ReinitializeMetaData builds output columns from the fields
 * of the first listed table. At run time AcquireConnections sets conn and axapta, and PreExecute
 * needs axapta to create one record per table and execute Statement. PrimeOutput copies the first
 * record's rows into the buffer, then PostExecute disposes the records and ReleaseConnections
 * closes conn.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// The component has no inputs and exactly one output, and the input/output overrides below
	/// refuse every structural edit, so that shape stays as ProvideComponentProperties built it.
	/// </summary>
	[DtsPipelineComponent(
		IconResource = "Dynamics.AxSource.Icon.ico",
		ComponentType = ComponentType.DestinationAdapter,
		LocalizationType = typeof(AxSource))]
    [ComVisible(false)]
    [DataFlowDynamic]
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class AxSource : PipelineComponentEx
	{
		/// <summary>
		/// Set only when AcquireConnections succeeds and cleared by ReleaseConnections; while
		/// non-null a second AcquireConnections fails.
		/// </summary>
		private WelreRio.Dynamics.AX.IConnection conn;
		ComponentHelper ch;
		/// <summary>
		/// Wraps the object returned by conn.Connect; PreExecute uses it to create records and run
		/// Statement.
		/// </summary>
		WelreRio.Dynamics.AX.Axapta axapta;
		/// <summary>
		/// Sorted table names cached by GetTables and reused while the runtime connection's manager
		/// ID equals tablesConnectionManagerID.
		/// </summary>
		string[] tables;
		/// <summary>
		/// One slot per output column in collection order, holding its external metadata column
		/// name, or null where the column has no such mapping.
		/// </summary>
		string[] inputFieldNamesList;
		/// <summary>
		/// One record per comma-separated name in Tables, in the same order; PrimeOutput reads only
		/// recs[0].
		/// </summary>
		WelreRio.Dynamics.AX.AxaptaRecord[] recs;
		string tablesConnectionManagerID = string.Empty;

		/// <summary>
		/// Error codes fired through ErrorSupport and thrown as PipelineComponentHResultException
		/// by Initialize and the input/output overrides.
		/// </summary>
		const int E_NOTINITIALIZED = -1073741774;
		const int E_CANTADDINPUT = -1071611890;
		const int E_CANTDELETEINPUT = -1071611888;
		const int E_CANTADDOUTPUT = -1071611889;
		const int E_CANTDELETEOUTPUT = -1071611887;
		const int E_CANTADDCOLUMN = -1071611879;
		const int E_PROPERTYNOTSPECIFIED = -1071628250;


        internal static class Consts
		{
			public const string AxConnection = "DYNAMICS-AX";
			public const string DtsComponentDesigner = "DtsComponentDesigner";
			public const string Tables = "InputTables";
			public const string Statement = "Statement";
			public const string DefaultStatement = "SELECT * FROM %1";
			public const string TABLE_SEP = ",\n";
		}

        #region Component UI Registration

        [Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.AxSource.Description;
			}
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.AxSource.DisplayName;
			}
		}
		#endregion

		#region Common Component Properties

		/// <summary>
		/// ch is created here because Initialize, Validate and ProvideComponentProperties all call
		/// it.
		/// </summary>
		public AxSource()
		{
			ch = new ComponentHelper(this);
		}

		public override void Initialize()
		{
			base.Initialize();

			// With no custom properties there is nothing to refresh, so it returns before the
			// ch.GetProperty lookups.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;


			try
			{
				// Rewrites the connection type name and editor strings on every load so they carry
				// the version values from Constants.
				ch.SetComponentObjectReference();
				ch.GetProperty("ConnectionObject").Value = GetAssemblyQualifiedTypeName();
				ch.GetProperty("InputTables").UITypeEditor = GetUITypeEditor();
				ch.GetProperty("Statement").UITypeEditor = Utils.GetTextEditor();
			}
			catch (ApplicationException ex)
			{
				// An ApplicationException is reported and turned into E_NOTINITIALIZED; any other
				// exception is caught and initialization carries on.
				bool bCancel = false;
				ErrorSupport.FireErrorWithArgs(Errors.UnexpectedErrorN, out bCancel, new object[]{ex.Message});
				throw new PipelineComponentHResultException(E_NOTINITIALIZED);
			}
			catch (Exception)
			{
			}
		}

		#endregion

		#region Runtime

		/// <summary>
		/// Writes the whole result in one call: ExecuteStmt in PreExecute has already positioned
		/// recs[0], Found tells whether a first row exists, and the do-while copies the current row
		/// before Next advances, so the first row is not skipped. With no rows found only the
		/// end-of-rowset is sent.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);
			try
			{
				PipelineBuffer buffer = buffers[0];
				IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
				WelreRio.Dynamics.AX.AxaptaRecord rec = recs[0];

				if (rec.Found)
				{
					// This equals the output column count taken in PreExecute, so i indexes both
					// inputFieldNamesList and OutputColumnCollection; the columns must not change
					// between the two calls.
					int fieldNamesCount = inputFieldNamesList.Length;
					// The buffer column is found by the output column's lineage ID, since the
					// buffer layout need not follow OutputColumnCollection order.
					int[] bufferIndexes = new int[fieldNamesCount];
					for (int i = 0; i < fieldNamesCount; i++)
						bufferIndexes[i] = BufferManager.FindColumnByLineageID(output.Buffer, output.OutputColumnCollection[i].LineageID);
					do
					{
						IncrementRowsRead(1);
						buffer.AddRow();
						for (int i = 0; i < fieldNamesCount; i++)
						{
							string fieldName = inputFieldNamesList[i];
							// A column without an external metadata name is left as AddRow created
							// it.
							if (!string.IsNullOrEmpty(fieldName))
							{
								IDTSOutputColumn100 col = output.OutputColumnCollection[i];
								object value = rec.get_Field(fieldName);
								// Both null and DBNull become a buffer null.
								if (value == null || value is DBNull)
									buffer.SetNull(bufferIndexes[i]);
								else
								{
                                    // If the buffer column rejects the value, an error naming the
                                    // value and column is fired, and the loop goes on with the
                                    // next field while keeping the row.
                                    try { buffer[bufferIndexes[i]] = value; }
                                    catch (Exception)
                                    {
										bool cancel = false;
										ErrorSupport.FireErrorWithArgs(Errors.UnexpectedErrorN, out cancel,
											string.Format(Res.Common.FailedToProcess_2P, value, col.Name));
                                    }
								}
							}
						}
					} while (rec.Next());
				}
				// Runs whether or not a row was found.
				buffer.SetEndOfRowset();
			}
			catch (Exception x)
			{
				// Reports the full exception text, then the component's failure, and rethrows so
				// the data flow stops.
				bool cancel = false;
                ErrorSupport.FireErrorWithArgs(Errors.UnexpectedErrorN, out cancel, x.ToString());
                ErrorSupport.FireErrorWithArgs(Errors.TaskFailedToProcssData, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(Errors.TaskFailedToProcssData);
			}
		}

        #endregion

        #region Connection

        public override void PreExecute()
		{
			base.PreExecute();

			// Builds the column-to-field map the run uses; it must match the output columns that
			// PrimeOutput walks.
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			int 
                cnt = output.OutputColumnCollection.Count;

            inputFieldNamesList = new string[cnt];
			for (int i = 0; i < cnt; i++)
			{
				IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];
				// An ID of 0 means no external column, so the slot stays null.
				if (outputColumn.ExternalMetadataColumnID != 0)
				{
					IDTSExternalMetadataColumn100 inputColumn2 = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);
                    inputFieldNamesList[i] = inputColumn2.Name;
                }
			}

			// Splits on a bare comma and trims each name, so surrounding spaces or the newline
			// used by TABLE_SEP are dropped; an empty Tables gives one empty name.
			string[] tables2 = Tables.Split(new string[]{","}, StringSplitOptions.None);

            // cnt is reused here for the number of tables.
            cnt = tables2.Length;
			recs = new WelreRio.Dynamics.AX.AxaptaRecord[cnt];
            for(int i=0; i<cnt; i++)
    			recs[i] = axapta.CreateAxaptaRecord(tables2[i].Trim());

            // Fills the records from Statement; axapta must have been set by AcquireConnections
            // first.
            axapta.ExecuteStmt(Statement, recs);
		}

		public override void PostExecute()
		{
			base.PostExecute();

            // Each record is disposed and both arrays are dropped, so the next run's PreExecute
            // rebuilds them.
            foreach (WelreRio.Dynamics.AX.AxaptaRecord rec in recs)
                rec.Dispose();
            recs = null;
		    inputFieldNamesList = null;
        }

		/// <summary>
		/// Looks up the runtime connection by the name "OUTPUT" set in ProvideComponentProperties,
		/// casts the manager's connection object to IConnection and wraps its Connect result in an
		/// Axapta object.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			// conn is still set if ReleaseConnections has not run since the last acquire.
			if (conn != null)
			{
				bool cancel = false;
				ErrorSupport.FireError(Errors.ConnFailToAcquire, out cancel);
				throw new PipelineComponentHResultException(Errors.ConnFailToAcquire);
			}
			IDTSRuntimeConnection100 oleDbConn;
			try
			{
				oleDbConn = ComponentMetaData.RuntimeConnectionCollection["OUTPUT"];
			}
			catch (Exception)
			{
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(Errors.RuntimeConnectMissingN, out cancel, "OUTPUT");
				throw new PipelineComponentHResultException(Errors.RuntimeConnectMissingN);
			}
			IDTSConnectionManager100 connMgr = oleDbConn.ConnectionManager;
			if (connMgr == null)
			{
				bool cancel = false;
                ErrorSupport.FireErrorWithArgs(Errors.ConnMgrPropNotSetN, out cancel, oleDbConn.ConnectionManagerID);
				throw new PipelineComponentHResultException(Errors.ConnMgrPropNotSetN);
			}
			try
			{
				WelreRio.Dynamics.AX.IConnection 
                    connNew = (WelreRio.Dynamics.AX.IConnection)connMgr.AcquireConnection(null);
                axapta = new WelreRio.Dynamics.AX.Axapta((IDisposable)connNew.Connect());
				// Assigned only after the Axapta object exists, so any failure leaves conn null
				// and a later call can retry; such failures go to ch.HandleAcquireConnectionError.
				conn = connNew;
			}
			catch (Exception ex)
			{
				ch.HandleAcquireConnectionError(ex);
			}
		}

		public override void ReleaseConnections()
		{
			if (conn != null)
			{
				// axapta is dropped with conn, so PreExecute, GetTables and ReinitializeMetaData
				// need a fresh AcquireConnections.
				conn.Close();
				conn = null;
				axapta = null;
			}
		}
        #endregion

        #region Metadata

        /// <summary>
        /// Checks in order: licensing, then the base result (a corrupt result is returned as is),
        /// then the shape of no inputs and one output.
        /// </summary>
        public override DTSValidationStatus Validate()
		{
			ch.VerifyLicensed();

			DTSValidationStatus status = base.Validate();
			if (status != DTSValidationStatus.VS_ISCORRUPT)
			{
				// Before doing any model validation, check for minimal requirements
				if (ComponentMetaData.InputCollection.Count != 0)
					return DTSValidationStatus.VS_ISCORRUPT;

					if (ComponentMetaData.OutputCollection.Count != 1)
					return DTSValidationStatus.VS_ISCORRUPT;

					// With external metadata validation off, the property checks below are
					// skipped.
					if (!ComponentMetaData.ValidateExternalMetadata)
					return status;

				if (string.IsNullOrEmpty(Tables))
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(Errors.UnexpectedErrorN, out cancel, Res.AxSource.TablesNotSpecified);
					return DTSValidationStatus.VS_ISBROKEN;
				}

                if (string.IsNullOrEmpty(Statement))
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(Errors.UnexpectedErrorN, out cancel, Res.AxSource.StatementNotSpecified);
					return DTSValidationStatus.VS_ISBROKEN;
				}

				// An empty external metadata set asks for ReinitializeMetaData to be run.
				if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			return status;
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// Starts from an empty component so repeated calls do not pile up inputs, outputs or
			// properties.
			RemoveAllInputsOutputsAndCustomProperties();
			// Turned on so Validate's Tables and Statement checks run.
			ComponentMetaData.ValidateExternalMetadata = true;
			ch.SetDescriptionAndContactInfo(Res.AxSource.Description);
			ch.SetRuntimeConnection("OUTPUT", Res.AxSource.ConnectionDescription);

			ch.SetComponentObjectReference();

			ComponentMetaData.CustomPropertyCollection.NewHidden("ConnectionObject", GetAssemblyQualifiedTypeName());

			// InputTables defaults to empty, so a new component fails Validate until tables are
			// chosen.
			ComponentMetaData.CustomPropertyCollection.New("InputTables", 
				Res.AxSource.TablesDescription, string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).UITypeEditor = GetUITypeEditor();

			ComponentMetaData.CustomPropertyCollection.New("Statement",
				Res.AxSource.StatementDescription, "SELECT * FROM %1",
				DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();

			ComponentMetaData.OutputCollection.New();
			ComponentMetaData.OutputCollection[0].Name = Res.AxSource.OutputName;
            // Output columns carry external metadata columns, which PreExecute reads for field
            // names.
            ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.IsUsed = true;
        }

		/// <summary>
		/// Needs conn, through GetTableFields. A field is kept when its Rights is non-zero and
		/// either Statement has no explicit list or the list holds its name, ignoring case. For
		/// example, with Statement "select a, b from t", a field "b" is kept and a field "c" is
		/// not; column order follows the table's fields.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			WelreRio.Dynamics.AX.ITableField[] 
                fields = GetTableFields();
			string[] inputFieldNames = GetStatementFields();

			System.Collections.ArrayList 
                metadataCols = new System.Collections.ArrayList();
			foreach (WelreRio.Dynamics.AX.ITableField field in fields)
			{
				if (field.Rights != 0)
				{
					if (inputFieldNames == null
					|| Array.Exists(inputFieldNames, delegate(string f)
						{ return f.Equals(field.Name, StringComparison.OrdinalIgnoreCase); }))
					{
						string name = field.Name;
						// One blank field name aborts the whole refresh.
						if (string.IsNullOrEmpty(name))
						{
							bool cancel;
							ErrorSupport.FireError(Errors.BlankColumnName, out cancel);
							throw new PipelineComponentHResultException(Errors.BlankColumnName);
						}

                        RefreshColumn col = new RefreshColumn();
                        col.Name = name;

						WelreRio.Dynamics.AX.Connection.GetDtsTypeFromField(field,
                            out col.DataType, out col.Length, out col.Precision, out col.Scale,
                            out col.CodePage);
						metadataCols.Add(col);
					}
				}
		   }

  		   ch.RefreshOutputColumns(metadataCols);
        }

		/// <summary>
		/// Returns the cache while the first runtime connection keeps the same manager ID;
		/// otherwise asks conn for names, sorts them and records that ID. Needs an acquired conn.
		/// </summary>
		public object[] GetTables()
		{
			string connMgrId = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

			if (connMgrId == tablesConnectionManagerID)
				return tables;

			tables = conn.GetTables(1);

			Array.Sort(tables);
			tablesConnectionManagerID = connMgrId;

			return tables;
		}
        #endregion

        #region Input/Outputs

        /// <summary>
        /// Each of these overrides fires its error and throws, which keeps the fixed single-output
        /// shape.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(E_CANTADDINPUT, out cancel);
			throw new PipelineComponentHResultException(E_CANTADDINPUT);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(E_CANTDELETEINPUT, out cancel);
			throw new PipelineComponentHResultException(E_CANTDELETEINPUT);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(E_CANTADDOUTPUT, out cancel);
			throw new PipelineComponentHResultException(E_CANTADDOUTPUT);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(E_CANTDELETEOUTPUT, out cancel);
			throw new PipelineComponentHResultException(E_CANTDELETEOUTPUT);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel;
			ErrorSupport.FireError(E_CANTADDCOLUMN, out cancel);
			throw new PipelineComponentHResultException(E_CANTADDCOLUMN);
		}

		/// <summary>
		/// Applies the requested type settings straight to the output column without checking them
		/// against the source field.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
			IDTSOutputColumn100 virtInputCol = output.OutputColumnCollection.GetObjectByID(outputColumnID);

			virtInputCol.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}
        #endregion

        #region Helper Functions

        /// <summary>
        /// InputTables as a string, empty when unset.
        /// </summary>
        internal string Tables
		{
			get
			{
				return ch.GetPropertyAsString("InputTables", string.Empty, null, null, null);
			}
		}

		internal string Statement
		{
			get
			{
                // Unlike Tables, this passes the VariableValueFormatter.ToUtc and
                // ToInvariantNumber formatters to the lookup.
                return ch.GetPropertyAsString("Statement", string.Empty,
                    VariableValueFormatter.ToUtc, VariableValueFormatter.ToInvariantNumber, null);
			}
		}

		private string GetAssemblyQualifiedTypeName()
		{
			return "WelreRio.Dynamics.AX.UI.ConnectionUI, WelreRio.Dynamics.AX, Version=" + WelreRio.Dynamics.Constants.VersionSig;
		}

		/// <summary>
		/// Gives the full identity with culture and public key token, while
		/// GetAssemblyQualifiedTypeName gives only the version.
		/// </summary>
		private string GetUITypeEditor()
		{
			return "WelreRio.Dynamics.AX.UI.AxaptaTablesUI, WelreRio.Dynamics.AX, Version=" + WelreRio.Dynamics.Constants.VersionSig + ", Culture=neutral, PublicKeyToken=" + WelreRio.Dynamics.Constants.PublicKeyToken;
		}

		/// <summary>
		/// Throws E_PROPERTYNOTSPECIFIED with a message when Tables is empty; only the first listed
		/// table's fields are returned.
		/// </summary>
		private WelreRio.Dynamics.AX.ITableField[] GetTableFields()
		{
			string tables = Tables;

            if (string.IsNullOrEmpty(tables))
                throw new PipelineComponentHResultException(Res.AxSource.TablesNotSpecified, E_PROPERTYNOTSPECIFIED);

            string[] splitTables = tables.Split(new string[] { "," }, StringSplitOptions.None);
			return conn.GetTableFields(splitTables[0]);
        }

		/// <summary>
		/// Uppercases the statement, so returned names are uppercase. For "select a , b from t":
		/// startx becomes 7, " FROM" is at 12, the slice "A , B" splits and trims to "A" and "B".
		/// Null means all fields: no "SELECT ", no " FROM" after it, or a lone "*".
		/// </summary>
		private string[] GetStatementFields()
		{
			ArrayList inputColList = new ArrayList();

			string statement = Statement.ToUpper();
            if (string.IsNullOrEmpty(statement))
                throw new PipelineComponentHResultException(Res.AxSource.StatementNotSpecified, E_PROPERTYNOTSPECIFIED);

            int startx = statement.IndexOf("SELECT ");
			if (startx == -1)
				return null;
			startx += "SELECT ".Length;

			int endx = statement.IndexOf(" FROM", startx);
			if (endx == -1)
				return null;

			// Get the field list
			string[] fields = statement.Substring(startx, endx - startx).Trim().Split(new Char[] { ',' });
			// Only a list that is exactly "*" counts as all fields; "*, a" keeps "*" as a name.
			if (fields.Length == 1 && fields[0] == "*")
				return null;

			foreach (string field in fields)
				inputColList.Add(field.Trim());

            return (string[])inputColList.ToArray(typeof(string));
		}
		#endregion
    }


    /// <summary>
    /// Close disposes only when RetainSameConnection is false, so a retained connection lives until
    /// Dispose is called or retention is switched off.
    /// </summary>
    abstract class BaseConnection : IDisposable
	{
		/// <summary>
		/// Nullable so an unset flag falls back to DefaultRetainSameConnection instead of reading
		/// as false.
		/// </summary>
		private bool? retainSameConnection;

		public bool RetainSameConnection
		{
			get { return retainSameConnection ?? DefaultRetainSameConnection; }
			set
			{
				// Turning retention off after it was on (explicitly or by default) disposes the held
				// connection at once, so it is not left open past the next Close.
				if(RetainSameConnection && !value)
					Dispose();
				
				retainSameConnection = value;
			}
		}

		/// <summary>
		/// Used whenever the flag was never set; a subclass can override it to change that default.
		/// </summary>
		protected virtual bool DefaultRetainSameConnection { get { return true; } }

		public abstract object Connect();
		
		public void Close()
		{
			if(!RetainSameConnection)
				Dispose();
		}

		public abstract void Dispose();
	}
}
