using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
#region ComponentMetaData Namespaces
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
#endregion ComponentMetaData Namespaces
namespace WelreRio.SqlServer.SSIS
{
	#region ComponentMetaData
	[DtsPipelineComponent(
		ComponentType = ComponentType.DestinationAdapter,
		IconResource = "Excel.Destination.Icon.ico",
		LocalizationType = typeof(ExcelDestination),
		UITypeName = "WelreRio.SqlServer.SSIS.ExcelDestinationUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
		)]
    //*************************************************
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    [WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
    //*************************************************
    #endregion ComponentMetaData
    public class ExcelDestination : PipelineComponent
	{
		#region private fields
		private ComponentHelper m_helper;
		private IExcelConnection m_connection;
		private ArrayList m_sheets;
		private string m_prevSheetsID = string.Empty;
		private Hashtable m_inputIdx;
		private int m_currentRow = -1;
		private int m_sheetIndex = -1;
		#endregion
		#region internal consts
		internal static class Consts
		{
			public const string ComponentObject = "ComponentObject";
			public const string ExcelConnection = "EXCEL+";
			public const string Sheet = "Worksheet";
			public const string FirstRowHasColName = "FirstRowHasColumnName";
			public const string StartCol = "StartColumn";
			public const string StartRow = "StartRow";
			public const string SaveAtEnd = "SaveAtEnd";
			public const string Clear = "Clear";
            public const string InputType = "InputType";
            public const string ExistingData = "ExistingData";
        }
        #endregion
        #region DestinationInput enums
        internal enum InputTypes
        {
            FormattedValue,
            Formula
        }
        #endregion
        #region ExistinData enums
        internal enum ExistingDataTypes
        {
            Clear,
            Overwrite,
            Append
        }
		#endregion
		#region Constructor
		public ExcelDestination()
		{
			m_helper = new ComponentHelper(this);
		}
		#endregion
		#region Description
		[Browsable(false)]
		public static string ComponentDescription
		{
			get {return Res.ExcelDestination.Description;}
		}
		#endregion
		#region DisplayName
		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get {return Res.ExcelDestination.DisplayName;}
		}
		#endregion
        #region Worksheet
        internal string Sheet
		{
			// ToString lets any stored value type serve as the sheet name.
			get { return ((object)m_helper.GetProperty(Consts.Sheet).Value).ToString(); }
		}
		#endregion
        #region FirstRowHasColName
        internal bool FirstRowHasColName
		{
			get { return (bool)(m_helper.GetProperty(Consts.FirstRowHasColName).Value); }
		}
		#endregion
		#region StartCol
		internal int StartCol
		{
			get { return (int)m_helper.GetProperty(Consts.StartCol).Value; }
		}
		#endregion
		#region StartRow
		internal int StartRow
		{
			get { return (int)m_helper.GetProperty(Consts.StartRow).Value; }
		}
		#endregion
		#region SaveAtEnd
		internal bool SaveAtEnd
		{
			get { return (bool)m_helper.GetProperty(Consts.SaveAtEnd).Value; }
		}
		#endregion
		#region Clear
		private bool Clear
		{
			get {return (bool)m_helper.GetProperty(Consts.Clear).Value;}
		}
        #endregion
        #region InputType
        internal InputTypes InputType
        {
            get { return (InputTypes)m_helper.GetProperty(Consts.InputType).Value; }
        }
        #endregion ExistingData
        #region ExistingData
        internal ExistingDataTypes ExistingData
        {
            get
            {
                // Clear is the fallback when neither property can be read.
                ExistingDataTypes existingDataType = ExistingDataTypes.Clear;
                // Backwards compatibility
                try
                {
                    // Older packages carry only the boolean Clear property, so its value maps to
                    // Clear or Overwrite. If the property is absent, the lookup throws and the
                    // default stays.
                    existingDataType = Clear ? ExistingDataTypes.Clear : ExistingDataTypes.Overwrite;
                }
                catch { }
                try
                {
                    // The newer ExistingData property, when present, overrides the legacy mapping.
                    // A missing property throws here and is ignored.
                    existingDataType = (ExistingDataTypes)m_helper.GetProperty(Consts.ExistingData).Value;
                }
                catch { }
                return existingDataType;
            }
        }
		#endregion
		#region Initialize
		public override void Initialize()
		{
			base.Initialize();
			try
			{
				// Verify license.
				m_helper.CheckLicense();
				// Initialize component object custom property.
				IDTSCustomProperty90 prop = null;
				prop = m_helper.GetProperty(Consts.ComponentObject);
				// The live component reference cannot be persisted with the package, so it is set
				// again on every Initialize.
				prop.Value = this;
				// Initialize worksheet tagert.
				prop = m_helper.GetProperty(Consts.Sheet);
				// The worksheet editor is attached at runtime rather than persisted, so it is
				// reapplied here.
				prop.TypeConverter = Utils.GetTableEditor();
                // Backwards compatibility
                try
                {
                    // Packages saved before InputType existed lack the property. The lookup throws
                    // and the catch adds it with the FormattedValue default, so old packages keep
                    // writing values.
                    prop = m_helper.GetProperty(Consts.InputType);
                    prop.TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
                }
                catch
                {
                    prop = ComponentMetaData.CustomPropertyCollection.New();
                    prop.Name = Consts.InputType;
                    prop.Value = InputTypes.FormattedValue;
                    prop.TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
                    prop.Description = Res.ExcelDestination.InputTypeDescription;
                }
                // Backwards compatibility
                try
                {
                    // As with InputType, this adds ExistingData to older packages. Its value is
                    // seeded from the legacy Clear flag, so an old package keeps its
                    // clear-or-overwrite behaviour.
                    prop = m_helper.GetProperty(Consts.ExistingData);
                    prop.TypeConverter = typeof(ExistingDataTypes).AssemblyQualifiedName;
                }
                catch
                {
                    prop = ComponentMetaData.CustomPropertyCollection.New();
                    prop.Name = Consts.ExistingData;
                    prop.Value = Clear ? ExistingDataTypes.Clear : ExistingDataTypes.Overwrite;
                    prop.TypeConverter = typeof(ExistingDataTypes).AssemblyQualifiedName;
                    prop.Description = Res.ExcelDestination.ExistingDataDescription;
                }
			}
			catch (ApplicationException ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch
			{}
		}
		#endregion
		#region ProcessInput
		/// <summary>
		/// Processes the incoming rows.
		/// </summary>
		/// <param name="inputID">The ID of the input for which this method is
		/// called. This ID can be either 0, because the component object has
		/// only one input, or it can point to one of the additional inputs
		/// added by the AddNewInput method.</param>
		/// <param name="buffer">The buffer with the incoming data for processing.</param>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
            // When several destinations share one retained connection, the lock serialises writes
            // to the workbook. The write row is recomputed from the sheet's current row count, so
            // each buffer lands after rows written by the others. For example, a sheet with 10
            // used rows makes this buffer start at row 11, whatever value PreExecute left.
            if (m_connection.RetainSameConnection)
            {
                Monitor.Enter(m_connection);
                m_currentRow = m_connection.GetRowsCount(Sheet) + 1;
            }
			try
			{
				// Statistics.
				uint rowIndex = 0;
				try
				{
                    DTSRowDisposition errorDisp = ComponentMetaData.InputCollection[0].ErrorRowDisposition;
                    IDTSOutput90 errorOput = ComponentMetaData.OutputCollection[0];
					int startCol = StartCol;
                    InputTypes inputType = InputType;
					while(buffer.NextRow())
					{
						try
						{
							foreach (DictionaryEntry de in m_inputIdx)
							{
                                int col = (int)de.Key;
                                int bufIdx = (int)de.Value;
								// Null values write nothing, so the cell keeps whatever it held
								// before. With Overwrite, that can be an older value.
								if(!buffer.IsNull(bufIdx) && !buffer[bufIdx].Equals(System.DBNull.Value))
								{
                                    object val = buffer[bufIdx];
                                    // Blob columns are read as a string, so the connection
                                    // receives text rather than a BlobColumn object.
                                    if (val is BlobColumn)
                                    {
                                        val = buffer.GetString(bufIdx);
                                    }
                                    switch (inputType)
                                    {
                                        case InputTypes.FormattedValue:
                                            m_connection.SetCellValue(m_sheetIndex, col, m_currentRow, val);
                                            break;
                                        case InputTypes.Formula:
                                            // In formula mode every value is passed as its string
                                            // form.
                                            m_connection.SetCellFormula(m_sheetIndex, col, m_currentRow, Convert.ToString(val));
                                            break;
                                        default:
                                            throw new Exception(string.Format(Res.Common.UnhandledType_1P, inputType));
                                    }
								}
							}
							// The row pointer only advances after every cell is written. A failed
							// row therefore does not advance it, and the next row writes to the
							// same sheet row.
							++m_currentRow;
							++rowIndex;
						}
						catch
						{
							// The input's error disposition decides the outcome of a failed row:
							// rethrow, send it to the single error output, or drop it.
							switch(errorDisp)
							{
								case DTSRowDisposition.RD_FailComponent:
									throw;
								case DTSRowDisposition.RD_RedirectRow:
									buffer.DirectErrorRow(errorOput.ID, -1, -1);
									break;
								case DTSRowDisposition.RD_IgnoreFailure:
									break;
							}
						}
					}
					// The counter covers only rows written without error. Redirected and ignored
					// rows are excluded.
					ComponentMetaData.IncrementPipelinePerfCounter(103, rowIndex);
				}
				catch(Exception ex)
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
					ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, new object[] { ComponentMetaData.IdentificationString });
					throw new PipelineComponentHResultException(-1071607559);
				}
			}
			finally
			{
                // This must test the same condition as the Monitor.Enter above, so that Exit is
                // only called for a lock that was taken.
                if (m_connection.RetainSameConnection)
                {
                    Monitor.Exit(m_connection);
                }
			}
		}
		#endregion
		#region Validate
		/// <summary>
		/// Called by the containing data flow task to validate the
		/// Data Flow task and its internal components.	
		/// Components cannot rely on any values in the component meta data
		/// to be persisted during validate calls.
		/// </summary>
        /// <returns>Returns S_OK if the validation is successful and no errors are found.
        /// Returns S_FALSE if the component is design time and the component
        /// cannot be validated at design time.</returns>
		public override DTSValidationStatus Validate()
		{
			DTSValidationStatus status = base.Validate();
			// Corrupt metadata from the base check is returned before the custom checks below.
			if(status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			bool cancel;
			// The component works with exactly one input and one output, the error output.
			if(ComponentMetaData.InputCollection.Count != 1)
			{
				ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, new object[] { 1 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}
			if(ComponentMetaData.OutputCollection.Count != 1)
			{
				ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 1 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}
			int outputId = -1, outputIdx = -1;
			if(!GetErrorOutputInfo(ref outputId, ref outputIdx))
			{
				ErrorSupport.FireErrorWithArgs(-939524088, out cancel,
					new object[] { ComponentMetaData.InputCollection[0].ID });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

            // An empty worksheet name leaves nothing to write to, so the component is broken until
            // one is chosen.
            if (string.IsNullOrEmpty(Sheet))
			{
				ErrorSupport.FireError(-1071636414, out cancel);
				return DTSValidationStatus.VS_ISBROKEN;
			}
			// With a connection but no selected columns, new metadata is requested.
			// ReinitializeMetaData then maps every upstream column.
			if(m_connection != null && ComponentMetaData.InputCollection[0].InputColumnCollection.Count == 0)
			{
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			return status;
		}
		#endregion
		#region PreExecute
		/// <summary>
		/// Called by the containing data flow task to notify the component that
		/// it is about to execute.
		/// Times the call to PreExecute that developers can override.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute ();

            string sheet = Sheet;
			lock (m_connection)
			{
				// The lock serialises sheet setup with other users of the same connection object.
				string[] sheetNames = m_connection.GetSheetsList();

				// A workbook that is not yet on disk starts with a single default sheet. That
				// sheet is renamed to the target, so the new file holds no extra empty sheet.
				if(sheetNames.Length == 1 && sheetNames[0] == "Sheet1" && !System.IO.File.Exists(m_connection.ExcelFilePath))
				{
	                m_connection.RenameSheet(sheetNames[0], sheet);
					sheetNames = m_connection.GetSheetsList();
				}

				// GetSheetIndex throws when the sheet does not exist, and the catch then creates
				// it.
				try
				{
	                m_sheetIndex = m_connection.GetSheetIndex(sheet);
				}
				catch
				{
	                m_sheetIndex = m_connection.NewSheet(sheet);
				}

				int startCol = StartCol;
				// StartRow is the header row when FirstRowHasColName is set. Otherwise it is the
				// first data row.
				m_currentRow = StartRow;
	            ExistingDataTypes existingDataType = ExistingData;
	            bool firstRowHasColName = FirstRowHasColName;

	            // Clearing happens before the header is read or written, so with Clear any header
	            // is rewritten from the input column names.
	            if (existingDataType == ExistingDataTypes.Clear)
	            {
	                m_connection.ClearSheet(sheet);
	            }

	            Hashtable inputColsCustom = new Hashtable();
	            int nLastCol = -1;
	            if (firstRowHasColName)
	            {
	                // Append matches input columns against the header already in the sheet. Header
	                // cells from startCol up to the used column count are read from the StartRow
	                // row. For example, startCol 1 and 3 used columns give nLastCol 4, so columns
	                // 1 to 3 are read and unmatched inputs go to column 4 and beyond.
	                if (existingDataType == ExistingDataTypes.Append)
	                {
	                    nLastCol = Math.Max(startCol, m_connection.GetColumnsCount(sheet) + 1);
	                    for (int col = startCol; col < nLastCol; col++)
	                    {
	                        string colName = m_connection.GetCellValue(m_sheetIndex, col, m_currentRow);
	                        // Header names are keyed in lower case, so matching against input
	                        // column names ignores case.
	                        inputColsCustom[colName.ToLower()] = col;
	                    }
	                }
	                else
	                {
	                    // Without Append, no existing header is matched and every input column
	                    // gets a new header cell starting at startCol.
	                    nLastCol = startCol;
	                }
	            }

				IDTSInput90 input = ComponentMetaData.InputCollection[0];
				m_inputIdx = new Hashtable();
				int nInputCols = input.InputColumnCollection.Count;
				for(int inputColIdx = 0; inputColIdx < nInputCols; ++inputColIdx)
				{
					IDTSInputColumn90 inputCol = input.InputColumnCollection[inputColIdx];
					// Without a header, columns are placed by position. For example, with startCol
					// 2 the third input column goes to sheet column 4.
					int col = startCol + inputColIdx;
	                if (firstRowHasColName)
	                {
	                    string colName = inputCol.Name.ToLower();
	                    if (inputColsCustom.Contains(colName))
	                    {
	                        col = (int)inputColsCustom[colName];
	                    }
	                    else
	                    {
	                        col = nLastCol;
	                        nLastCol++;
	                        // Unmatched columns get their header written now, in the StartRow row,
	                        // before any data rows.
	                        m_connection.SetCellValue(m_sheetIndex, col, m_currentRow, inputCol.Name);
	                    }
	                }
	                // The map is keyed by sheet column. If two input columns resolve to the same
	                // sheet column, the later one replaces the earlier.
	                m_inputIdx[col] = BufferManager.FindColumnByLineageID(input.Buffer, inputCol.LineageID);
				}

	            // Append always writes after the last used row, whatever StartRow is. Otherwise, a
	            // header occupies StartRow and data starts on the next row.
	            if (existingDataType == ExistingDataTypes.Append)
	            {
	                m_currentRow = m_connection.GetRowsCount(sheet) + 1;
	            }
	            else if (firstRowHasColName)
	            {
	                m_currentRow++;
	            }
			}
        }
        #endregion PreExecute
        #region PostExecute
        public override void PostExecute()
		{
			base.PostExecute ();
			// A failed save is reported but not rethrown, so the component's result is unaffected.
			if(SaveAtEnd)
			{
				try
				{
                    m_connection.Save();
				}
				catch(Exception ex)
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
				}
			}
			// Clear resources.
			m_currentRow = -1;
			m_inputIdx = null;
            m_sheetIndex = -1;
        }
		#endregion
		#region AcquireConnections
		/// <summary>
		/// Gets the connections for the component.
		/// </summary>
        /// <param name="transaction">Transaction object.</param>
		public override void AcquireConnections(Object transaction)
		{
			// Cleared first, so a failed acquisition leaves no connection from an earlier call.
			m_connection = null;
			IDTSRuntimeConnection90 connectionMan;
			try
			{
				connectionMan = ComponentMetaData.RuntimeConnectionCollection[Consts.ExcelConnection];
			}
			catch(Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.ExcelConnection });
				throw new PipelineComponentHResultException(-1071611878);
			}

			IDTSConnectionManager90 manager = connectionMan.ConnectionManager;
			if(manager == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { connectionMan.ConnectionManagerID });
				throw new PipelineComponentHResultException(-1071611877);
			}

			try
			{
				// The connection manager must return an IExcelConnection. Otherwise the cast fails
				// and is reported as an acquisition error.
				m_connection = (IExcelConnection)manager.AcquireConnection(null);
                m_connection.Connect();
			}
			catch(Exception ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
				throw new PipelineComponentHResultException(-1071611876);
			}
		}
		#endregion
		#region ReleaseConnections
		/// <summary>
		/// Frees up connection manager resources that were acquired at design time.
		/// </summary>
		public override void ReleaseConnections()
		{
			if(m_connection != null)
			{
                // Setting the field to null lets a repeated release skip the Close.
                m_connection.Close();
                m_connection = null;
			}
		}
		#endregion
		#region ProvideComponentProperties
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			// Clean any previously added component properties.
			RemoveAllInputsOutputsAndCustomProperties();
            // Set optional redirect error rows property.
            ComponentMetaData.UsesDispositions = true;
            // Set component description.
            ComponentMetaData.Description = Res.ExcelDestination.Description;
            ComponentMetaData.ContactInfo = ComponentMetaData.Description + "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;" + 0.ToString();
            // Add connection.
            IDTSRuntimeConnection90 connection = ComponentMetaData.RuntimeConnectionCollection.New();
			connection.Name = Consts.ExcelConnection;
			connection.Description = Res.ExcelDestination.ConnectionDescription;
			// Add component object custom property to back up the component reference.
			IDTSCustomProperty90 custProp = null;
			custProp = ComponentMetaData.CustomPropertyCollection.New();
			custProp.Name = Consts.ComponentObject;
			custProp.Value = this;
			// This value hides the property from the property grid.
			custProp.TypeConverter = "NOTBROWSABLE";
			custProp.Description = Res.ExcelDestination.Description;
			// Add worksheet tagret property.
			custProp = ComponentMetaData.CustomPropertyCollection.New();
			custProp.Name = Consts.Sheet;
			custProp.Value = string.Empty;
			custProp.TypeConverter = Utils.GetTableEditor();
			custProp.Description = Res.ExcelDestination.SheetDescription;
			// These properties can be set by expressions, with a notification when they change.
			custProp.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
            // Add flag for first row has column name.
            custProp = ComponentMetaData.CustomPropertyCollection.New();
            custProp.Name = Consts.FirstRowHasColName;
            custProp.Value = true;
            custProp.Description = Res.ExcelDestination.FirstRowHasColNameDescription;
            // Add start column custom property.
            custProp = ComponentMetaData.CustomPropertyCollection.New();
			custProp.Name = Consts.StartCol;
			custProp.Value = 1;
			custProp.Description = Res.ExcelDestination.StartColDescription;
			custProp.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
			// Add start row custom property.
			custProp = ComponentMetaData.CustomPropertyCollection.New();
			custProp.Name = Consts.StartRow;
			custProp.Value = 1;
			custProp.Description = Res.ExcelDestination.StartRowDescription;
			custProp.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
            // Add save at end custom property.
            custProp = ComponentMetaData.CustomPropertyCollection.New();
            custProp.Name = Consts.SaveAtEnd;
            custProp.Value = true;
            custProp.Description = Res.ExcelDestination.SaveAtEndDescription;
            // Add input type custom property.
            custProp = ComponentMetaData.CustomPropertyCollection.New();
            custProp.Name = Consts.InputType;
            custProp.Value = InputTypes.FormattedValue;
            custProp.TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
            custProp.Description = Res.ExcelDestination.InputTypeDescription;
            // Add what to do with all existing data property.
            custProp = ComponentMetaData.CustomPropertyCollection.New();
            custProp.Name = Consts.ExistingData;
            // New components clear the sheet by default. Packages upgraded in Initialize instead
            // inherit the legacy Clear flag.
            custProp.Value = ExistingDataTypes.Clear;
            custProp.Description = Res.ExcelDestination.ExistingDataDescription;
            // Create one input.
            IDTSInput90 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.ExcelDestination.InputName;
			// Marking the input as having side effects keeps the engine from treating this
			// destination as unused and removing it.
			input.HasSideEffects = true;
			input.ErrorOrTruncationOperation = "Insert";
			// Row failures fail the component unless the user chooses redirect or ignore.
			input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
			// Add error output.
			AddErrorOutput(Res.ExcelDestination.ErrorOutput, input.ID, 1);
		}
		#endregion ProvideComponentProperties
		#region ReinitializeMetaData
		/// <summary>
		/// Reinitializes metadata.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData ();
			IDTSInput90 input = ComponentMetaData.InputCollection[0];
			// Every upstream column is selected read-only, in upstream order, which also sets
			// positional column placement.
			input.InputColumnCollection.RemoveAll();
			IDTSVirtualInput90 vinput = input.GetVirtualInput();
			foreach (IDTSVirtualInputColumn90 vcol in vinput.VirtualInputColumnCollection)
			{
				vinput.SetUsageType(vcol.LineageID, DTSUsageType.UT_READONLY);
			}
		}
		#endregion
		#region GetTables
		/// <summary>
		/// Retrieves the table names from the supplied connection manager.
		/// </summary>
		/// <param name="manager">The connection manager to to be used to 
		/// retrieve the table names.</param>
		/// <returns>An <see cref="ArrayList"/> that contains the structured
		/// objects' names.</returns>
		internal ArrayList GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
		{
			// The sheet list is cached per connection manager ID, so the same manager returns the
			// cached list without reconnecting.
			string connId = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if(connId == m_prevSheetsID)
				return m_sheets;

			m_sheets = new ArrayList();

			IExcelConnection con =  (IExcelConnection)manager.AcquireConnection(null);
            con.Connect();
			try
			{
                m_sheets.AddRange(con.GetSheetsList());
				m_sheets.Sort();
				// The cache key is stored only after the list is read. A failure leaves the next
				// call to reload it.
				m_prevSheetsID = connId;
			}
			finally
			{
                // The temporary connection is closed even if listing the sheets fails.
                con.Close();
			}
			return m_sheets;
		}
		#endregion
		#region InsertInput
		/// <summary>
		/// Called by the containing data flow task to have the component insert
		/// its input at the position specified in the insertPlacement parameter.
		/// Components that implement this method should call
		/// PipelineComponentMetaData100.InsertInput first, before adding any
		/// custom logic.
		/// </summary>
        /// <param name="insertPlacement">The placement of the inserted input relative to the
        /// identified input. The range of values is defined in the DTSInsertPlacement enumeration.</param>
        /// <param name="inputID">The ID of the input from which insertPlacement is specified.</param>
        /// <returns>The ID of the new input.</returns>
		public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			// The input and output layout is fixed, so these structural edits are always refused
			// with an error.
			bool cancel;
			ErrorSupport.FireError(-1071611890, out cancel);
			throw new PipelineComponentHResultException(-1071611890);
		}
		#endregion
		#region DeleteInput
		/// <summary>
		/// Called by the containing data flow task to have the component remove
		/// the specified input from its inputs collection.
		/// </summary>
        /// <param name="inputID">The ID of the input to be removed.</param>
		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611888, out cancel);
			throw new PipelineComponentHResultException(-1071611888);
		}
		#endregion
		#region InsertOutput
		/// <summary>
		/// Called by the containing data flow task to have the component insert its
		/// output at the position specified in the insertPlacement parameter.
		/// Components that implement this method should call
		/// PipelineComponentMetaData100.InsertOutput first, before adding any 
		/// custom logic.
		/// </summary>
        /// <param name="insertPlacement">The placement of the inserted output relative to the
        /// identified output. The range of values is from -1 to 1.</param>
        /// <param name="outputID">The ID of the output from which insertPlacement
        /// is specified.</param>
        /// <returns>The ID of the new output.</returns>
		public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611889, out cancel);
			throw new PipelineComponentHResultException(-1071611889);
		}
		#endregion
		#region DeleteOutput
		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611887, out cancel);
			throw new PipelineComponentHResultException(-1071611887);
		}
		#endregion

		#region InsertOutputColumnAt
		public override IDTSOutputColumn90 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611879, out cancel);
			throw new PipelineComponentHResultException(-1071611879);
		}
		#endregion
		#region DeleteOutputColumn
		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611880, out cancel);
			throw new PipelineComponentHResultException(-1071611880);
		}
		#endregion

		/// <summary>
		/// The error output's column types are fixed by the engine, so changing them is refused.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
		{
			bool cancel;
			ErrorSupport.FireErrorWithArgs(-1071611011, out cancel, new object[] { ComponentMetaData.IdentificationString });
			System.Runtime.InteropServices.COMException comException = new System.Runtime.InteropServices.COMException(string.Empty, -1071611011);
			throw comException;
		}
	}
}

