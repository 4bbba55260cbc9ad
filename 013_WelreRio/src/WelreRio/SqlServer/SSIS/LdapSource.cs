using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.DirectoryServices.Protocols;
using WelreRio.Ldap;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The component is a source only: it has one output, no inputs, and its columns come from the
    /// attributes of one directory object class.
    /// </summary>
    [ComVisible(false)]
    [DtsPipelineComponent
        (
            ComponentType = ComponentType.SourceAdapter, 
            IconResource = "Ldap.Source.Icon.ico",
            LocalizationType = typeof(LdapSource)
        )]
    [WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LdapSource : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Owns property lookup, column indexing, metadata refresh and connection error handling
        /// for this component.
        /// </summary>
        ComponentHelper componentHelper;

        /// <summary>
        /// Set only by AcquireConnections and cleared by ReleaseConnections; PrimeOutput and
        /// ReinitializeMetaData read it without a null check, so they depend on connections having
        /// been acquired first.
        /// </summary>
        IConnection ldapConnection;
        /// <summary>
        /// Kept together with ldapConnection and cleared before it is closed, so the two never
        /// point at different connections.
        /// </summary>
        System.DirectoryServices.Protocols.LdapConnection directoryServicesConnection;

        static class Consts
        {
            public const string LdapConnection = "LDAP";
            public const string Object = "Object";
            public const string BatchSize = "BatchSize";
            public const string Filter = "Filter";
            public const string SearchBase = "SearchBase";

            /// <summary>
            /// Validate checks the literal bounds 10 and 1000 but reports them from these
            /// constants, so a change here must be made there too.
            /// </summary>
            public const int MinBatchSize = 10;
            /// <summary>
            /// The default of 500 lies inside the 10 to 1000 range, so a new component passes
            /// validation before the user edits it.
            /// </summary>
            public const int DefaultBatchSize = 500;
            public const int MaxBatchSize = 1000;
        }

        /// <summary>
        /// GetTables compares the connection manager ID with this value to reuse the cached object
        /// list. It starts empty so the first call always reads from the directory.
        /// </summary>
        string strLdapEntriesCacheRuntimeId = String.Empty;
        /// <summary>
        /// Null until the first successful GetTables call; after that it holds the sorted object
        /// class names for strLdapEntriesCacheRuntimeId.
        /// </summary>
        List<string> ldapEntriesCache;

        public LdapSource()
        {
            componentHelper = new ComponentHelper(this);
        }

        [Browsable(false)]
        public static string ComponentDescription { get { return Res.LdapSource.Description; } }
        [Browsable(false)]
        public static string ComponentDisplayName { get { return Res.LdapSource.DisplayName; } }

        /// <summary>
        /// Called on each load; it reattaches the editors for properties and adds properties that
        /// older saved packages lack.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Skip if something like a Lookup or Merge Join which reuses this
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                // Must run before the properties are read below, because the editors are attached
                // to the properties of this component.
                componentHelper.SetComponentObjectReference();

                // Editors are not saved with the package, so they are set again on every load.
                componentHelper.GetProperty(Consts.Object).TypeConverter = Utils.GetTableEditor();
                componentHelper.GetProperty(Consts.Filter).UITypeEditor = Utils.GetTextEditor();

                // To add new properties without breaking the API.
                if (componentHelper.GetProperty(Consts.SearchBase) == null)
                    ComponentMetaData.CustomPropertyCollection
                        .New(Consts.SearchBase, Res.LdapSource.SearchBaseDescription, "");
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException is reported through the designer and then ends
                // initialization with an HRESULT. Every other exception is swallowed so the
                // package still opens.
                bool fireAgain = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out fireAgain, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception ex)
            {
            }
        }

        // In case of data pass through component, PrimeOutput() will not be called
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                // Validate allows exactly one output, so index 0 is always that output and its
                // buffer.
                var localBuffer = buffers[0];
                var localOutput = ComponentMetaData.OutputCollection[0];

                // Maps each source attribute name to the buffer column that receives it. Only
                // mapped columns are filled.
                var outputColumnsIndex = (Hashtable)componentHelper.GetOutputColumnsIndex()[localOutput.Name];

                var ldap = ldapConnection;

                // Fails before the search starts if the configured object class no longer exists,
                // so the error points at the object rather than at a paged search.
                ldap.GetObject(Object); // Ensures that object exists

                // Property cannot be null, but it can be missing
                string searchBase = SearchBase;

                // An empty SearchBase becomes null, which the library treats as no base DN. The
                // filter ANDs the object class test with the Filter text (as 021's copy of this
                // source builds it): Object "user" and Filter "(mail=*)" give
                // "(&(objectClass=user)(mail=*))". An empty attribute list asks the server for all
                // attributes.
                var searchRequest = new SearchRequest
                    (
                        String.IsNullOrEmpty(searchBase) ? null : searchBase,
                        String.Format("(&(objectClass={0}){1})", (object)Object, (object)Filter),
                        SearchScope.Subtree,
                        Array.Empty<string>()
                    );

                // BatchSize is the page size, which Validate keeps between 10 and 1000.
                foreach (SearchResultEntry entry in ldap.SearchPaged(searchRequest, BatchSize))
                {
                    // Counts every entry read, including rows whose columns fail to convert.
                    IncrementRowsRead(1);

                    localBuffer.AddRow();

                    foreach (DictionaryEntry outputColumnIndex in outputColumnsIndex)
                    {
                        string sourceColumnName = (string)outputColumnIndex.Key;
                        int destinationColumnID = (int)outputColumnIndex.Value;

                        object value = GetValue(entry, sourceColumnName);

                        if (value == null)
                        {
                            localBuffer.SetNull(destinationColumnID);
                        }
                        else
                        {
                            try
                            {
                                // GUID columns expect the attribute's raw 16 bytes; any other
                                // length makes the Guid constructor throw, and that error is
                                // reported below.
                                if (localBuffer.GetColumnInfo(destinationColumnID).DataType == DataType.DT_GUID)
                                    localBuffer[destinationColumnID] = new Guid((byte[])value);
                                else if (localBuffer.GetColumnInfo(destinationColumnID).DataType == DataType.DT_DBTIMESTAMP)
                                {
                                    // Timestamp attributes hold Windows FILETIME ticks.
                                    // long.MaxValue means never, so it becomes DateTime.MaxValue
                                    // instead of overflowing FromFileTime.
                                    long ft = Convert.ToInt64(value);
                                    localBuffer[destinationColumnID] =
                                        ft == long.MaxValue ? DateTime.MaxValue : DateTime.FromFileTime(ft);
                                }
                                else
                                    localBuffer[destinationColumnID] = value;
                            }
                            catch (Exception ex)
                            {
                                // A value that fails to convert is reported with its value and
                                // attribute name. The row is still kept, and that column stays
                                // unset.
                                bool cancel = false;
                                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                                    String.Format(Res.Common.FailedToProcess_2P, value, sourceColumnName));
                            }
                        }
                    }
                }

                // Must be called after the last page, or the downstream components wait for more
                // rows.
                localBuffer.SetEndOfRowset();
            }
            catch (Exception ex)
            {
                // Any failure outside a single column stops the whole data flow with a component
                // failure HRESULT, after both the message and the component identity have been
                // reported.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                    Utils.GetExceptionMessage(ex));
                ErrorSupport.FireErrorWithArgs(-1071607563, out cancel,
                    ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607563);
            }
        }

        /// <summary>
        /// Rejects a second acquire while a connection is still held, so the earlier connection is
        /// not replaced without being closed.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (ldapConnection != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection100 runtimeConnection;

            try
            {
                // Fails if the runtime connection named "LDAP", which ProvideComponentProperties
                // creates, has been removed.
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.LdapConnection];
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel,
                    Consts.LdapConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }

            Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100
                connectionManager = runtimeConnection.ConnectionManager;

            if (connectionManager == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel,
                    runtimeConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            // Take advantage of connection manager caching
            try
            {
                // ldapConnection is assigned last, so a failure in Connect leaves it null and a
                // later acquire is not rejected.
                var welreRioConnectionManager = (IConnection)connectionManager.AcquireConnection(null);
                directoryServicesConnection = (System.DirectoryServices.Protocols.LdapConnection)welreRioConnectionManager.Connect();
                ldapConnection = welreRioConnectionManager;
            }
            catch (Exception ex)
            {
                componentHelper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// Safe to call repeatedly. Nothing happens when no connection is held.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (ldapConnection != null)
            {
                directoryServicesConnection = null;
                ldapConnection.Close();
                ldapConnection = null;
            }
        }

        /// <summary>
        /// The license check comes first, so an unlicensed component fails validation before any
        /// metadata is checked.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            componentHelper.VerifyLicensed();

            var validationStatus = base.Validate();
            
            if (validationStatus == DTSValidationStatus.VS_ISCORRUPT)
                return validationStatus;

            // Any input means the metadata is corrupt, because this component never creates one.
            if (ComponentMetaData.InputCollection.Count > 0)
                return DTSValidationStatus.VS_ISCORRUPT;

            // Reject if user tries to add more than one output

            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // An empty Object is only an error when external metadata is validated. Otherwise
            // validation continues to the checks below.
            if (ComponentMetaData.ValidateExternalMetadata && String.IsNullOrEmpty(Object))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                    Res.LdapSource.ObjectNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // Asks the designer to call ReinitializeMetaData, which builds the columns from the
            // directory.
            if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            // BatchSize
            if (BatchSize < Consts.MinBatchSize || BatchSize > Consts.MaxBatchSize)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                    String.Format(Res.LdapSource.BatchSizeInvalid_2P, Consts.MinBatchSize, Consts.MaxBatchSize));
                // A bad BatchSize is returned as broken rather than corrupt, so the user can
                // correct it in the editor.
                validationStatus = DTSValidationStatus.VS_ISBROKEN;
            }

            return validationStatus;
        }

        //PipelineComponent members

        //This method is called once, at package design-time when the component is dragged onto the design surface.
        //The best practice is to keep this method to a minimum number of steps, 
        //so as to keep package editing responsive and as fast to load as possible.
        public override void ProvideComponentProperties()
        {
            // To clear out anything
            base.ProvideComponentProperties();

            // Clears any inputs, outputs or properties before the fixed set below is created, so
            // calling this again does not add duplicates.
            RemoveAllInputsOutputsAndCustomProperties();

            // Needed to ensure proper handling by ReinitializeMetaData
            ComponentMetaData.ValidateExternalMetadata = true;

            componentHelper.SetDescriptionAndContactInfo(Res.LdapSource.Description);

            // Add a connection 
            componentHelper
                .SetRuntimeConnection(Consts.LdapConnection, Res.Connections.LdapConnectionDescription);

            // Must come before the properties are created, because their editors use the component
            // reference.
            componentHelper.SetComponentObjectReference();

            // Add a custom property
            ComponentMetaData.CustomPropertyCollection
                .New(Consts.Object, Res.LdapSource.ObjectDescription, "")
                .TypeConverter = Utils.GetTableEditor();

            // BatchSize is stored as an int, and the BatchSize getter casts its value to int.
            ComponentMetaData.CustomPropertyCollection
                .New(Consts.BatchSize, Res.LdapSource.BatchSizeDescription, Consts.DefaultBatchSize,
                    DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

            ComponentMetaData.CustomPropertyCollection.New(Consts.Filter, Res.LdapSource.FilterDescription, "")
                .UITypeEditor = Utils.GetTextEditor();

            ComponentMetaData.CustomPropertyCollection
                .New(Consts.SearchBase, Res.LdapSource.SearchBaseDescription, "");

            // Add a single output
            IDTSOutput100 output = ComponentMetaData.OutputCollection.New();

            output.Name = Res.LdapSource.OutputName;

            // ExternalMetadataColumnCollection.IsUsed must be true so that Validate's check on
            // external metadata columns can request new metadata.
            output.ExternalMetadataColumnCollection.IsUsed = true;
        }

        /// <summary>
        /// Requires an acquired connection. It rebuilds the output columns from the attributes of
        /// the configured object class.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string strObject = Object;
            if (String.IsNullOrEmpty(strObject))
                throw new PipelineComponentHResultException(Res.LdapSource.ObjectNotSpecified, -1071628250);

            var attributes = ldapConnection.GetObject(strObject).GetAttributes();

            var refreshColumns = new System.Collections.ArrayList();

            foreach (var attribute in attributes)
            {
                var column = new RefreshColumn();
                column.Name = attribute.Name;
                // The attribute type is cast straight to an Integration Services DataType, so
                // AttributeType must use the same numbering.
                column.DataType = (DataType)attribute.AttributeType;
                column.Length = attribute.Length;
                column.Precision = attribute.Precision;
                column.Scale = attribute.Scale;
                // Code page 0 marks non-ANSI columns.
                column.CodePage = 0;
                refreshColumns.Add(column);
            }

            componentHelper.RefreshOutputColumns(refreshColumns);
        }

        /// <summary>
        /// Lists the object classes for the Object editor. The result is cached per connection
        /// manager ID, so a changed directory is not reread until the connection changes.
        /// </summary>
        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager)
        {
            // Uses the first runtime connection, not the connectionManager argument, to decide
            // whether the cache still applies.
            var strRuntimeId = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (strRuntimeId == strLdapEntriesCacheRuntimeId)
                return ldapEntriesCache.ToArray();

            var ldapEntries = new List<string>();

            var configuration = (IConnection)connectionManager.AcquireConnection(null);

            // Opens a separate connection just for the list, which the finally block always
            // closes.
            configuration.Connect();

            try
            {
                ldapEntries.AddRange(configuration.GetObjectList());
                // Sorted so the editor shows names in alphabetical order.
                ldapEntries.Sort();
                ldapEntriesCache = ldapEntries;
                // The cache ID is set only after the list is complete, so a failed read is not
                // cached.
                strLdapEntriesCacheRuntimeId = strRuntimeId;
            }
            finally
            {
                configuration.Close();
            }

            return ldapEntries.ToArray();
        }

        //Most components only have predefined inputs, outputs, and columns.
        //If a component has a variable number of inputs, outputs, or columns, or needs to add common columns,
        //it must override the methods required for adding inputs, outputs, columns, and common columns.

        /// <summary>
        /// Inserts an input using a specified location and ID number.
        /// This will not be called since Input cannot be added.
        /// </summary>
        /// <param name="insertPlacement">Specifies where to insert the input.</param>
        /// <param name="inputID">Specifies the ID of another input.</param>
        /// <returns>An IDTSInput100 that represents the input, even if no input is added.</returns>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611890, out cancel);
            throw new PipelineComponentHResultException(-1071611890);
        }

        /// <summary>
        /// Deletes the specified input.
        /// This will not be called since Input cannot be deleted.
        /// </summary>
        /// <param name="inputID">Specifies the ID of another input.</param>
        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611888, out cancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        /// <summary>
        /// Inserts an output using the specified location and ID number.
        /// This will not be called since Output cannot be added.
        /// </summary>
        /// <param name="insertPlacement">Specifies where to insert the output.</param>
        /// <param name="outputID">Specifies the ID of another output.</param>
        /// <returns>An IDTSOutput100 that represents the input, even if no output is added.</returns>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        /// <summary>
        /// Deletes the specified output.
        /// This will not be called since Output cannot be deleted.
        /// </summary>
        /// <param name="outputID">Specifies the ID of another output.</param>
        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611887, out cancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        /// <summary>
        /// Inserts an output column using the specified location and ID number.
        /// </summary>
        /// <param name="outputID">Specifies the ID of the output to which the new output column is added.</param>
        /// <param name="outputColumnIndex">The index of another output column.</param>
        /// <param name="name">Specifies the name of the column.</param>
        /// <param name="description">Specifies a description of the column.</param>
        /// <returns>An IDTSOutputColumn object.</returns>
        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name,
            string description)
        { 
            // Passes the requested name through the helper's GetOutputColumnName before the base
            // class inserts the column.
            return base
                .InsertOutputColumnAt(outputID, outputColumnIndex
                    , componentHelper.GetOutputColumnName(outputID, name), description);
        }

        /// <summary>
        /// Sets the common properties of the specified output column.
        /// </summary>
        /// <param name="outputID">Specifies the ID of the output of the column to set.</param>
        /// <param name="outputColumnID">Specifies the ID of the column to set.</param>
        /// <param name="dataType">Specifies the data type to set.</param>
        /// <param name="length">Specifies the length to set.</param>
        /// <param name="precision">Specifies the precision to set.</param>
        /// <param name="scale">Specifies the scale to set.</param>
        /// <param name="codePage">Specifies the code page to set.</param>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType,
            int length, int precision, int scale, int codePage)
        {
            var outputColumn = ComponentMetaData.OutputCollection
                .GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID);

            outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        internal string Object
        {
            // Returns an empty string when the property is missing.
            get { return componentHelper.GetPropertyAsString(Consts.Object, String.Empty); }
        }

        internal int BatchSize
        {
            // Throws if the BatchSize property is missing. ProvideComponentProperties always
            // creates it.
            get { return (int)componentHelper.GetProperty(Consts.BatchSize).Value; }
        }

        internal string Filter
        {
            get { return componentHelper.GetPropertyAsString(Consts.Filter, String.Empty); }
        }

        internal string SearchBase
        {
            // Packages saved before SearchBase existed get the property in Initialize, but this
            // still falls back to an empty string.
            get { return componentHelper.GetPropertyAsString(Consts.SearchBase, String.Empty); }
        }

        /// <summary>
        /// Returns null when the entry has no such attribute, the single value itself when there is
        /// one, and all values read as strings and joined with the delimiter otherwise.
        /// </summary>
        private object GetValue(SearchResultEntry entry, string attibuteName)
        {
            var directoryAttribute = entry.Attributes[attibuteName];

            if (directoryAttribute == null)
                return null;

            // A single value keeps its raw type, such as byte[], which the GUID conversion needs.
            if (directoryAttribute.Count == 1)
                return directoryAttribute[0];

            return String.Join(WelreRio.Ldap.Connection.Consts.COMMA_DELIMETER,
                Array.ConvertAll(directoryAttribute.GetValues(typeof(string)), d => Convert.ToString(d)));
        }
    }
}
