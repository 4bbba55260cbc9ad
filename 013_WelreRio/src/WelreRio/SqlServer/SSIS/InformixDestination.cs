/*
 * A data-flow destination component that passes each incoming pipeline buffer to a writer running
 * on its own thread. PreExecute gives the writer the connection, the table name, three events and
 * a shared queue, then starts its thread. ProcessInput waits on EventAdvance, enqueues the buffer
 * under a lock on the queue, and sets EventRead. PostExecute sets EventRead without enqueueing
 * anything, waits for EventFinished, and then disposes the writer. At design time the component
 * keeps one input and no outputs, reads the table's schema into external columns, and lists table
 * names for the property editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Diagnostics;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel;
namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Implements ITableNamesProvider so the table property editor can ask this component for the
    /// list of table names.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Consider refactoring.")]
    [ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
	[DtsPipelineComponentAttribute(
		ComponentType = ComponentType.DestinationAdapter,
		IconResource = "InformixDestination.Icon.ico",
		LocalizationType = typeof(InformixDestination) )]
    public class InformixDestination : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// These names are stored in the component metadata and looked up by the same strings
        /// later, so renaming one means existing metadata no longer matches the lookups.
        /// </summary>
        public static class Consts
        {
            public const String Table = "DestinationTable";
            public const String NameColumnName = "ColumnName";
            public const String DbConnection = "IDbConnection";
        }//Consts

        /// <summary>
        /// Set only by AcquireConnections and cleared by ReleaseConnections. AcquireConnections
        /// refuses to run while this is non-null. ReinitializeMetaData needs it, and Validate
        /// checks external columns only when it is set.
        /// </summary>
        protected DbConnection m_connection = null;

        private ComponentHelper m_helper = null;

        /// <summary>
        /// Created with the component, but usable only after Init in PreExecute; it is disposed in
        /// PostExecute.
        /// </summary>
        InformixDestinationWriter m_writer = new InformixDestinationWriter();

        /// <summary>
        /// Cached result of GetTables. It is valid only for the connection manager ID held in
        /// m_connectionID.
        /// </summary>
        private List<string> m_entityNames = null;
        //  This manual reset event indicates that there is a buffer to be processed.
        private ManualResetEvent m_eventRead = null;
        //  This event tells destination to close its pipe and flush the data
        private AutoResetEvent m_eventFinished = null;
        //The ProcessInput thread processes the current buffer and signals that it is done with the buffer.
        private AutoResetEvent m_eventAdvance = null;
        private String m_connectionID = String.Empty;
        /// <summary>
        /// Holds QueueBuffer items shared with the writer thread. ProcessInput locks on this queue
        /// object, so any other code that touches it must lock on the same object.
        /// </summary>
        private Queue m_bufferQueue = new Queue();

        #region Initialization and design-time management

        /// <summary>
        /// EventAdvance starts signaled, so the first ProcessInput passes its WaitOne at once.
        /// Because it is auto-reset, that wait clears it, and the second call blocks until it is
        /// set again. EventRead starts unsignaled and, being manual-reset, stays set until it is
        /// reset explicitly.
        /// </summary>
        public InformixDestination()
        {
            m_helper = new ComponentHelper(this);
            m_eventRead = new ManualResetEvent(false);
            m_eventFinished = new AutoResetEvent(false);
            m_eventAdvance = new AutoResetEvent(true);
        }//()

        /// <summary>
        /// The early return runs while the custom property collection is still empty, that is,
        /// before ProvideComponentProperties has created the table property.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            //Skip if not design time
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                m_helper.SetComponentObjectReference();

                // Reattaches the table editor to the existing property, the same way
                // ProvideComponentProperties does when it first creates the property.
                m_helper.GetProperty(Consts.Table).TypeConverter = Utils.GetTableEditor();
            }//try
            catch (ApplicationException ex)
            {
                // An ApplicationException from the helper is reported with its message, then
                // turned into an HRESULT exception.
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
                //Make the package fail validation
                throw new PipelineComponentHResultException(-1073741774);
            }//catch
            catch (System.Exception)
            {
                //Do not rethrow apart from the above
                //during design time for at least IS2008 SP1 or the component may crash
            }//catch
        }//Initialize()

        #endregion

        #region Runtime methods

        /// <summary>
        /// Hands the buffer to the writer instead of writing it here. At most one buffer is handed
        /// over per EventAdvance signal; this class only exposes that event to the writer and never
        /// sets it itself.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            base.ProcessInput(inputID, buffer);

            try
            {
                //Wait for EventAdvance ( the writer's write buffer is done), reset the event
                m_eventAdvance.WaitOne();

                // The lock is needed because the writer thread reads the same queue at the same
                // time.
                lock (m_bufferQueue)
                {
                    // The buffer is wrapped together with the component metadata before it is
                    // queued.
                    QueueBuffer qb = new QueueBuffer(ComponentMetaData, buffer);
                    m_bufferQueue.Enqueue(qb);
                }

                //  Wake up the writer.
                m_eventRead.Set();
            }//try
            catch (System.Exception ex)
            {
                // Any failure raises two errors, first the exception text and then one naming this
                // component, and then throws so the data flow fails.
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Utils.GetExceptionMessage(ex, null) });
                ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, new object[] { ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException(-1071607559);
            }//catch
        }//ProcessInput

        #endregion

        #region Design-time methods

        /// <summary>
        /// Runs the checks in order and returns at the first failure. Structural faults give
        /// VS_ISCORRUPT and configuration faults give VS_ISBROKEN. For example, an empty table name
        /// returns VS_ISBROKEN before the external column check is ever reached.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            m_helper.VerifyLicensed();

            DTSValidationStatus status = base.Validate();

            #region Structural validation

            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            if (ComponentMetaData.InputCollection.Count != 1)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, new object[] { 1 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (ComponentMetaData.OutputCollection.Count != 0)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 0 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (ComponentMetaData.InputCollection[0].ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071607777, out cancel, new object[] { ComponentMetaData.InputCollection[0].IdentificationString });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (String.IsNullOrEmpty(Table))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.Common.DestinationTableNotSpecified });
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // Requests new metadata only when a connection is held. Without one,
            // ReinitializeMetaData would throw instead of filling in the external columns.
            if (m_connection != null && ComponentMetaData.ValidateExternalMetadata
                && ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0
                )
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            IDTSInput100 input = ComponentMetaData.InputCollection[0];

            // An input with no columns selected is treated as broken, since there is nothing to
            // write.
            if (input.InputColumnCollection.Count == 0)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { String.Format(Res.Common.ColumnsNotMapped_1P, input.Name) });
                return DTSValidationStatus.VS_ISBROKEN;
            }

            #endregion

            return status;
        }//Validate()

        /// <summary>
        /// Init runs before the thread starts so the writer's parameters already hold the
        /// connection, table name, events and queue when Process begins. The thread is not kept;
        /// PostExecute waits on EventFinished instead of joining it.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            m_writer.Init(this);

            //Create and start the thread that writes to the destination.
            Thread writerThread = new Thread(new ThreadStart(m_writer.Process));
            writerThread.Start();
        }//PreExecute()

        /// <summary>
        /// Sets EventRead with no new buffer queued, then blocks until EventFinished is set. The
        /// writer is disposed only after that wait, so it is never disposed while still running.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();
            //  Set the event to shutdown.
            m_eventRead.Set();

            m_eventFinished.WaitOne();

            m_writer.Dispose();
        }//PostExecute()

        /// <summary>
        /// Can run only once before ReleaseConnections. It fails if the named runtime connection is
        /// missing, if no connection manager is attached, or if the acquired object is not a
        /// DbConnection. In that last case the as cast yields null and the third error is raised.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (m_connection != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection100 rc;
            try
            {
                rc = ComponentMetaData.RuntimeConnectionCollection[Consts.DbConnection];
            }//try
            catch (System.Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.DbConnection });
                throw new PipelineComponentHResultException(-1071611878);
            }//catch

            Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 icm = rc.ConnectionManager;
            if (icm == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { rc.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }//if

            m_connection = icm.AcquireConnection(transaction) as DbConnection;
            if (m_connection == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611874, out cancel, new object[] {
					Consts.DbConnection,
					Res.InformixDestination.ConnectionDescription,
					Utils.GetConnectionManager(icm).CreationName });
                throw new PipelineComponentHResultException(-1071611874);
            }//if
        }//AcquireConnections()

        /// <summary>
        /// Disposes the connection and clears the field so AcquireConnections can run again. It
        /// does nothing when no connection is held.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (m_connection != null)
            {
                m_connection.Dispose();
                m_connection = null;
            }//if
        }//ReleaseConnections()

        /// <summary>
        /// Resets the component to one input, no outputs, a runtime connection named IDbConnection,
        /// and a table property defaulting to an empty string. RD_NotUsed here matches the
        /// ErrorRowDisposition check in Validate.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            base.RemoveAllInputsOutputsAndCustomProperties();
            ComponentMetaData.ValidateExternalMetadata = true;

            m_helper.SetDescriptionAndContactInfo(Res.InformixDestination.Description);
            m_helper.SetRuntimeConnection(Consts.DbConnection, Res.InformixDestination.ConnectionDescription);

            //Add and configure custom properties
            m_helper.SetComponentObjectReference();
            IDTSCustomPropertyCollection100 o = ComponentMetaData.CustomPropertyCollection;

			IDTSCustomProperty100 cp = o.New(Consts.Table, Res.InformixDestination.TableDescription,
				String.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
            cp.TypeConverter = Utils.GetTableEditor();

            IDTSInput100 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.InformixDestination.InputName;
            input.HasSideEffects = true;
            input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;
            input.ExternalMetadataColumnCollection.IsUsed = true;
        }//ProvideComponentProperties

        #region ReinitializeMetadata / RefreshExternalMetadata

        /// <summary>
        /// Reads the table's column schema through a schema-only reader, converts each schema row
        /// into a RefreshColumn with its data-flow type, and passes the full list to the helper to
        /// rebuild the external columns.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            String tn = Table;

            if (String.IsNullOrEmpty(Table))
                throw new PipelineComponentHResultException(Res.Common.DestinationTableNotSpecified, -1071628250);

            if (m_connection == null)
                throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);

            List<RefreshColumn> columns = new List<RefreshColumn>();

            DataTable dt = null;
            using (DbCommand c = m_connection.CreateCommand())
            {
                try
                {
                    // TableDirect takes the bare table name as the command text. SchemaOnly
                    // returns the column schema without fetching any rows.
                    c.CommandType = CommandType.TableDirect;
                    c.CommandText = tn;
                    using (DbDataReader reader = c.ExecuteReader(CommandBehavior.SchemaOnly))
                        dt = reader.GetSchemaTable ();

				    // If there is no schema table, the method returns without refreshing the
				    // external columns.
				    if(dt==null)
					    return;

                    foreach (DataRow r in dt.Rows)
                    {
                        Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dt1;
                        int length;
                        int precision;
                        int scale;
                        int codePage;

                        Utils.GetDtsTypeFromDataRow(r, 
                            out dt1,
                            out length,
                            out precision,
                            out scale,
                            out codePage
                            );

                        columns.Add(new RefreshColumn()
                            {
                                Name = (String)r[SchemaTableColumn.ColumnName],
                                DataType = dt1,
                                Length = length,
                                Precision = precision,
                                Scale = scale,
                                CodePage = codePage,
                            });
                    }//foreach
                }//try
                finally
                {
                    // The schema table is disposed only after every row has been copied into a
                    // RefreshColumn.
                    if (dt != null)
                        dt.Dispose();
                }//finally
            }//using c

            m_helper.RefreshExternalColumns(columns, true);
        }//ReinitializeMetaData

        #endregion ReinitializeMetadata / RefreshExternalMetadata

        #endregion Design-time methods

        #region ITableNamesProvider Members

        /// <summary>
        /// Results are cached by the ConnectionManagerID of the first runtime connection, while the
        /// query runs on the connectionManager argument. Rows whose column 3 is not TABLE, compared
        /// in upper case, are skipped. Columns 1 and 2 are each wrapped in double quotes and joined
        /// by a dot, so values a and b give "a"."b".
        /// </summary>
        string[] ITableNamesProvider.GetTables(ConnectionManager connectionManager)
        {
            string id = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if(id==m_connectionID)
            {
                // ToArray returns a copy, so callers cannot change the cached list.
                return m_entityNames.ToArray();
            }//if

            List<string> l = new List<string> ();
			using(DbConnection c = (DbConnection)connectionManager.AcquireConnection(null))
            {
                foreach (DataRow r in c.GetSchema("Tables").Rows)
                {
                    if(((String)r[3]).ToUpper()!="TABLE")
                        continue;
                    string name = String.Format("\"{0}\".\"{1}\"", (String)r[1],(String)r[2]);
                    l.Add(name);
                }//foreach
            }//using c
            m_entityNames = l;
            m_connectionID = id;

            return l.ToArray();
        }//GetTables

        #endregion ITableNamesProvider Members

        #region Readonly input and output prohibition

        /// <summary>
        /// Each of these overrides fires an error and throws, which keeps the input and output
        /// layout set by ProvideComponentProperties fixed.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
			bool cancel = false;
			ErrorSupport.FireError(-1071611890, out cancel);
			throw new PipelineComponentHResultException(-1071611890);
        }//InsertInput()

        public override void DeleteInput(int inputID)
        {
			bool cancel = false;
			ErrorSupport.FireError(-1071611888, out cancel);
			throw new PipelineComponentHResultException(-1071611888);
        }//DeleteInput()

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
			bool cancel = false;
			ErrorSupport.FireError(-1071611889, out cancel);
			throw new PipelineComponentHResultException(-1071611889);
        }//InsertOutput()

        public override void DeleteOutput(int outputID)
        {
			bool cancel = false;
			ErrorSupport.FireError(-1071611887, out cancel);
			throw new PipelineComponentHResultException(-1071611887);
        }//DeleteOutput()

        public override IDTSOutputColumn100 InsertOutputColumnAt ( int outputID, int outputColumnIndex, string name, string description )
        {
            bool cancel = false;
            ErrorSupport.FireError(-1071611879, out cancel);
            throw new PipelineComponentHResultException ( -1071611879 );
        }//InsertOutputColumnAt()

        public override void DeleteOutputColumn( int outputID, int outputColumnID )
        {
            bool cancel = false;
			ErrorSupport.FireError ( -1071611880, out cancel );
            throw new PipelineComponentHResultException ( -1071611880 );
        }//DeleteOutputColumn()

		/// <summary>
		/// Unlike the other overrides, this one throws a COMException directly, using the same code
		/// as the error it fires.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID,
			Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
		{
			bool cancel = false;
			ErrorSupport.FireErrorWithArgs(-1071611011, out cancel, new object[] { ComponentMetaData.IdentificationString });
			throw new System.Runtime.InteropServices.COMException(String.Empty, -1071611011);
		}//SetOutputColumnDataTypeProperties()

		#endregion Readonly  input and output prohibition

		#region Properties

		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.InformixDestination.Description; }
		}//ComponentDescription

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.InformixDestination.DisplayName; }
		}//ComponentDisplayName

		#endregion Properties

		#region Proxied methods

		/// <summary>
		/// The base methods are protected. These internal wrappers let other classes in this
		/// assembly call them.
		/// </summary>
		internal static Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType
			ConvertBufferDataTypeToFitManaged(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType t, ref bool converted)
		{
			return PipelineComponent.ConvertBufferDataTypeToFitManaged(t, ref converted);
		}//ConvertBufferDataTypeToFitManaged

		internal static System.Type BufferTypeToDataRecordType(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType t)
		{
			return PipelineComponent.BufferTypeToDataRecordType(t);
		}//BufferTypeToDataRecordType

		#endregion Proxied methods
		/// <summary>
		/// Read by the writer's Init to copy the connection and shared objects into its parameters.
		/// </summary>
		internal DbConnection Connection
        {
            get { return m_connection; }
        }//Connection

        /// <summary>
        /// Reads the custom property on every access and returns an empty string when it is not
        /// set.
        /// </summary>
        internal string Table
        {
            get { return m_helper.GetPropertyAsString(Consts.Table, String.Empty, null, null, null); }
        }//Table

        internal ManualResetEvent EventRead
        {
            get { return m_eventRead; }
        }//EventRead

        internal AutoResetEvent EventFinished
        { 
            get { return m_eventFinished; }
        }//EventFinished

        internal AutoResetEvent EventAdvance
        { 
            get { return m_eventAdvance; }
        }//EventAdvance

        internal Queue BufferQueue 
        { 
            get { return m_bufferQueue; }
        }//BufferQueue

    }//InformixDestination
}