#region ResourceManager
namespace Res
{
	using System;
	
	
	/// <summary>
	///   A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	// This class was auto-generated by the StronglyTypedResourceBuilder
	// class via a tool like ResGen or Visual Studio.
	// To add or remove a member, edit your .ResX file then rerun ResGen
	// with the /str option, or rebuild your VS project.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class ExcelDestination {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal ExcelDestination() {
		}
		
		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				// The manager is created on first use and then reused.
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Excel.Destination.ExcelDestination", typeof(ExcelDestination).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Execel column source.
		/// </summary>
		internal static string ConnectionDescription {
			get {
				return ResourceManager.GetString("ConnectionDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Exports data to an existing Excel worksheet.
		/// </summary>
		internal static string Description {
			get {
				return ResourceManager.GetString("Description", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Exports data to an existing Excel worksheet..
		/// </summary>
		internal static string DescriptionUI {
			get {
				return ResourceManager.GetString("DescriptionUI", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Excel Destination.
		/// </summary>
		internal static string DisplayName {
			get {
				return ResourceManager.GetString("DisplayName", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Error output.
		/// </summary>
		internal static string ErrorOutput {
			get {
				return ResourceManager.GetString("ErrorOutput", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Indicating how to treat existing data in worksheet.
		/// </summary>
		internal static string ExistingDataDescription {
			get {
				return ResourceManager.GetString("ExistingDataDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Indicating whether the first row contains column names..
		/// </summary>
		internal static string FirstRowHasColNameDescription {
			get {
				return ResourceManager.GetString("FirstRowHasColNameDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to General.
		/// </summary>
		internal static string GeneralTab {
			get {
				return ResourceManager.GetString("GeneralTab", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Excel destination input.
		/// </summary>
		internal static string InputName {
			get {
				return ResourceManager.GetString("InputName", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Indicating whether to use cell formatted values or formulas..
		/// </summary>
		internal static string InputTypeDescription {
			get {
				return ResourceManager.GetString("InputTypeDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Indicating whether to save Excel file when data flow completes.
		/// </summary>
		internal static string SaveAtEndDescription {
			get {
				return ResourceManager.GetString("SaveAtEndDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Appoints the worksheet to export data to..
		/// </summary>
		internal static string SheetDescription {
			get {
				return ResourceManager.GetString("SheetDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Indicating the column from which to start exporting data..
		/// </summary>
		internal static string StartColDescription {
			get {
				return ResourceManager.GetString("StartColDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Indicating the row from which to start exporting data..
		/// </summary>
		internal static string StartRowDescription {
			get {
				return ResourceManager.GetString("StartRowDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Title.
		/// </summary>
		internal static string Title {
			get {
				return ResourceManager.GetString("Title", resourceCulture);
			}
		}
	}
}
#endregion
