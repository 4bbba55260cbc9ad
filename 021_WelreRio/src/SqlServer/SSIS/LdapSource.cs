/*
 * Reads entries from an LDAP directory into an SSIS data flow as rows of a single output. At
 * design time ProvideComponentProperties creates the custom properties and the output.
 * ReinitializeMetaData turns the chosen object class's attributes into output columns, and
 * GetTables lists object classes for the editor. At run time the host calls AcquireConnections,
 * which caches the connection manager's IConnection in _ssisConnection; PrimeOutput then runs a
 * subtree search and writes one row per entry, and ReleaseConnections drops the cached connection.
 * Validate checks the layout and the batch size range, and the insert and delete overrides keep
 * the inputs and outputs fixed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using System.Runtime.InteropServices;
using System.Xml.Xsl;
using System.Xml.Serialization;
using WelreRio.SqlServer.SSIS.Attributes;
using WelreRio.Ldap;
using System.DirectoryServices.Protocols;

namespace WelreRio.SqlServer.SSIS
{
    [DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter,
        IconResource = "Ldap.Source.Icon.ico",
        LocalizationType = typeof(LdapSource)
    )]
    [ComVisible(false)]
    [DataFlowDynamic]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)] 
    public class LdapSource : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Names of the runtime connection and the custom properties the component creates and
        /// reads, plus the inclusive range and the default that ProvideComponentProperties and
        /// Validate use for BatchSize.
        /// </summary>
        static class CustomProperties
        {
            public const string LdapConnection = "LDAP";
            public const string Object = "Object";
            public const string BatchSize = "BatchSize";
            public const string Filter = "Filter";
            public const string SearchBase = "SearchBase";

            /// <summary>
            /// Validate accepts a BatchSize from MinBatchSize to MaxBatchSize inclusive, so 10 and
            /// 1000 pass while 9 or 1001 mark the component broken; DefaultBatchSize is the value a
            /// new component starts with.
            /// </summary>
            public const int MinBatchSize = 10;
            public const int DefaultBatchSize = 500;
            public const int MaxBatchSize = 1000;
        }

        #region Public properties

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDescription { get { return Res.LdapSource.Description; } }
        [System.ComponentModel.Browsable(false)]
        public static string ComponentDisplayName { get { return Res.LdapSource.DisplayName; } }

        #endregion Public properties

        #region Private members

        // Helper which answers many generic questions on behalf of the component
        ComponentHelper _helper;

        // SSIS Connection manager
        IConnection _ssisConnection;
        // Instance of Ldap connection
        LdapConnection _ldapConnection;

        // list cache
        List<string> tables = null;
        /// <summary>
        /// Connection manager ID whose object list is held in tables; GetTables returns the cached
        /// list while the component's first runtime connection still has this ID, and fetches it
        /// again when the ID changes.
        /// </summary>
        string tablesConnectionManagerID = string.Empty;
        #endregion Private members

        #region Constructor

        public LdapSource()
        {
            _helper = new ComponentHelper(this);
        }

        #endregion Constructor

        #region Overrides

        public override void Initialize()
        {
            base.Initialize();
            // A component that has not yet been through ProvideComponentProperties has no custom
            // properties, so there is nothing to attach editors to.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                // Set the object reference to the component object
                _helper.SetComponentObjectReference();

                // Change type based on association
                _helper.GetProperty(CustomProperties.Object).TypeConverter = Utils.GetTableEditor();
                _helper.GetProperty(CustomProperties.Filter).UITypeEditor = Utils.GetTextEditor();
                // A component whose property collection has no SearchBase entry gets one with an
                // empty default, so the SearchBase getter used by PrimeOutput finds it.
                if (_helper.GetProperty(CustomProperties.SearchBase) == null)
                    ComponentMetaData.CustomPropertyCollection.New(CustomProperties.SearchBase, Res.LdapSource.SearchBaseDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
            }
            catch (ApplicationException ex)
            {
                bool cancel = false;
                // An ApplicationException is reported to the host with its message and then
                // rethrown as an HRESULT exception, so initialization fails.
                ErrorSupport.FireErrorWithArgs(-1073548540,
                    out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Produces the whole rowset in one call: one buffer for the single output, one row per
        /// directory entry, then end of rowset. It relies on AcquireConnections having set
        /// _ssisConnection.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                PipelineBuffer buffer = buffers[0];
                IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

                // The outer table is keyed by output name; each inner entry maps a column key,
                // used below as the LDAP attribute name, to that column's buffer index.
                Hashtable htOutputCols = (Hashtable)_helper.GetOutputColumnsIndex()[output.Name];

                // Get Ldap object
                _ssisConnection.GetObject(Object);
                // An empty search base is passed as null rather than an empty string; the filter
                // ANDs the object class test with the Filter text, so a non-empty Filter must
                // itself be a parenthesized clause, e.g. "(mail=*)" gives "(&(objectClass=user)(mail=*))".
                SearchRequest searchRequest = new SearchRequest(string.IsNullOrEmpty(SearchBase) ? null : SearchBase, 
                    string.Format("(&(objectClass={0}){1})", Object, Filter), SearchScope.Subtree, Array.Empty<string>());
                // Each entry yielded by SearchPaged, which is given BatchSize, becomes one buffer
                // row, and each mapped column is filled from the attribute of the same name.
                foreach (var searchResultEntry in _ssisConnection.SearchPaged(searchRequest, BatchSize))
                {
                    IncrementRowsRead(1);
                    buffer.AddRow();
                    foreach (DictionaryEntry kvp in htOutputCols)
                    {
                        string attributeName = (string)kvp.Key;
                        int index = (int)kvp.Value;

                        // A missing attribute yields null and the cell is set to NULL; a
                        // multi-valued attribute arrives as one joined string.
                        object value = _processValue(searchResultEntry, attributeName);
                        if (value == null)
                            buffer.SetNull(index);
                        else
                        {
                            try
                            {
                                // Conversion follows the buffer column's SSIS type rather than the
                                // attribute: GUID columns expect raw bytes, timestamp columns
                                // expect a FILETIME count, and any other type takes the value as
                                // returned.
                                DataType dataType = buffer.GetColumnInfo(index).DataType;
                                switch (dataType)
                                {
                                    case DataType.DT_GUID:
                                        // The Guid constructor needs exactly 16 bytes; a string
                                        // value or a wrong length throws, and the per-cell catch
                                        // below reports it.
                                        buffer[index] = new Guid((byte[])value);
                                        break;
                                    case DataType.DT_DBTIMESTAMP:
                                        // The value is read as a Windows FILETIME, a count of
                                        // 100-nanosecond ticks since the FILETIME epoch, and
                                        // DateTime.FromFileTime converts it to local time.
                                        // long.MaxValue cannot be converted that way, so it maps
                                        // to DateTime.MaxValue. A string value such as "0" parses
                                        // to 0 and gives the epoch in local time.
                                        long var = Convert.ToInt64(value);
                                        buffer[index] = 
                                            var == long.MaxValue ? DateTime.MaxValue :
                                            DateTime.FromFileTime(var);
                                        break;
                                    default:
                                        buffer[index] = value;
                                        break;
                                }
                            }
                            catch
                            {
                                // A cell that fails to convert is reported with its value and
                                // attribute name; no value is written to it, and the remaining
                                // columns and rows still run.
                                bool cancel;
                                ErrorSupport.FireErrorWithArgs(
                                    -1073548540, out cancel,
                                    string.Format(
                                        WelreRio.SqlServer.SSIS.Res.Common.FailedToProcess_2P,
                                        value, attributeName));
                            }
                        }
                    }
                }
                // Reached only after the search loop ends; it marks the single output as finished.
                buffer.SetEndOfRowset();
            }
            catch (Exception ex)
            {
                // Any failure outside a single cell, such as a search or connection error, reports
                // the exception text and the component's identification string, then stops
                // execution by throwing.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                    Utils.GetExceptionMessage(ex));
                ErrorSupport.FireErrorWithArgs(-1071607563,
                    out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607563);
            }
        }

        /// <summary>
        /// Takes the connection manager bound to the LDAP runtime connection, gets an IConnection
        /// from it, connects, and caches the result until ReleaseConnections. A second call without
        /// a release in between is rejected.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (_ssisConnection != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection100 dtsConnection;
            try
            {
                dtsConnection =
                  ComponentMetaData.RuntimeConnectionCollection[CustomProperties.LdapConnection];
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel,
                    CustomProperties.LdapConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }

            // The runtime connection entry exists but is not bound to a connection manager.
            IDTSConnectionManager100 connectionManager = dtsConnection.ConnectionManager;
            if (connectionManager == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel,
                  dtsConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }
            // _ssisConnection is set last, after Connect succeeds, so a failure leaves it null and
            // a retry is not rejected by the guard above. The Connect result is cast to
            // LdapConnection and kept in _ldapConnection.
            try
            {
                // Get the Ldap connection from the Connection Manager
                IConnection ssisConnection =
                    (IConnection)connectionManager.AcquireConnection(null);

                // Create an Ldap connection from the SSIS connection manager
                _ldapConnection = (LdapConnection)ssisConnection.Connect();

                // Cache the connection (during Validate and Execute)
                _ssisConnection = ssisConnection;
            }
            catch (Exception ex)
            {
                // Failures from AcquireConnection or Connect, including a Connect result that is
                // not an LdapConnection, are handed to the helper for reporting.
                _helper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// Does nothing when no connection is held. Otherwise it drops the LdapConnection reference
        /// and closes the IConnection, and clearing _ssisConnection lets AcquireConnections run
        /// again.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (_ssisConnection != null)
            {
                _ldapConnection = null;

                // Release the SSIS connection manager
                _ssisConnection.Close();
                _ssisConnection = null;
            }
        }

        public override DTSValidationStatus Validate()
        {
            // The license check runs before any metadata check.
            _helper.VerifyLicensed();

            DTSValidationStatus status = base.Validate();
            // Structural checks run in a fixed order and the first failure returns at once: no
            // inputs, exactly one output, an Object name when external metadata is validated, then
            // external columns present.
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            // check inputs
            if (ComponentMetaData.InputCollection.Count != 0)
                return DTSValidationStatus.VS_ISCORRUPT;

            // check outputs
            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                // The component has 1 required output
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }
            if (ComponentMetaData.ValidateExternalMetadata && string.IsNullOrEmpty(Object))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    -1073548540, out cancel,
                    WelreRio.SqlServer.SSIS.Res.LdapSource.ObjectNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }
            // An output without external metadata columns asks the designer to call
            // ReinitializeMetaData, which builds them from the selected object's attributes.
            if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            // Unlike the checks above, this one sets the status instead of returning; when the
            // range holds, the result of base.Validate is returned unchanged.
            if (BatchSize < CustomProperties.MinBatchSize || BatchSize > CustomProperties.MaxBatchSize)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                    string.Format(Res.LdapSource.BatchSizeInvalid_2P,
                        CustomProperties.MinBatchSize, CustomProperties.MaxBatchSize));
                status = DTSValidationStatus.VS_ISBROKEN;
            }

            return status;
        }

        public override void ProvideComponentProperties()
        {
            // Builds a new component from scratch. The base defaults are removed first, then the
            // LDAP connection slot, the Object, BatchSize, Filter and SearchBase properties and
            // one output are created.
            base.ProvideComponentProperties();

            // remove defaults
            base.RemoveAllInputsOutputsAndCustomProperties();

            // ValidateExternalMetadata
            ComponentMetaData.ValidateExternalMetadata = true;

            // set component info
            _helper.SetDescriptionAndContactInfo(Res.LdapSource.Description);

            // add connection
            _helper.SetRuntimeConnection(CustomProperties.LdapConnection, Res.Connections.LdapConnectionDescription);

            // reference to component object
            _helper.SetComponentObjectReference();

            // Ldap collection catalog
            var propertyItem = ComponentMetaData.CustomPropertyCollection.New(
                CustomProperties.Object, Res.LdapSource.ObjectDescription, string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
            propertyItem.TypeConverter = Utils.GetTableEditor();
            // BatchSize is created with CPET_NONE, so unlike Object, Filter and SearchBase it
            // cannot be set by a property expression.
            IDTSOutput100 output;
            // batch size
            ComponentMetaData.CustomPropertyCollection.New(
                CustomProperties.BatchSize, Res.LdapSource.BatchSizeDescription,
                CustomProperties.DefaultBatchSize,
                DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

            propertyItem = ComponentMetaData.CustomPropertyCollection.New(
                CustomProperties.Filter, Res.LdapSource.FilterDescription, string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
            propertyItem.UITypeEditor = Utils.GetTextEditor();

            // search base
            propertyItem = ComponentMetaData.CustomPropertyCollection.New(
                CustomProperties.SearchBase, Res.LdapSource.SearchBaseDescription, string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
            // required output
            output = ComponentMetaData.OutputCollection.New();
            output.Name = Res.LdapSource.OutputName;
            // Marks the output's external metadata as used, so Validate returns
            // VS_NEEDSNEWMETADATA until ReinitializeMetaData fills it.
            output.ExternalMetadataColumnCollection.IsUsed = true;
        }

        /// <summary>
        /// Rebuilds the output columns from the attributes of the object named by Object. The
        /// attributes are read through _ssisConnection, so connections must have been acquired
        /// first.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string objectName = Object;
            if (string.IsNullOrEmpty(objectName))
                throw new PipelineComponentHResultException(
                    Res.LdapSource.ObjectNotSpecified, -1071628250);

            IAttribute[] attributes = _ssisConnection.GetObject(objectName).GetAttributes();
            ArrayList rows = new ArrayList();
            foreach (IAttribute attribute in attributes)
            {
                RefreshColumn rc = new RefreshColumn();
                rc.Name = attribute.Name;
                // The attribute type is cast straight to an SSIS DataType, so the numeric values
                // of the two enumerations must line up; the code page is always 0.
                rc.DataType = (DataType)attribute.AttributeType;
                rc.Length = attribute.Length;
                rc.Precision = attribute.Precision;
                rc.Scale = attribute.Scale;
                rc.CodePage = 0;
                rows.Add(rc);
            }

            _helper.RefreshOutputColumns(rows);
        }

        #endregion Overrides

        #region ITableNamesProvider

        /// <summary>
        /// Lists object classes for the Object editor in sorted order and caches them per
        /// connection manager ID.
        /// </summary>
        string[] ITableNamesProvider.GetTables(ConnectionManager cm)
        {
            // The cache key comes from the component's first runtime connection, while the list
            // itself is fetched through the manager passed in.
            string id = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (id == tablesConnectionManagerID)
                return tables.ToArray();

            List<string> lst = new List<string>();

            // A separate connection is opened just for the listing and closed in the finally
            // block; the cache is updated only when GetObjectList succeeds.
            IConnection cnn = (IConnection)cm.AcquireConnection(null);
            cnn.Connect();
            try
            {
                lst.AddRange(cnn.GetObjectList());
                lst.Sort();
                tables = lst;
                tablesConnectionManagerID = id;
            }
            finally
            {
                cnn.Close();
            }

            return lst.ToArray();
        }

        #endregion ITableNamesProvider

        #region Not allowed

        /// <summary>
        /// Inputs and outputs are fixed by ProvideComponentProperties. Each of these four overrides
        /// reports the matching error and throws, so the designer cannot change them.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(HResults.DTS_E_CANTADDINPUT, out cancel);
            throw new PipelineComponentHResultException(HResults.DTS_E_CANTADDINPUT);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(HResults.DTS_E_CANTDELETEINPUT, out cancel);
            throw new PipelineComponentHResultException(HResults.DTS_E_CANTDELETEINPUT);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(HResults.DTS_E_CANTADDOUTPUT, out cancel);
            throw new PipelineComponentHResultException(HResults.DTS_E_CANTADDOUTPUT);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(HResults.DTS_E_CANTDELETEOUTPUT, out cancel);
            throw new PipelineComponentHResultException(HResults.DTS_E_CANTDELETEOUTPUT);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(
          int outputID, int outputColumnIndex, string name, string description)
        {
            // The base receives whatever name the helper returns for this output, not necessarily
            // the name requested.
            name = _helper.GetOutputColumnName(outputID, name);

            return base.InsertOutputColumnAt(outputID, outputColumnIndex, name, description);
        }

        public override void SetOutputColumnDataTypeProperties(
          int outputID, int outputColumnID, DataType dataType, int length,
          int precision, int scale, int codePage)
        {
            // Applies the requested type, length, precision, scale and code page directly to the
            // column, without calling the base implementation.
            ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection
              .GetObjectByID(outputColumnID).SetDataTypeProperties(
              dataType, length, precision, scale, codePage);
        }

        #endregion Not allowed

        #region Private properties

        /// <summary>
        /// Object, Filter and SearchBase are read through the helper with string.Empty as the
        /// fallback argument; Object is the object class used both in the search filter and for
        /// metadata.
        /// </summary>
        internal string Object { get { return _helper.GetPropertyAsString(CustomProperties.Object, string.Empty); } }
        /// <summary>
        /// Unboxes the stored value, which holds an int because ProvideComponentProperties creates
        /// it from DefaultBatchSize.
        /// </summary>
        internal int BatchSize { get { return (int)_helper.GetProperty(CustomProperties.BatchSize).Value; } }
        internal string Filter { get { return _helper.GetPropertyAsString(CustomProperties.Filter, string.Empty); } }
        internal string SearchBase { get { return _helper.GetPropertyAsString(CustomProperties.SearchBase, string.Empty); } }

        #endregion Private properties

        /// <summary>
        /// Reduces an LDAP attribute to one cell value: null when the entry lacks the attribute,
        /// the value as stored when there is exactly one, and otherwise all values as strings
        /// joined by semicolons, so "a" and "b" give "a;b".
        /// </summary>
        object _processValue(SearchResultEntry searchResultEntry, string key)
        {
            DirectoryAttribute dataAttribute = searchResultEntry.Attributes[key];
            if (dataAttribute == null)
                return null;
            // A single value keeps its type, string or byte array, which the GUID and timestamp
            // cases in PrimeOutput rely on.
            if (dataAttribute.Count == 1)
                return dataAttribute[0];
            return string.Join(";", Array.ConvertAll(dataAttribute.GetValues(typeof(string)),
                d => Convert.ToString(d)));
        }

    }
}
