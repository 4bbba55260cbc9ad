/*
 * Writes incoming SSIS data flow rows to an LDAP directory. Each row becomes an add, a modify
 * and/or rename, or a delete, depending on the Action custom property. At design time
 * ProvideComponentProperties builds one input, one error output and three custom properties, and
 * ReinitializeMetaData derives the external columns from the attributes of the object class named
 * by Object. At run time AcquireConnections opens the connection into m_connection and
 * m_ldapConnection, PreExecute caches the buffer indexes of the input columns, and ProcessInput
 * uses each row's KeyColumn value as the distinguished name for requests sent through
 * CheckResponse. Failed rows follow the input's error row disposition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Runtime.InteropServices;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registered as a destination adapter; through ITableNamesProvider it supplies the sorted
    /// directory object names read by GetTables.
    /// </summary>
    [DataFlowDynamic]
    [DtsPipelineComponent(IconResource = @"Ldap.Destination.Icon.ico", ComponentType = ComponentType.DestinationAdapter, LocalizationType = typeof(LdapDestination))]
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LdapDestination : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// ProcessInput maps Create to an add request, Update to a modify and/or rename request,
        /// and Delete to a delete request.
        /// </summary>
        public enum ActionTypes
        {
            Create,
            Update,
            Delete
        }

        /// <summary>
        /// Names of the runtime connection and the custom properties, plus the objectClass
        /// attribute name.
        /// </summary>
        public static class Consts
        {
            /// <summary>
            /// Name under which ProvideComponentProperties registers the runtime connection and
            /// under which AcquireConnections looks it up.
            /// </summary>
            public const string LdapConnection = @"LDAP";
            public const string Action = "Action";
            public const string Object = "Object";
            public const string KeyColumn = "KeyColumn";
            /// <summary>
            /// Used both as the default KeyColumn and as the attribute through which InsertData
            /// sets the new entry's class to Object.
            /// </summary>
            public const string ObjectClass = "objectClass";
        }

        #region Properties

        [Browsable(false)]
        public static string ComponentDescription { get { return Res.LdapDestination.Description; } }

        [Browsable(false)]
        public static string ComponentDisplayName { get { return Res.LdapDestination.DisplayName; } }

        /// <summary>
        /// Unboxes the stored property value to the enum; the property is created with Create as
        /// its default.
        /// </summary>
        internal ActionTypes Action { get { return (ActionTypes)m_helper.GetProperty(Consts.Action).Value; } }

        /// <summary>
        /// Object class name for the directory entries; an empty string when unset, which Validate
        /// and ReinitializeMetaData reject.
        /// </summary>
        internal string Object { get { return m_helper.GetPropertyAsString(Consts.Object, string.Empty); } }

        /// <summary>
        /// Name of the input column whose value is used as each row's distinguished name.
        /// </summary>
        internal string KeyColumn { get { return m_helper.GetPropertyAsString(Consts.KeyColumn, string.Empty); } }

        #endregion

        #region Data Members

        /// <summary>
        /// Set by AcquireConnections only after Connect succeeds, so non-null means a connection is
        /// held; Validate and ReinitializeMetaData rely on it.
        /// </summary>
        protected WelreRio.Ldap.IConnection m_connection;

        #endregion Data Members

        #region Private data members

        private ComponentHelper m_helper;

        /// <summary>
        /// Connection manager ID for which m_tablesCache was filled; GetTables returns the cache
        /// while the ID is unchanged.
        /// </summary>
        private string m_connectionCacheID = string.Empty;
        private List<string> m_tablesCache;

        /// <summary>
        /// Buffer index of the error description column, valid only between PreExecute and
        /// PostExecute.
        /// </summary>
        private int m_errorIndex = -1;
        /// <summary>
        /// Maps each input column name to its buffer index; it drives the key lookup and the
        /// attribute lists in InsertData and UpdateData.
        /// </summary>
        private Hashtable m_inputColumnsIndex;

        /// <summary>
        /// Raw connection returned by Connect; CheckResponse sends every request through it.
        /// </summary>
        private LdapConnection m_ldapConnection;

        #endregion

        #region Codign methods

        public LdapDestination()
        {
            // Created in the constructor because every property getter and metadata helper goes
            // through it.
            m_helper = new ComponentHelper(this);
        }

        #endregion

        #region Design time methods

        /// <summary>
        /// A component with no custom properties yet has nothing to restore. Otherwise it
        /// re-attaches the object reference and the type converters that give Action and Object
        /// their editors. ApplicationException is reported and turned into a failing HRESULT, and
        /// any other exception is ignored.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                m_helper.SetComponentObjectReference();

                m_helper
                    .GetProperty(Consts.Action)
                    .TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

                m_helper
                    .GetProperty(Consts.Object)
                    .TypeConverter = Utils.GetTableEditor();
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Removes any existing inputs, outputs and properties first, so repeated calls rebuild the
        /// metadata rather than duplicate it.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            RemoveAllInputsOutputsAndCustomProperties();
            ComponentMetaData.ValidateExternalMetadata = true;

            m_helper.SetDescriptionAndContactInfo(Res.LdapDestination.Description);

            m_helper.SetRuntimeConnection(Consts.LdapConnection, Res.Connections.LdapConnectionDescription);

            m_helper.SetComponentObjectReference();

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Action,
                Res.LdapDestination.ActionDescription,
                ActionTypes.Create)
                .TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Object,
                Res.LdapDestination.ObjectDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY)
                .TypeConverter = Utils.GetTableEditor();

            // The key column defaults to objectClass until the user picks the column that holds
            // the distinguished name.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.KeyColumn,
                Res.LdapDestination.KeyColumnDescription,
                Consts.ObjectClass,
                DTSCustomPropertyExpressionType.CPET_NOTIFY);

            var input = ComponentMetaData.InputCollection.New();
            input.Name = Res.LdapDestination.InputName;
            // Marking side effects keeps the data flow engine from removing the component even
            // though it has no downstream consumers.
            input.HasSideEffects = true;
            input.ExternalMetadataColumnCollection.IsUsed = true;
            input.ErrorOrTruncationOperation = @"Redirect Row";
            // Rows that fail by default fail the component; the user can switch the input to
            // redirect or ignore.
            input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
            ComponentMetaData.UsesDispositions = true;

            // The error output is the only output, so later code can address it as
            // OutputCollection[0].
            AddErrorOutput(Res.LdapDestination.ErrorOutput, input.ID, 1);

            m_helper.AddErrorDescriptionToErrorOutput(ComponentMetaData.OutputCollection[0]);
        }

        /// <summary>
        /// Rebuilds the external columns from the attribute list of the Object class, which needs
        /// both Object set and a connection acquired.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            var tn = Object;
            if (string.IsNullOrEmpty(tn))
                throw new PipelineComponentHResultException(Res.LdapDestination.ObjectNotSpecified, -1071628250);

            if (m_connection == null)
                throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);

            var cols = m_connection.GetObject(tn).GetAttributes();

            var action = Action;
            var kcn = KeyColumn;

            var refreshCols = new List<RefreshColumn>();

            foreach (var c in cols)
            {
                // For Delete only the key column is kept; for other actions the key column plus
                // every writable attribute. Example: with key dn, attributes dn, cn and read-only
                // objectGUID, Delete yields [dn] and Create yields [dn, cn]. Name matches ignore
                // case.
                if (action == ActionTypes.Delete && c.Name.Equals(kcn, StringComparison.OrdinalIgnoreCase)
                    ||
                        action != ActionTypes.Delete && ( c.Name.Equals(kcn, StringComparison.OrdinalIgnoreCase) || !c.ReadOnly )
                    )
                    refreshCols.Add(new RefreshColumn()
                    {
                        Name = c.Name,
                        DataType = (DataType)c.AttributeType,
                        Length = c.Length,
                        Precision = c.Precision,
                        Scale = c.Scale,
                        CodePage = 0
                    });
            }

            m_helper.RefreshExternalColumns(refreshCols, true);
        }

        /// <summary>
        /// Returns the cached list while the first runtime connection's manager ID equals the
        /// cached ID. Otherwise it connects, reads and sorts the names, and stores them. The cache
        /// is updated only when listing succeeds, and the connection is closed in every case.
        /// </summary>
        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm)
        {
            var cid = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (cid == m_connectionCacheID)
                return m_tablesCache.ToArray();

            var names = new List<string>();

            var connection = (WelreRio.Ldap.IConnection)cm.AcquireConnection(null);
            connection.Connect();
            try
            {
                names.AddRange(connection.GetObjectList());
                names.Sort();

                m_tablesCache = names;
                m_connectionCacheID = cid;
            }
            finally
            {
                connection.Close();
            }

            return names.ToArray();
        }

        /// <summary>
        /// The input and output layout is fixed, so this and the following insert and delete
        /// overrides fire an error and throw.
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

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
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

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611879, out cancel);
            throw new PipelineComponentHResultException(-1071611879);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611880, out cancel);
            throw new PipelineComponentHResultException(-1071611880);
        }

        /// <summary>
        /// Changing an output column's data type properties is the one structural edit passed
        /// through.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            ComponentMetaData.OutputCollection.GetObjectByID(outputID)
                .OutputColumnCollection.GetObjectByID(outputColumnID)
                .SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion Design-time methods

        #region Run-time methods

        /// <summary>
        /// Any exception that escapes per-row handling is reported with the component's
        /// identification and rethrown as a failing HRESULT, which stops the data flow.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            base.ProcessInput(inputID, buffer);

            try
            {
                var action = Action;

                var output = ComponentMetaData.OutputCollection[0];
                var input = ComponentMetaData.InputCollection[0];
                var kcn = KeyColumn;
                // The key column's buffer index is looked up once per buffer; Validate requires
                // that column to be mapped.
                var kcnindex = (int)m_inputColumnsIndex[kcn];

                while (buffer.NextRow())
                    try
                    {
                        // A null value and an empty string both count as a missing distinguished
                        // name and raise a row error.
                        var kv = buffer.IsDbNull(kcnindex) ? string.Empty : Convert.ToString(buffer[kcnindex]);
                        if ( string.IsNullOrEmpty(kv) )
                            throw new Exception(string.Format(Res.LdapDestination.ColumnNotSpecified_1P, kcn));

                        switch (action)
                        {
                            case ActionTypes.Create:
                                InsertData(kv, buffer);
                                break;
                            case ActionTypes.Update:
                                UpdateData(kv, buffer);
                                break;
                            case ActionTypes.Delete:
                                DeleteData(kv);
                                break;
                            default:
                                throw new Exception(string.Format( Res.Common.UnhandledType_1P, action ));
                        }

                        // Counted only after the request succeeds, so failed rows are not included
                        // in rows written.
                        IncrementRowsWritten(1);
                    }
                    catch (Exception ex)
                    {
                        // Fail rethrows to the outer handler. Redirect writes the message into the
                        // error column and sends the row to the error output. Ignore drops the row
                        // without further action.
                        switch (input.ErrorRowDisposition)
                        {
                            case DTSRowDisposition.RD_FailComponent:
                                throw;
                            case DTSRowDisposition.RD_RedirectRow:
                                m_helper.SetErrorColumn(buffer, m_errorIndex, ex.Message);
                                buffer.DirectErrorRow(output.ID, 1, -1);
                                break;
                            case DTSRowDisposition.RD_IgnoreFailure:
                                break;
                        }
                    }
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Utils.GetExceptionMessage(ex, null) });
                ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, new object[] { ComponentMetaData.IdentificationString });

                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        /// <summary>
        /// Sends the request synchronously. A DirectoryOperationException that carries a response
        /// is rewrapped with its result code and server message, and any other exception propagates
        /// as is. A response whose result code is not Success also throws, so the caller's row
        /// handling decides the outcome.
        /// </summary>
        private void CheckResponse(DirectoryRequest request)
        {
            DirectoryResponse response;
            try
            {
                response = m_ldapConnection.SendRequest(request);
            }
            catch (DirectoryOperationException ex)
            {
                if (ex.Response != null)
                    throw new Exception(string.Format(Res.Connections.LdapOperationException, ex.Message, ex.Response.ResultCode, ex.Response.ErrorMessage));
                else
                    throw;
            }

            if (response.ResultCode != ResultCode.Success)
                throw new Exception(string.Format(Res.Connections.LdapResponseException, response.ResultCode, response.ErrorMessage));
        }

        /// <summary>
        /// Checks in order: license, base validation, a single output, error output info, Object
        /// set, missing metadata, and a mapped key column; each failure returns at once.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            m_helper.VerifyLicensed();

            var status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 1 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            int errorOutputIndex = -1;
            int truncationRowDisposition = -1;
            if (!GetErrorOutputInfo(ref errorOutputIndex, ref truncationRowDisposition))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-939524088, out cancel, new object[] { ComponentMetaData.InputCollection[0].ID });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (string.IsNullOrEmpty(Object))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.LdapDestination.ObjectNotSpecified });
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // New metadata is requested only when connected, external validation is on and no
            // external columns exist yet, which prompts ReinitializeMetaData.
            if (m_connection != null
                    && ComponentMetaData.ValidateExternalMetadata
                    && ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0
               )
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            var input = ComponentMetaData.InputCollection[0];
            var excln = input.ExternalMetadataColumnCollection.FindByName(KeyColumn);

            // The key column must exist as an external column and have an input column mapped to
            // it, since ProcessInput reads the distinguished name from it.
            if (
                    excln == null || input.InputColumnCollection.GetInputColumnByExternalID(excln.ID) == null
               )
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { string.Format(Res.LdapDestination.ColumnNotSpecified_1P, KeyColumn) });
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return status;
        }

        public override void PreExecute()
        {
            base.PreExecute();

            var input = ComponentMetaData.InputCollection[0];
            var output = ComponentMetaData.OutputCollection[0];
            // Indexes are resolved once before any buffer arrives so that row processing does only
            // lookups.
            m_errorIndex = m_helper.GetColumnBufferIndex(input.Buffer, output, ComponentHelper.Consts.ErrorDescriptionColumn);
            m_inputColumnsIndex = m_helper.GetInputColumnsIndex(input);
        }

        public override void PostExecute()
        {
            base.PostExecute();

            // Reset so that stale indexes from one execution are not reused by the next.
            m_errorIndex = -1;
            m_inputColumnsIndex = null;
        }

        public override void AcquireConnections(object transaction)
        {
            // A second acquire without ReleaseConnections fails instead of replacing the held
            // connection.
            if (m_connection != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection100 runtimeConnection;
            try
            {
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.LdapConnection];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.LdapConnection });
                throw new PipelineComponentHResultException(-1071611878);
            }

            var cm = runtimeConnection.ConnectionManager;
            if (cm == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { runtimeConnection.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                var lac = (WelreRio.Ldap.IConnection)cm.AcquireConnection(null);
                m_ldapConnection = (LdapConnection)lac.Connect();
                // Assigned last, so a failed Connect leaves m_connection null and a later call can
                // retry.
                m_connection = lac;
            }
            catch (Exception ex)
            {
                m_helper.HandleAcquireConnectionError(ex);
            }
        }

        public override void ReleaseConnections()
        {
            if (m_connection != null)
            {
                m_ldapConnection = null;
                m_connection.Close();
                m_connection = null;
            }
        }

        /// <summary>
        /// Builds the new entry's attributes from objectClass set to Object plus one attribute for
        /// every mapped input column, including the key column. Example: Object user with columns
        /// cn Ann and mail a@x sends an add with objectClass user, cn Ann, mail a@x.
        /// </summary>
        private void InsertData(string dn, PipelineBuffer buffer)
        {
            var attrs = new List<DirectoryAttribute>() { new DirectoryAttribute(Consts.ObjectClass, Object) };

            foreach (DictionaryEntry inputColumn in m_inputColumnsIndex)
            {
                var name = (string)inputColumn.Key;
                var index = (int)inputColumn.Value;
                var attr = new DirectoryAttribute(name, FromColumn(buffer, index));
                attrs.Add(attr);
            }

            CheckResponse(new AddRequest(dn, attrs.ToArray()));
        }

        /// <summary>
        /// Each mapped column whose text differs from dn becomes a Replace modification, so the key
        /// column itself is skipped. A column named DN in any case becomes a rename when dn starts
        /// with CN=. Example: dn CN=Ann,OU=Staff,DC=x with DN column value Anna gives new RDN
        /// CN=Anna under OU=Staff,DC=x.
        /// </summary>
        private void UpdateData(string dn, PipelineBuffer buffer)
        {
            ModifyDNRequest renameRequest = null;

            var attrs = new List<DirectoryAttributeModification>();
            foreach (DictionaryEntry inputColumn in m_inputColumnsIndex)
            {
                var name = (string)inputColumn.Key;
                var index = (int)inputColumn.Value;

                var val = buffer.IsDbNull(index) ? string.Empty : Convert.ToString(buffer[index]);
                if (!dn.Equals(val))
                {
                    // handle rename
                    if (name.ToUpper() == @"DN" && dn.ToUpper().StartsWith("CN="))
                    {
                        var rdn = val.ToUpper().StartsWith("CN=") ? val : "CN=" + val;
                        renameRequest = new ModifyDNRequest(dn, ExtractParentDN(dn), rdn);
                    }
                    else
                    {
                        var attr = new DirectoryAttributeModification()
                        {
                            Name = name,
                            Operation = DirectoryAttributeOperation.Replace
                        };

                        // For user or person objects, unicodePwd is sent as one binary value built
                        // by GetPasswordBytes instead of the split string values.
                        if (string.Equals(name, @"unicodePwd", StringComparison.OrdinalIgnoreCase) && (Object == @"user" || Object == @"person"))
                            attr.Add(GetPasswordBytes(buffer.GetString(index)));
                        else
                            attr.AddRange(FromColumn(buffer, index));

                        attrs.Add(attr);
                    }
                }
            }

            // The modify is sent before the rename because it targets the old DN, which no longer
            // exists once the rename succeeds.
            if (attrs.Count > 0)
                CheckResponse(new ModifyRequest(dn, attrs.ToArray()));

            if (renameRequest != null)
                CheckResponse(renameRequest);
        }

        /// <summary>
        /// Wraps the password in double quotes and encodes it as little-endian UTF-16; abc becomes
        /// 5 characters and therefore 10 bytes.
        /// </summary>
        private static byte[] GetPasswordBytes(string pwd)
        {
            return System.Text.Encoding.Unicode.GetBytes("\"" + pwd + "\"");
        }

        /// <summary>
        /// The regex lazily matches up to the first comma that is not preceded by a backslash, and
        /// the rest after it is the parent. Example: CN=Smith\, Ann,OU=Staff,DC=x matches
        /// CN=Smith\, Ann, and returns OU=Staff,DC=x. A DN with no unescaped comma throws.
        /// </summary>
        private static string ExtractParentDN(string dn)
        {
            var rx = new System.Text.RegularExpressions.Regex(@"^.*?[^\\],");
            var match = rx.Match(dn);
            if (match.Success)
            {
                var firstToken = match.Groups[0].Value;
                return dn.Substring(firstToken.Length);
            }
            else
            {
                throw new Exception("Unable to parse DN: " + dn);
            }
        }

        private void DeleteData(string dn)
        {
            CheckResponse(new DeleteRequest(dn));
        }

        /// <summary>
        /// Treats each line of the column text as a separate attribute value and drops empty lines,
        /// so a null value yields an empty array. Example: a, newline, b gives [a, b].
        /// </summary>
        private object[] FromColumn(PipelineBuffer buffer, int colIndex)
        {
            var colStrValues = (buffer.IsDbNull(colIndex) ? string.Empty : Convert.ToString(buffer[colIndex]))
                .Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            var dataType = buffer.GetColumnInfo(colIndex).DataType;
            switch (dataType)
            {
                case DataType.DT_DBTIMESTAMP:
                    // Timestamps become the file-time count as a decimal string.
                    return colStrValues.Select(x => Convert.ToDateTime(x).ToFileTime().ToString()).ToArray();
                case DataType.DT_GUID:
                    // GUIDs become their 16-byte array form.
                    return colStrValues.Select(x => (new Guid(Convert.ToString(x))).ToByteArray()).ToArray();
                default:
                    // Text and ntext columns are read again with GetString before being split on
                    // newlines.
                    if ( dataType == DataType.DT_NTEXT || dataType == DataType.DT_TEXT )
                        return buffer.GetString(colIndex).Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    else
                        return colStrValues;
            }
        }

        #endregion Run-time methods
    }
}
