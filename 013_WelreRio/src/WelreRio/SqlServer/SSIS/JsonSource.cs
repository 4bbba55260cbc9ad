/*
 * Implements an SSIS pipeline source that reads JSON documents from a literal string property, a
 * package variable, or one or more files, and sends them to a main output, a whole-document
 * output, per-array child outputs and an error output. Design-time calls
 * (ProvideComponentProperties, SetComponentProperty, ReinitializeMetaData) build the custom
 * properties, outputs and columns. ReinitializeMetaData derives the column layout from the schema
 * of the JSON string property. At run time AcquireConnections stores the file path in m_filePath,
 * Validate checks it, PrimeOutput pulls BsonDocument records from GetRecords and hands each to a
 * tree of BsonOutputProcessor objects, and ReleaseConnections clears the path again. GetConverter
 * is the shared value converter that every processor uses to turn a BSON value into the column's
 * data type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using WelreRio.MongoDb;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using MongoDB.Bson;
// ReSharper disable PossibleNullReferenceException

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registered as a source adapter, so the component takes no inputs, and the Insert/Delete
    /// input and output overrides below reject any change to that layout. The designer UI class is
    /// loaded from a separate assembly named by UITypeName, and LocalizationType points the host
    /// back at this class for the static description and display name properties.
    /// </summary>
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsPipelineComponent(
        ComponentType = ComponentType.SourceAdapter,
        UITypeName = "WelreRio.SqlServer.SSIS.JsonSourceUI, " +
                     "WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, " +
                     "Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        IconResource = "JSON.Source.Icon.ico",
        LocalizationType = typeof(JsonSource))]
    public class JsonSource : PipelineComponentEx
    {
        /// <summary>
        /// A static constructor runs once, before the first instance or static member of JsonSource
        /// is used, so the assembly resolver is hooked up before any dependent assembly has to
        /// load.
        /// </summary>
        static JsonSource()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        #region fields
        /// <summary>
        /// Message codes passed as they stand to ErrorSupport when an error or warning carries its
        /// own text, and the code thrown when Initialize cannot finish.
        /// </summary>
        private const int ErrorWithMessageCode = -1073548540;
        private const int WarningWithMessageCode = -2147290364;
        private const int InitializationFailedCode = -1073741774;

        /// <summary>
        /// Wrapper around ComponentMetaData that finds properties and outputs, fires events and
        /// refreshes columns; almost every method here goes through it.
        /// </summary>
        private readonly ComponentHelper m_helper;
        /// <summary>
        /// Knows the name of the whole-document column and output and manages the outputs created
        /// for JSON arrays: it creates or renames them during metadata refresh and groups buffer
        /// columns by array prefix at run time.
        /// </summary>
        private ArrayOutputManager m_jsonColumnCollectionNameHelper;
        /// <summary>
        /// Validates the JSON string and extracts its schema nodes, which ReinitializeMetaData
        /// turns into output columns.
        /// </summary>
        private   readonly JsonFileHelper    m_jsonFileHelper;
        /// <summary>
        /// Set at the start of PrimeOutput from the component's LocaleID, and used by GetConverter
        /// to parse numbers and dates held as strings; it stays null until PrimeOutput runs.
        /// </summary>
        private   CultureInfo                m_cultureInfo;
        /// <summary>
        /// Empty means no connection has been acquired. AcquireConnections fills it and refuses to
        /// run again while it is non-empty, and ReleaseConnections resets it, so the two calls must
        /// alternate.
        /// </summary>
        protected string                     m_filePath = string.Empty;
        #endregion
        #region constructors

        /// <summary>
        /// Helpers are created eagerly because the host may call design-time methods such as
        /// ProvideComponentProperties or Validate on a new instance in any order.
        /// </summary>
        public JsonSource()
        {
            m_helper                       = new ComponentHelper(this);
            // The first and third arguments are both the "$JSON" column name, and the fifth and
            // sixth are both the localized whole-document output name.
            m_jsonColumnCollectionNameHelper = new ArrayOutputManager(Consts.CompleteJsonObjectColumnName,
                                                                                         Res.JsonSource.CompleteJsonObjectColumnName,
                                                                                         Consts.CompleteJsonObjectColumnName,
                                                                                         Res.JsonSource.CompleteJsonObjectColumnDescription,
                                                                                         Res.JsonSource.CompleteJsonOutputName,
                                                                                         Res.JsonSource.CompleteJsonOutputName,
                                                                                         256);
            m_jsonFileHelper               = new JsonFileHelper(this);
        }

        #endregion
        #region PipelineComponentEx implementation

        /// <summary>
        /// Called each time the component is loaded. It patches property editors and converters,
        /// which are not persisted reliably, and upgrades properties saved by packages whose layout
        /// predates the current set.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // A component that has not yet been through ProvideComponentProperties has no custom
            // properties, so there is nothing to patch and GetProperty lookups would find nothing.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;
            try
            {
                m_helper.SetComponentObjectReference();

                m_helper.GetProperty(Consts.JsonStringProperty).UITypeEditor = Utils.GetTextEditor();
                // The JsonFileFormat property is created with the default Json format when a
                // stored package lacks it, so GetJsonFileFormatProperty can later cast its value
                // without a null check.
                m_helper.GetProperty(Consts.JsonSourceProperty).TypeConverter = typeof(JsonContentSource).AssemblyQualifiedName;
                (m_helper.GetProperty(Consts.JsonFileFormat) ??
                 ComponentMetaData.CustomPropertyCollection.New(Consts.JsonFileFormat, Res.JsonSource.JsonFileFormatDescription, JsonFileFormat.Json))
                    .TypeConverter = typeof(JsonFileFormat).AssemblyQualifiedName;

                // A package saved with the older JsonFileEncodingCodePage name has that property
                // renamed in place, which keeps the stored code page. The lookup below then finds
                // it under the current name, whichever name it was saved under.
                IDTSCustomProperty100 obsoleteProperty = m_helper.GetProperty(Consts.JsonFileEncodingCodePageProperty);
                if (obsoleteProperty != null)
                {
                    obsoleteProperty.Name = Consts.JsonEncodingCodePageProperty;
                    obsoleteProperty.Description = Res.JsonSource.JsonEncodingCodePageDescription;
                }

                IDTSCustomProperty100 customProperty = m_helper.GetProperty(Consts.JsonEncodingCodePageProperty);
                customProperty.UITypeEditor = Utils.GetEncodingEditor();
                customProperty.TypeConverter = Utils.GetEncodingConverter();
            }
            catch (ApplicationException exception)
            {
                // An ApplicationException becomes a reported error and a failed initialization.
                // Any other exception is swallowed by the next catch, so Initialize returns
                // normally with only part of the patching done.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorWithMessageCode, out cancel, exception.Message);
                throw new PipelineComponentHResultException(InitializationFailedCode);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Builds the component from scratch: six custom properties, the main output, the
        /// whole-document output and the error output. All properties except Source and JsonString
        /// start hidden, because the default source is Direct; SetComponentProperty shows or
        /// removes them when the source changes.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // In case we're in design mode, reset everything, we start from scratch.
            RemoveAllInputsOutputsAndCustomProperties();
            // External metadata is validated against the outputs' external column collections,
            // which both data outputs switch on below.
            ComponentMetaData.ValidateExternalMetadata = true;

            m_helper.SetDescriptionAndContactInfo(Res.JsonSource.Description);

            // The object reference is set before properties are created, just as Initialize sets
            // it before using m_helper's property lookups.
            m_helper.SetComponentObjectReference();

            #region custom properties

            // File or Direct
            IDTSCustomProperty100 prSource = ComponentMetaData.CustomPropertyCollection.New(Consts.JsonSourceProperty,
                                                                                            Res.JsonSource.JsonSourceDescription,
                                                                                            JsonContentSource.Direct);
            // Storing the converter's assembly-qualified name lets the property grid show the
            // JsonContentSource names instead of raw numbers.
            prSource.TypeConverter = typeof(JsonContentSource).AssemblyQualifiedName;

            // JSON
            IDTSCustomProperty100 prJson = ComponentMetaData.CustomPropertyCollection.New(Consts.JsonStringProperty,
                                                                                            Res.JsonSource.JsonStringDescription,
                                                                                            string.Empty,
                                       DTSCustomPropertyExpressionType.CPET_NOTIFY);
            // CPET_NOTIFY lets this property, and JsonFile below, be set by an SSIS expression,
            // and the component is told when the expression changes.
            prJson.UITypeEditor = Utils.GetTextEditor();

            // JSON File
            IDTSCustomProperty100 prFile = ComponentMetaData.CustomPropertyCollection.New(Consts.JsonFileProperty,
                                                                                            Res.JsonSource.JsonFileDescription,
                                                                                            string.Empty,
                                       DTSCustomPropertyExpressionType.CPET_NOTIFY);
            // The default is Consts.JsonEncodingCodePage, and the value is read back as an int by
            // GetJsonEncodingCodePageProperty.
            prFile.Hide();

            // Encoding codepage
            IDTSCustomProperty100 encoding = ComponentMetaData.CustomPropertyCollection.New(Consts.JsonEncodingCodePageProperty,
                                                                                            Res.JsonSource.JsonEncodingCodePageDescription,
                                                                                            Consts.JsonEncodingCodePage);
            encoding.Hide();

            // JSON format
            IDTSCustomProperty100 format = ComponentMetaData.CustomPropertyCollection.New(Consts.JsonFileFormat,
                                                                                          Res.JsonSource.JsonFileFormatDescription,
                                                                                          JsonFileFormat.Json);
            format.Hide();

            // Variable property
            IDTSCustomProperty100 variable = ComponentMetaData.CustomPropertyCollection.New(Consts.JsonStringVariableProperty,
                                                                                            Res.JsonSource.JsonStringVariableDescription,
                                                                                            string.Empty);
            variable.Hide();
            #endregion

            #region outputs

            // The first output in the collection is the main output; GetOutput later fetches it
            // via m_helper.GetOutput(false), and the error output is fetched with true.
            IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
            output.Name = Res.JsonSource.OutputName;
            output.ExternalMetadataColumnCollection.IsUsed = true;

            // Each row of this output carries one whole source document serialized back to JSON in
            // the "$JSON" column. It is looked up by name in GetCompleteJsonOutput, so its name
            // must keep matching Res.JsonSource.CompleteJsonOutputName.
            IDTSOutput100 completeJsonOutput = ComponentMetaData.OutputCollection.New();
            completeJsonOutput.Name = Res.JsonSource.CompleteJsonOutputName;
            completeJsonOutput.ExternalMetadataColumnCollection.IsUsed = true;

            // Validate treats a false UsesDispositions as broken, because without it rows cannot
            // be redirected to the error output.
            ComponentMetaData.UsesDispositions = true;

            // The error output's column layout is later set to the main output's columns in
            // ReinitializeMetaData; the helper then adds its error description column.
            AddErrorOutput(Res.JsonSource.ErrorOutput, 0, 0);
            m_helper.AddErrorDescriptionToErrorOutput(
                GetErrorOutput()); 

            #endregion
        }

        /// <summary>
        /// Only the File source adds a runtime connection (see SetComponentProperty), so Direct and
        /// Variable sources return at once and m_filePath stays empty.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (ComponentMetaData.RuntimeConnectionCollection.Count == 0)
                return;

            // A second call without ReleaseConnections in between is rejected, so a path cannot be
            // overwritten while it is in use.
            if (m_filePath != string.Empty)
            {
                bool cancel;
                ErrorSupport.FireError(Helper.ComponentErrors.AcquireConnectionsAlreadyAcquired,
                                       out cancel);
                throw new PipelineComponentHResultException(Helper.ComponentErrors.AcquireConnectionsAlreadyAcquired);
            }

            IDTSRuntimeConnection100 connection;
            try
            {
                connection = ComponentMetaData.RuntimeConnectionCollection[0];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(Helper.Win32.E_RUNTIME_CONNNECTION_MISSING,
                                               out cancel, Res.DataFileSource.FileOrMultiFile);
                throw new PipelineComponentHResultException(Helper.Win32.E_RUNTIME_CONNNECTION_MISSING);
            }
            // Only the two connection names in Consts.Connections are accepted; any other name
            // gets the same "connection missing" error as an absent connection.
            if (connection.Name != Consts.Connections.FlatFileConnection &&
                connection.Name != Consts.Connections.MultiFileConnection)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(Helper.Win32.E_RUNTIME_CONNNECTION_MISSING,
                                               out cancel, Res.DataFileSource.FileOrMultiFile);
                throw new PipelineComponentHResultException(Helper.Win32.E_RUNTIME_CONNNECTION_MISSING);
            }

            IDTSConnectionManager100 connectionManager = connection.ConnectionManager;
            if (null == connectionManager)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(Helper.Win32.E_CANNOT_ACQUIRE_CONNECTION_FROM_CM, out cancel, connection.ConnectionManagerID);
                throw new PipelineComponentHResultException(Helper.Win32.E_CANNOT_ACQUIRE_CONNECTION_FROM_CM);
            }

            try
            {
                // A single-file connection manager returns the file path from AcquireConnection.
                // For a multi-file connection the connection string itself is stored, and Validate
                // and GetRecords expand it into file names with BaseFileHelper.GetAllFiles and
                // GetEnumerableMultipleFiles.
                m_filePath = connection.Name == Consts.Connections.FlatFileConnection ?
                    ((string)connectionManager.AcquireConnection(null)) :
                    connectionManager.ConnectionString;
            }
            catch (Exception exception)
            {
                // Failures are passed to the helper instead of being rethrown here; m_filePath
                // then keeps its previous value, which is empty after a release.
                m_helper.HandleAcquireConnectionError(exception);
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override void ReleaseConnections()
        {
            // Resetting to empty is what lets the next AcquireConnections call pass its "already
            // acquired" check.
            m_filePath = string.Empty;
        }

        /// <summary>
        /// Switching the Source property rewires which other properties and runtime connections
        /// exist before the new value is stored. Every other property name goes straight to the
        /// base implementation.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            // propertyValue is cast to JsonContentSource in the switch below, so the caller must
            // pass a value of that enum type, such as JsonContentSource.File.
            if (propertyName == Consts.JsonSourceProperty)
            {
                // First remove the hidden file property or the variable property
                // that was not used previously. E.g. if there was the variable
                // property remove the file property if it exists.
                IDTSCustomProperty100 removeProperty =
                    m_helper.GetProperty(Consts.JsonFileProperty);
                // The JsonFile property is removed whichever source is chosen, so after any change
                // of Source the File case falls back to the runtime connection and m_filePath in
                // Validate and GetRecords.
                if (removeProperty != null)
                    ComponentMetaData.CustomPropertyCollection.RemoveObjectByID(removeProperty.ID);

                IDTSCustomProperty100 variableProperty;
                // Each branch leaves the properties and connections in the state its source needs;
                // a value outside the three enum members matches no case and only the base call
                // runs.
                switch ((JsonContentSource)propertyValue)
                {
                    // Hide File and Variable properties.
                    case JsonContentSource.Direct:
                        // Direct reads only the JsonString property, so the encoding is hidden and
                        // the variable name cleared; clearing it through the base call avoids
                        // coming back into this method.
                        m_helper.GetProperty(Consts.JsonEncodingCodePageProperty)?
                            .Let(e => e.Hide());
                        variableProperty = m_helper.GetProperty(Consts.JsonStringVariableProperty);
                        if (variableProperty != null)
                        {
                            variableProperty.Hide();
                            base.SetComponentProperty(Consts.JsonStringVariableProperty, string.Empty);
                        }
                        // Without a runtime connection, AcquireConnections returns early and
                        // m_filePath stays empty.
                        ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                        break;

                    // Show variable property, hide file property.
                    case JsonContentSource.Variable:
                        // Variable mode still decodes bytes, since the variable may hold a file
                        // name or a stream, so the encoding editor and converter are attached
                        // here.
                        IDTSCustomProperty100 propertyFileEncoding = m_helper.GetProperty(Consts.JsonEncodingCodePageProperty);
                        if (null != propertyFileEncoding)
                        {
                            propertyFileEncoding.UITypeEditor = Utils.GetEncodingEditor();
                            propertyFileEncoding.TypeConverter = Utils.GetEncodingConverter();
                        }

                        // The variable picker is attached as the TypeConverter so the grid offers
                        // package variables for selection.
                        m_helper.GetProperty(Consts.JsonStringVariableProperty)?
                            .Let(vp => vp.TypeConverter = Utils.GetVariableEditor());
                        ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                        break;

                    // Show file property, hide variable details.
                    case JsonContentSource.File:
                        // The JsonFile property was removed above, so this lookup finds nothing
                        // and the Let call runs only if the property still exists at this point.
                        m_helper.GetProperty(Consts.JsonFileProperty)?
                            .Let(fp => fp.TypeConverter = string.Empty);

                        IDTSCustomProperty100 fileEncoding = m_helper.GetProperty(Consts.JsonEncodingCodePageProperty);
                        if (null != fileEncoding)
                        {
                            fileEncoding.UITypeEditor = Utils.GetEncodingEditor();
                            fileEncoding.TypeConverter = Utils.GetEncodingConverter();
                        }

                        variableProperty = m_helper.GetProperty(Consts.JsonStringVariableProperty);
                        if (variableProperty != null)
                        {
                            variableProperty.Hide();
                            base.SetComponentProperty(Consts.JsonStringVariableProperty, string.Empty);
                        }

                        // A FileConnection slot is added only if there is none, so an existing
                        // connection choice is kept when File is selected again.
                        if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
                            m_helper.SetRuntimeConnection(Consts.Connections.FlatFileConnection,
                                                        Res.Connections.FileConnectionDescription);
                        break;
                }
            }
            // The new value is stored only after the rewiring, so the property cleanup above
            // happens before the host sees the changed Source.
            return base.SetComponentProperty(propertyName, propertyValue);

        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override DTSValidationStatus Validate()
        {
            // The licence check runs before any other validation and is not caught here, so it is
            // in force whenever Validate runs.
            m_helper.VerifyLicensed();

            // 1. Verify base first.
            DTSValidationStatus result = base.Validate();

            // Something in the base component is wrong, exit. 
            if (result == DTSValidationStatus.VS_ISBROKEN)
                return result;

            // Additional validation in the derived component.

            // It's is a error if there are input columns.
            // Actually, Validate can't be called if there are input columns,
            // because we set properties using SetComponentProperty,
            // and then the component is locked.
            if (ComponentMetaData.InputCollection.Count != 0)
                // Result with be VS_ISBROKEN (3)
                result = DTSValidationStatus.VS_ISBROKEN;

            bool cancel;
            // The component needs both the main output and the whole-document output, which is
            // two; the error output is counted as well, so only missing data outputs would trip
            // this check.
            if (ComponentMetaData.OutputCollection.Count < 2)
            {
                ErrorSupport.FireErrorWithArgs(Helper.ComponentErrors.MoreThanOneOutputRequired, out cancel, 2);
                result = DTSValidationStatus.VS_ISBROKEN;
            }

            // Check if UsesDispositions is set to true. This is required,
            // otherwise we wouldn't be able to redirect errors to the
            // error output.
            if (!ComponentMetaData.UsesDispositions)
            {
                // Each failing check below overwrites result, so the status returned is the one
                // set by the last check that failed.
                ErrorSupport.FireError(Helper.ComponentErrors.UsesDispositionsRequired, out cancel);
                result = DTSValidationStatus.VS_ISBROKEN;
            }

            // Validate custom properties.
            switch (GetJsonContentSourceProperty())
            {
                case JsonContentSource.Variable:
                    // Only whether a variable has been chosen is checked here; its content is read
                    // later by GetRecords through m_helper.GetEnumerableVariable or LoadStream.
                    if (string.IsNullOrEmpty(GetJsonStringVariableProperty()))
                    {
                        ErrorSupport.FireErrorWithArgs(ErrorWithMessageCode, out cancel, Res.JsonSource.JsonStringVariableNotSelected);
                        result = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                    break;

                case JsonContentSource.File:
                    // Without a JsonFile property the path comes from the runtime connection
                    // through m_filePath, which holds a value only after AcquireConnections has
                    // run.
                    IDTSCustomProperty100 jsonFile = m_helper.GetProperty(Consts.JsonFileProperty);
                    if (null == jsonFile)
                    {
                        // This branch reads the first runtime connection, which the File case of
                        // SetComponentProperty adds when none exists.
                        if (ComponentMetaData.RuntimeConnectionCollection[0].Name == Consts.Connections.FlatFileConnection)
                        {
                            // Validate connection
                            if (!File.Exists(m_filePath))
                            {
                                ErrorSupport.FireErrorWithArgs(ErrorWithMessageCode, out cancel,
                                                               String.Format(Res.Common.ConnectionFileNotExist_1P, m_filePath));
                                result = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                            }
                        }
                        else
                        {
                            // For a multi-file connection m_filePath holds a pattern. A blank one
                            // is reported on its own, and otherwise each expanded name is checked
                            // to exist.
                            if (string.IsNullOrWhiteSpace(m_filePath))
                            {
                                ErrorSupport.FireErrorWithArgs(ErrorWithMessageCode, out cancel, Res.DataFileSource.MultiFileNoFiles);
                                result = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                            }
                            else
                            {
                                // matches records whether GetAllFiles produced any name at all, so
                                // a pattern such as *.json in an empty folder raises the "no
                                // match" error instead of passing silently.
                                bool matches = false;
                                foreach (string fileName in BaseFileHelper.GetAllFiles(m_filePath))
                                {
                                    matches = true;
                                    if (!File.Exists(fileName))
                                    {
                                        ErrorSupport.FireErrorWithArgs(ErrorWithMessageCode, out cancel,
                                                                       string.Format(Res.Common.ConnectionFileNotExist_1P, fileName));
                                        result = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                                    }
                                }

                                // Missing individual files and a pattern with no match are
                                // reported separately, and either one asks for new metadata.
                                if (!matches)
                                {
                                    ErrorSupport.FireErrorWithArgs(ErrorWithMessageCode, out cancel,
                                                                   string.Format(Res.Common.WildcardNoMatch_1P, m_filePath));
                                    result = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The value is trimmed, so a name made only of spaces counts as not
                        // specified.
                        string fileName = jsonFile.Value.ToString().Trim();
                        if (String.IsNullOrEmpty(fileName))
                        {
                            ErrorSupport.FireErrorWithArgs(ErrorWithMessageCode, out cancel, Res.JsonSource.JsonFileNotSpecified);
                            result = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                        }
                        else if (Utils.IsWildcard(fileName))
                        {
                            // Same expansion as for the multi-file connection: every produced name
                            // must exist, and at least one name must be produced.
                            bool matches = false;
                            foreach (string f in BaseFileHelper.GetAllFiles(fileName))
                            {
                                matches = true;
                                if (!File.Exists(f))
                                {
                                    ErrorSupport.FireErrorWithArgs(ErrorWithMessageCode, out cancel,
                                                                   string.Format(Res.Common.ConnectionFileNotExist_1P, f));
                                    result = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                                }
                            }

                            if (!matches)
                            {
                                ErrorSupport.FireErrorWithArgs(ErrorWithMessageCode, out cancel,
                                                               string.Format(Res.Common.WildcardNoMatch_1P, fileName));
                                result = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                            }
                        }
                        else if (!File.Exists(fileName))
                        {
                            ErrorSupport.FireErrorWithArgs(ErrorWithMessageCode, out cancel,
                                                           string.Format(Res.Common.ConnectionFileNotExist_1P, fileName));
                            result = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                        }
                    }
                    break;

                case JsonContentSource.Direct:
                    // In Direct mode the JSON text itself is the data, so an empty string is
                    // reported here instead of failing later in GetRecords.
                    if (String.IsNullOrEmpty(GetJsonStringProperty()))
                    {
                        ErrorSupport.FireErrorWithArgs(ErrorWithMessageCode, out cancel, Res.JsonSource.JsonStringNotSpecified);
                        result = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                    break;
            }

            string resultMessage;
            // The schema check always runs against the JsonString property, whichever source is
            // selected, because ReinitializeMetaData derives the output columns from that same
            // string.
            if (!m_jsonFileHelper.IsSchemaValid(GetJsonStringProperty(), out resultMessage))
            {
                ErrorSupport.FireErrorWithArgs(ErrorWithMessageCode, out cancel, resultMessage);
                result = DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            return result;
        }

        /// <summary>
        /// Rebuilds all output columns from the JsonString property. It fails early when Direct
        /// mode has no JSON or the JSON does not pass the schema check, and the thrown message is
        /// the localized text or the helper's error message.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();
            string jsonString = GetJsonStringProperty();
            if (string.IsNullOrEmpty(jsonString) && JsonContentSource.Direct == GetJsonContentSourceProperty())
                throw new PipelineComponentHResultException(Res.JsonSource.JsonStringNotSpecified, Helper.ComponentErrors.ReinitializeMetaDataDescriptionChanged);
            string errorMessage;
            if (!m_jsonFileHelper.IsSchemaValid(jsonString, out errorMessage))
                throw new PipelineComponentHResultException(errorMessage, Helper.ComponentErrors.ReinitializeMetaDataDescriptionChanged);

            // The dictionary maps each output name to its column list; its insertion order is also
            // the order in which output names are handed to RenameOrCreateMissingArrayOutputs.
            OrderedDictionary outputColumnCollection = new OrderedDictionary();
            Dictionary<string, string> reportedArrayColumns = new Dictionary<string,string>();

            List<SchemaNode> schemaNodes = m_jsonFileHelper.ExtractSchemaNodes(jsonString);
            // false is passed to GetMetadataFromSchemaNodes for the main output. The same
            // ArrayList instance is then also used for the error output below.
            ArrayList firstOutputColumns = new ArrayList(BaseFileHelper.GetMetadataFromSchemaNodes(schemaNodes, false));
            outputColumnCollection[GetOutput().Name] = firstOutputColumns;
            outputColumnCollection[Res.JsonSource.CompleteJsonOutputName] = m_jsonColumnCollectionNameHelper.GetJsonOutputColumns();
            // Because the error output shares the main output's column list, a row that fails in
            // the main output can be redirected with the same columns.
            outputColumnCollection[GetErrorOutput().Name] = firstOutputColumns;   // Error output just has the same structure as the first output.

            // Adds one entry per JSON array found in the schema nodes, keyed under the main
            // output's name, and records in reportedArrayColumns the paths of the arrays it saw.
            BaseFileHelper.PrepareChildOutputsColumns(schemaNodes, outputColumnCollection, reportedArrayColumns, GetOutput().Name, string.Empty, true);

            // Array outputs that do not yet exist are created and existing ones renamed to match
            // the keys; the returned map of renames is kept for the column refresh.
            Dictionary<string, string> renamedOutputs = m_jsonColumnCollectionNameHelper.RenameOrCreateMissingArrayOutputs(outputColumnCollection.Keys.Cast<string>().ToList(), ComponentMetaData.OutputCollection);

            m_jsonColumnCollectionNameHelper.StoreOriginalArrayPathsAsCustomOutputProperty(reportedArrayColumns, ComponentMetaData.OutputCollection);

            // RenamedOutputs is assigned before RefreshOutputColumns runs, so the renamed outputs
            // are already in place when the columns are rebuilt.
            m_helper.RenamedOutputs = renamedOutputs;
            m_helper.RefreshOutputColumns(outputColumnCollection, false, false);
        }


        /// <summary>
        /// Streams every record to all attached outputs. It first locates each output's buffer,
        /// builds a tree of processors (main output at the root, array outputs below it), shares
        /// one value cache among them, then writes record by record and finally closes every
        /// buffer.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                // Get culture matching the connection manager's LCID
                m_cultureInfo = CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID);

                // Get each column's index in Buffer array.
                Hashtable columnIndex = m_helper.GetOutputColumnsIndex();

                // Get Error output and buffer.
                IDTSOutput100 errorOutput = GetErrorOutput();
                // IndexOf returns -1 when an output ID is absent, but the buffer is only read when
                // the output is attached, and an attached output has a buffer in the array passed
                // in.
                int errorOutputIndex = Array.IndexOf(outputIDs, errorOutput.ID);
                // With no attached error output, errorHelper stays null and write errors become
                // warnings instead of redirected rows.
                PipelineBuffer errorBuffer = errorOutput.IsAttached ? buffers[errorOutputIndex] : null;
                ErrorOutputHelper errorHelper = errorBuffer != null ? new ErrorOutputHelper(errorOutput, errorBuffer, this, m_helper) : null;

                // Get Complete Json output and buffer.
                IDTSOutput100 completeJsonOutput = GetCompleteJsonOutput();
                int completeJsonOutputIndex = Array.IndexOf(outputIDs, completeJsonOutput.ID);
                PipelineBuffer completeJsonOutputBuffer = completeJsonOutput.IsAttached ? buffers[completeJsonOutputIndex] : null;
                // A negative index means the "$JSON" column was not found, and the whole-document
                // rows are then skipped in the loop below.
                int completeJsonColumnBufferIndex = m_helper.GetColumnBufferIndex(completeJsonOutput.Buffer, completeJsonOutput, Consts.CompleteJsonObjectColumnName);

                // Get first output and buffer.
                IDTSOutput100 output = GetOutput();
                int outputIndex = Array.IndexOf(outputIDs, output.ID);
                PipelineBuffer outputBuffer = output.IsAttached ? buffers[outputIndex] : null;

                // GetConverter is passed as a delegate, so every processor converts values through
                // the same method and the same m_cultureInfo.
                BsonOutputProcessor mainOutputProcessor = new BsonOutputProcessor(output, outputBuffer, (Hashtable)columnIndex[output.Name], GetConverter);
                // These three IDs are excluded when looking for array outputs, so every remaining
                // output is treated as the output of a JSON array.
                List<int> nonArrayOutputsIndexes = new List<int>{ output.ID, completeJsonOutput.ID, errorOutput.ID };

                // Process outputs that represent json arrays
                List<ArrayOutput> arrayOutputs = ArrayOutput.GetOutputsForArrays(outputIDs, buffers, nonArrayOutputsIndexes, ComponentMetaData.OutputCollection, Consts.CompleteJsonObjectColumnName, Res.JsonSource.CompleteJsonOutputName);
                // One processor is created per array output, with the "$JSON" column name passed
                // on so it is kept out of the array columns.
                List<BsonOutputProcessor> arrayChildOutputProcessors = BsonOutputProcessor.PrepareArrayOutputProcessors(outputIDs, buffers, nonArrayOutputsIndexes, columnIndex, GetConverter, arrayOutputs, Consts.CompleteJsonObjectColumnName);

                List<BsonOutputProcessor> allOutputProcessors = new List<BsonOutputProcessor> { mainOutputProcessor };
                allOutputProcessors.AddRange(arrayChildOutputProcessors);

                // The builder arranges the array processors by nesting level. Top-level arrays
                // become children of the main processor, and their own nested arrays are linked
                // recursively, so one OutputRecordWithChildren call on the main processor reaches
                // every level.
                BsonOutputProcessorBuilder outputProcessorBuilder = new BsonOutputProcessorBuilder(arrayChildOutputProcessors);
                foreach (BsonOutputProcessorNode node in outputProcessorBuilder.FirstLevelNodes)
                {
                    mainOutputProcessor.AddChildReference(node.Processor);
                    BsonOutputProcessorNode.AddChildrenReferencesRecursive(node);
                }

                // Columns are grouped by the prefix that names their array, and each processor
                // receives only the group matching its OwnColumnNamesPrefix; a processor with no
                // matching group keeps its default UsedColumnsOwnLevel.
                Dictionary<string, List<string>> prefixColumnNames = m_jsonColumnCollectionNameHelper.GroupColumnsByArrayPrefix(columnIndex);
                foreach (BsonOutputProcessor bsonOutputProcessor in allOutputProcessors)
                {
                    List<string> columnNames;
                    if (prefixColumnNames.TryGetValue(bsonOutputProcessor.OwnColumnNamesPrefix, out columnNames))
                        bsonOutputProcessor.UsedColumnsOwnLevel = columnNames;
                }

                // All processors share one cache, which lets a child output and the error helper
                // see values already read for the current record; it is cleared after each record.
                Dictionary<string, object> valuesCache = new Dictionary<string, object>();
                foreach (BsonOutputProcessor bsonOutputProcessor in allOutputProcessors)
                    bsonOutputProcessor.DataCache = valuesCache;

                IEnumerable<BsonDocument> records = GetRecords();

                // When no processor is attached the per-record walk is skipped, but rows are still
                // counted and the whole-document output is still written.
                bool atLeastOneOutputAttached = allOutputProcessors.Any(a => a.IsAttached);

                foreach (BsonDocument record in records)
                {
                    // Each document counts as one row read, whatever the number of array rows it
                    // produces.
                    IncrementRowsRead(1);

                    // The whole-document row is added before the other outputs are written, so it
                    // is present even when writing the main output fails for that record.
                    if (null != completeJsonOutputBuffer && completeJsonColumnBufferIndex >= 0)
                        SetCompleteJsonOutputRecord(completeJsonOutputBuffer, completeJsonColumnBufferIndex, record);

                    if (atLeastOneOutputAttached)
                    {
                        try
                        {
                            // A conversion or write failure in the main output or any child
                            // surfaces as OutputWriteException, which names the failing column.
                            mainOutputProcessor.OutputRecordWithChildren(record);
                        }
                        catch (OutputWriteException exception)
                        {
                            IDTSOutputColumn100 col = exception.OutputColumn;
                            // The helper returns the error code that errorHelper records with the
                            // redirected row.
                            int errorCode = m_helper.HandleOutputColumnError(col, exception);

                            if (null != errorHelper)
                                errorHelper.RegisterError(exception, errorCode, col.ID, mainOutputProcessor.DataCache, GetConverter);
                            else
                                ErrorSupport.FireWarningWithArgs(WarningWithMessageCode, exception.Message);
                        }
                        finally
                        {
                            // Clearing in finally stops values of a failed record from leaking
                            // into the next one, since the cache is shared by all processors.
                            mainOutputProcessor.DataCache.Clear();
                        }
                    }
                }

                // Every buffer passed in, including detached or unused ones, is marked finished so
                // downstream components stop waiting.
                foreach (PipelineBuffer buffer in buffers)
                    buffer.SetEndOfRowset();
            }
            catch (Exception ex)
            {
                // Any other exception, including one raised while enumerating the records, ends
                // the whole run through the helper.
                m_helper.HandleFatalPrimeOutputError(ex);
            }
        }

        /// <summary>
        /// The fixed layout of no inputs and a known set of outputs is enforced here: each of these
        /// four methods reports an error and throws, whatever arguments it gets.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(Helper.Win32.E_NO_INPUTS, out cancel);
            throw new PipelineComponentHResultException(Helper.Win32.E_NO_INPUTS);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(Helper.Win32.E_DELETEINPUTFAILED, out cancel);
            throw new PipelineComponentHResultException(Helper.Win32.E_DELETEINPUTFAILED);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(Helper.Win32.E_INSERTOUTPUTFAILED, out cancel);
            throw new PipelineComponentHResultException(Helper.Win32.E_INSERTOUTPUTFAILED);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(Helper.Win32.E_DELETEOUTPUTFAILED, out cancel);
            throw new PipelineComponentHResultException(Helper.Win32.E_DELETEOUTPUTFAILED);
        }

        /// <summary>
        /// Only the code matching GetRedirectedRowErrorCodeContext gets a description from the
        /// metadata; any other code returns null.
        /// </summary>
        public override string DescribeRedirectedErrorCode(int iErrorCode)
        {
            String descriptionText = null;

            // NOTE: Column specific errors are gonna be consumed by the host runtime.
            if (iErrorCode == Helper.ComponentErrors.GetRedirectedRowErrorCodeContext)
            {
                descriptionText = ComponentMetaData.GetErrorDescription(iErrorCode);
            }

            return descriptionText;
        }

        /// <summary>
        /// Allows a column's type, length, precision, scale and code page to be changed directly on
        /// any output. An unknown output or column ID makes GetObjectByID fail instead of returning
        /// null.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType,
                                                               int length, int precision, int scale, int codePage)
        {
            ComponentMetaData.OutputCollection
                .GetObjectByID(outputID)
                .OutputColumnCollection
                .GetObjectByID(outputColumnID)
                .SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Picks where the records come from, in this order: a variable holding an enumerable, the
        /// m_filePath pattern, the JsonFile pattern, Direct JSON, and finally a single stream
        /// opened from a file name or variable. The first step that produces a source wins.
        /// </summary>
        private IEnumerable<BsonDocument> GetRecords()
        {
            // Only the Variable source may supply an enumerable from a variable, so for the other
            // sources the first step is skipped.
            bool valueSourceIsVariable = JsonContentSource.Variable == GetJsonContentSourceProperty();

            IEnumerable enumerable = null;
            if (valueSourceIsVariable)
                enumerable = m_helper.GetEnumerableVariable(GetJsonStringVariableProperty());

            // Multi file connection supports wildcards.
            if (enumerable == null)
                enumerable = BaseFileHelper.GetEnumerableMultipleFiles(m_filePath);

            // A JsonFile property exists only until Source is changed, since SetComponentProperty
            // removes it; otherwise the runtime connection path is used.
            IDTSCustomProperty100 jsonFileProperty = m_helper.GetProperty(Consts.JsonFileProperty);
            if (enumerable == null && jsonFileProperty != null)
                enumerable = BaseFileHelper.GetEnumerableMultipleFiles(jsonFileProperty.Value.ToString().Trim());

            // File with wildcards, can not be only as variable.
            if (enumerable != null)
                return Utils.EnumerateStreams(enumerable, null).SelectMany(RetrieveJsonFromStream);
            // Direct mode reaches this line only when neither expansion above produced an
            // enumerable; the JSON text is then parsed straight from the property with no stream
            // or encoding involved.
            if (JsonContentSource.Direct == GetJsonContentSourceProperty())
                return BsonHelper.RetrieveBsonDocumentsFromString(GetJsonStringProperty());

            // In Variable mode the variable's name is passed on together with
            // valueSourceIsVariable, so LoadStream knows to read the variable instead of a file.
            string fileName = valueSourceIsVariable
                                    ? GetJsonStringVariableProperty()
                                    : (jsonFileProperty == null ? m_filePath :
                                                           jsonFileProperty.Value.ToString().Trim());


            // The encoding code page is handed to the helper together with the name.
            Stream stream = m_helper.LoadStream(fileName, valueSourceIsVariable, GetJsonEncodingCodePageProperty());

            return RetrieveJsonFromStream(stream);
        }

        /// <summary>
        /// Adds one row per source document and writes its JSON text; a failed write fires an error
        /// event and the row stays in the buffer with the column unset.
        /// </summary>
        private void SetCompleteJsonOutputRecord(PipelineBuffer completeJsonOutputBuffer, int completeJsonColumnBufferIndex, BsonDocument bsonDocument)
        {
            completeJsonOutputBuffer.AddRow();
            try
            {
                completeJsonOutputBuffer.SetString(completeJsonColumnBufferIndex, bsonDocument.ToJson());
            }
            catch
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(WarningWithMessageCode, out cancel,
                                               String.Format(Res.Common.FailedSetField_1P, Consts.CompleteJsonObjectColumnName));
            }
        }

        /// <summary>
        /// Converts one BSON value to what the output column's type needs. Strings are first parsed
        /// with the run's culture, and the BsonValue conversions are the fallback; for example "42"
        /// for a DT_I4 column gives 42 via Int32.TryParse, while a BSON double 42.7 goes through
        /// ToInt32.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly")]
        private object GetConverter(object jsonValue, DataType outputColumnDataType)
        {
            // The cast requires jsonValue to be a BsonValue. For a BSON string, ToString gives the
            // raw text that the TryParse calls below read.
            BsonValue value = (BsonValue) jsonValue;
            bool isString = value.IsString;

            switch (outputColumnDataType)
            {
                case DataType.DT_I8:
                    long int64Value;
                    // NumberStyles.Any also allows thousands separators and currency symbols of
                    // m_cultureInfo, so with an en-US culture "1,234" parses to 1234.
                    if (isString && Int64.TryParse(jsonValue.ToString(), NumberStyles.Any, m_cultureInfo, out int64Value))
                        return int64Value;
                    return value.ToInt64();

                case DataType.DT_I4:
                    int int32Value;
                    if (isString && Int32.TryParse(jsonValue.ToString(), NumberStyles.Any, m_cultureInfo, out int32Value))
                        return int32Value;
                    return value.ToInt32();

                // Boolean.TryParse takes "true" or "false" in any letter case and ignores the
                // culture; other strings fall through to ToBoolean.
                case DataType.DT_BOOL:
                    bool boolValue;
                    if (isString && Boolean.TryParse(jsonValue.ToString(), out boolValue))
                        return boolValue;
                    return value.ToBoolean();

                case DataType.DT_R4:
                case DataType.DT_R8:
                    double doubleValue;
                    if (isString && Double.TryParse(jsonValue.ToString(), NumberStyles.Any, m_cultureInfo, out doubleValue))
                        return doubleValue;
                    return value.ToDouble();

                // A string that does not parse as a date, or a value that is not a string, is
                // returned as its text, not as a DateTime, leaving the final conversion to the
                // output processor.
                case DataType.DT_DATE:
                case DataType.DT_DBDATE:
                case DataType.DT_DBTIMESTAMP:
                    DateTime dateTimeValue;
                    if (isString && DateTime.TryParse(jsonValue.ToString(), m_cultureInfo, DateTimeStyles.None, out dateTimeValue))
                        return dateTimeValue;
                    return jsonValue.ToString();

                // Binary and GUID columns take the raw BSON value, with no string parsing.
                case DataType.DT_BYTES:
                case DataType.DT_IMAGE:
                    return value.AsByteArray;

                case DataType.DT_GUID:
                    return value.AsGuid;

                default:
                    // Columns of type DT_WSTR or DT_NTEXT, and values whose text form is expected
                    // (ObjectId, string, symbol, array, document), raise no warning. Anything
                    // else, such as a BSON int sent to a DT_STR column, warns and is still
                    // returned as a string.
                    if (outputColumnDataType != DataType.DT_WSTR && outputColumnDataType != DataType.DT_NTEXT &&
                        !value.IsObjectId && !value.IsString && !value.IsBsonSymbol && !value.IsBsonArray && !value.IsBsonDocument)
                    {
                        m_helper.FireWarning(Res.JsonSource.UnexpectedDataTypeWarning_2P, new object[] { value.BsonType, outputColumnDataType });
                    }
                    return BsonHelper.GetValueAsString(value);
            }
        }

        /// <summary>
        /// Lazily turns one stream into documents. As an iterator, nothing here runs until
        /// enumeration starts, so the stream is reported and the reader opened only when
        /// PrimeOutput's loop reaches this stream.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        private IEnumerable<BsonDocument> RetrieveJsonFromStream(Stream jsonStream)
        {
            // The reader below takes ownership of the stream, so the stream is closed when
            // enumeration finishes or the enumerator is disposed.
            m_helper.ReportProcessStream(jsonStream);
            using (StreamReader jsonReader = new StreamReader(jsonStream, Encoding.GetEncoding(GetJsonEncodingCodePageProperty())))
            {
                JsonFileFormat jsonFileFormat = GetJsonFileFormatProperty();
                // In JSON Lines format each line is parsed on its own as one document, so a large
                // file is read line by line instead of being held whole in memory.
                if (jsonFileFormat == JsonFileFormat.LineDelimitedJson)
                {
                    string line;
                    while ((line = jsonReader.ReadLine()) != null)
                    {
                        yield return BsonDocument.Parse(line);
                    }
                }
                else
                {
                    // In plain JSON format the whole stream is read into one string first, and
                    // BsonHelper decides how many documents it holds.
                    string jsonContent = jsonReader.ReadToEnd();
                    foreach (BsonDocument bsonDocument in BsonHelper.RetrieveBsonDocumentsFromString(jsonContent))
                        yield return bsonDocument;
                }
            }
        }

        /// <summary>
        /// The property getters below cast stored values straight to their types, so each property
        /// must exist and hold a value of the matching type; Initialize and
        /// ProvideComponentProperties make sure the format and encoding properties exist.
        /// </summary>
        private JsonContentSource GetJsonContentSourceProperty()
        {
            return (JsonContentSource)m_helper.GetProperty(Consts.JsonSourceProperty).Value;
        }

        /// <summary>
        /// The code page value is read as an int and used with Encoding.GetEncoding in
        /// RetrieveJsonFromStream.
        /// </summary>
        private int GetJsonEncodingCodePageProperty()
        {
            return (int)(m_helper.GetProperty(Consts.JsonEncodingCodePageProperty).Value);
        }

        private JsonFileFormat GetJsonFileFormatProperty()
        {
            return (JsonFileFormat) m_helper.GetProperty(Consts.JsonFileFormat).Value;
        }

        private string GetJsonStringVariableProperty()
        {
            return m_helper.GetPropertyAsString(Consts.JsonStringVariableProperty);
        }

        private string GetJsonStringProperty()
        {
            return m_helper.GetPropertyAsStringInvariant(Consts.JsonStringProperty);
        }

        private IDTSOutput100 GetOutput()
        {
            return m_helper.GetOutput(false);
        }

        /// <summary>
        /// Found by display name rather than position, so it returns null if no output carries the
        /// localized name.
        /// </summary>
        private IDTSOutput100 GetCompleteJsonOutput()
        {
            return ComponentMetaData.OutputCollection.Cast<IDTSOutput100>().FirstOrDefault(output => output.Name == Res.JsonSource.CompleteJsonOutputName);
        }

        private IDTSOutput100 GetErrorOutput()
        {
            return m_helper.GetOutput(true);
        }

        #endregion

        #region component events

        /// <summary>
        /// Browsable(false) keeps these static texts out of property grids; they expose the
        /// localized description and display name.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription => Res.JsonSource.Description;

        [Browsable(false)]
        public static string ComponentDisplayName => Res.JsonSource.DisplayName;

        #endregion

        #region nested types

        // ReSharper disable InconsistentNaming
        internal static class Consts
        {
            /// <summary>
            /// These strings are the custom property names stored in the package; renaming one
            /// would stop stored packages from finding their values, which is why Initialize maps
            /// the old encoding name onto the new one.
            /// </summary>
            public const string JsonSourceProperty = "Source";
            public const string JsonFileProperty = "JsonFile";
            public const string JsonFileEncodingCodePageProperty = "JsonFileEncodingCodePage";
            public const string JsonEncodingCodePageProperty = "EncodingCodePage";
            public const string JsonFileFormat = "JsonFileFormat";
            public const string JsonStringVariableProperty = "JsonStringVariable";
            public const string JsonStringProperty = "JsonString";

            /// <summary>
            /// The single column of the whole-document output; it is also excluded when array
            /// outputs and their processors are prepared.
            /// </summary>
            public const string CompleteJsonObjectColumnName = "$JSON";

            public const int JsonEncodingCodePage = 65001;   // UTF-8;

            /// <summary>Names of the runtime connection: one file, or several files.</summary>
            internal static class Connections
            {
                /// <summary>
                /// The runtime connection name decides how AcquireConnections reads the path: from
                /// AcquireConnection for FileConnection, from the connection string for
                /// MultiFileConnection.
                /// </summary>
                public const string FlatFileConnection = "FileConnection";
                public const string MultiFileConnection = "MultiFileConnection";
            }
        }
        // ReSharper restore InconsistentNaming

        public enum JsonContentSource
        {
            /// <summary>
            /// Direct reads the JsonString property, Variable reads a package variable, and File
            /// reads a runtime connection or the JsonFile property.
            /// </summary>
            Direct,
            Variable,
            File
        }

        public enum JsonFileFormat
        {
            [Description("JSON")] Json,
            /// <summary>
            /// With LineDelimitedJson every line must be one complete JSON document, which
            /// RetrieveJsonFromStream parses separately.
            /// </summary>
            [Description("JSON Lines")] LineDelimitedJson
        }

        #endregion

    }

}
