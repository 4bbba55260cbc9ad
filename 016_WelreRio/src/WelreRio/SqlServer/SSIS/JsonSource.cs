/*
 * Implements a data flow source that turns JSON into rows, taking the text from an inline
 * property, from a variable, or from one or many files named by a file or multi-file connection.
 * At design time ProvideComponentProperties builds the properties and outputs,
 * SetComponentProperty shows, hides and rewires them when the source mode changes, and Validate
 * and ReinitializeMetaData check the input and derive output columns from the inline JSON string.
 * At run time AcquireConnections stores the file path in m_filePath, and PrimeOutput enumerates
 * BSON documents through EnumerateInputBsonDocuments. Each document goes to the complete-JSON
 * output and to a tree of BsonOutputProcessor objects that write the main output and one output
 * per array. ConvertFromMongoDbValue converts each BSON value to the pipeline column type using
 * the culture captured at the start of PrimeOutput. ReleaseConnections clears the path so that the
 * next AcquireConnections call is accepted.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using WelreRio.MongoDb;
using MongoDB.Bson;
using System.Text;
using System.Globalization;
using System.Linq;
using System.IO;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DtsPipelineWrapper = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DtsRuntimeWrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with the designer as a source adapter, with an icon resource and a
    /// designer UI type loaded by assembly-qualified name; LocalizationType points back at this
    /// class, whose static ComponentDescription and ComponentDisplayName supply the display text.
    /// </summary>
    [DtsPipelineComponent(
    ComponentType = ComponentType.SourceAdapter,
    IconResource = "JSON.Source.Icon.ico",
    LocalizationType = typeof(JsonSource),
    UITypeName = "WelreRio.SqlServer.SSIS.JsonSourceUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
    )]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class JsonSource : PipelineComponentEx
    {
        /// <summary>
        /// A static constructor runs once before the first instance is created or any static member
        /// is used, so the assembly resolver is installed before any dependent type has to load.
        /// </summary>
        static JsonSource()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        //keep reference to ComponentHelper from PipelineComponent
        private readonly ComponentHelper m_helper;
        /// <summary>
        /// Builds and maps the per-array outputs, and supplies the column list of the complete-JSON
        /// output; it is configured once in the constructor with the property and column names it
        /// has to look up.
        /// </summary>
        private readonly ArrayOutputHelper m_arrayOutputHelper;
        /// <summary>
        /// Validates the schema JSON and extracts schema nodes from it; Validate and
        /// ReinitializeMetaData both call it with the inline JSON string.
        /// </summary>
        private readonly JsonFileHelper m_jsonFileHelper;
        /// <summary>
        /// Set at the start of PrimeOutput from the component LocaleID and read by
        /// ConvertFromMongoDbValue, so it has a value only while execution is running.
        /// </summary>
        private CultureInfo m_defaultCulture;

        //file path
        protected string m_filePath = string.Empty;

        /// <summary>
        /// Only builds the helpers here; properties, outputs and connections are created later by
        /// ProvideComponentProperties or loaded with the package, and Initialize adjusts them.
        /// </summary>
        public JsonSource()
        {
            m_helper = new ComponentHelper(this);
            // The helper receives the names of the source, file, variable and string properties,
            // plus the name and description of the column that carries the whole JSON object, so
            // that it can find them on the component.
            m_arrayOutputHelper = new ArrayOutputHelper(
                Consts.JsonSourceProperty,
                Consts.JsonFileProperty,
                Consts.CompleteJsonObjectColumnName,
                Res.JsonSource.CompleteJsonObjectColumnDescription,
                Consts.JsonStringVariableProperty,
                Consts.JsonStringProperty,
                256);
            // The JSON helper gets a reference to this component, so it can report through the
            // same component metadata.
            m_jsonFileHelper = new JsonFileHelper(this);
        }

        #region Alter design
        /// <summary>
        /// Runs on every load of the component, including packages saved by older builds, so it
        /// repairs metadata that ProvideComponentProperties would otherwise have set up.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // A component with no custom properties has not gone through
            // ProvideComponentProperties yet, so there is nothing to upgrade.
            if (this.ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                //Always obtain the component object, to initiate Package upgrade.
                m_helper.SetComponentObjectReference();

                //Set TypeConverter and editors once we instantiate the component
                m_helper.GetProperty(Consts.JsonStringProperty).UITypeEditor = Utils.GetTextEditor();
                // Editors and type converters are not kept with the package, so they are attached
                // again on every load; the next statement also creates the JsonFileFormat
                // property, defaulting to Json, when an older package lacks it.
                m_helper.GetProperty(Consts.JsonSourceProperty).TypeConverter = typeof(JsonContentSource).AssemblyQualifiedName;
                (m_helper.GetProperty(Consts.JsonFileFormat) ??
                    this.ComponentMetaData.CustomPropertyCollection.New(
                        Consts.JsonFileFormat, Res.JsonSource.JsonFileFormatDescription,
                        JsonFileFormat.Json, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT
                    )).TypeConverter = typeof(JsonFileFormat).AssemblyQualifiedName;

                //change json encoding.
                IDTSCustomProperty100 property = m_helper.GetProperty(Consts.JsonFileEncodingCodePageProperty);
                // Older packages store the code page under the JsonFileEncodingCodePage name;
                // renaming it in place keeps its value and moves it to the name that the rest of
                // the class reads.
                if (property != null)
                {
                    property.Name = Consts.JsonEncodingCodePageProperty;
                    property.Description = Res.JsonSource.JsonEncodingCodePageDescription;
                }
                // After the rename above, this lookup finds either the renamed property or the one
                // created by ProvideComponentProperties.
                IDTSCustomProperty100 jsonEncodingCP = m_helper.GetProperty(Consts.JsonEncodingCodePageProperty);
                jsonEncodingCP.UITypeEditor = Utils.GetEncodingEditor();
                jsonEncodingCP.TypeConverter = Utils.GetEncodingConverter();
            }
            catch (ApplicationException ae)
            {
                /*Cannot upgrade package or component so Execute would throw anyway */
                bool cancel;
                // An ApplicationException is reported with its message as an error event, and is
                // then turned into an initialization failure HRESULT for the designer.
                ErrorSupport.FireErrorWithArgs(
                    DTS_E_PROPERTYEMPTYFMT, out cancel, ae.Message);
                throw new PipelineComponentHResultException(HR.L_E_INITIALIZEFAILED);
            }
            catch (Exception)
            {
                //Done not want to give any info to user
            }
        }

        /// <summary>
        /// Sets up metadata properties that this component offers.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            // The base call runs first, and the removal that follows clears anything left from an
            // earlier call, so running this method twice does not add a second set of properties
            // or outputs.
            base.ProvideComponentProperties();

            //remove any dataflow stuff that might've been added previously.
            RemoveAllInputsOutputsAndCustomProperties();

            //enable custom validation over base.
            ComponentMetaData.ValidateExternalMetadata = true;

            //set component description
            m_helper.SetDescriptionAndContactInfo(Res.JsonSource.Description);

            //Obtaining the component object will initiate Package upgrade from 2005 to 2016.
            m_helper.SetComponentObjectReference();

            //JSON input source
            IDTSCustomProperty100 customJsonInputSourceProperty =
                ComponentMetaData.CustomPropertyCollection.New(
                    Consts.JsonSourceProperty,
                    Res.JsonSource.JsonSourceDescription,
                    JsonContentSource.Direct,
                    DTSCustomPropertyExpressionType.CPET_NONE,
                    DTSPersistState.PS_DEFAULT
                );
            // The type converter makes the designer show the source mode as a choice of the
            // JsonContentSource values instead of a raw integer.
            customJsonInputSourceProperty.TypeConverter = typeof(JsonContentSource).AssemblyQualifiedName;

            //inline JSON String
            IDTSCustomProperty100 customJsonStringProperty =
                ComponentMetaData.CustomPropertyCollection.New(
                    Consts.JsonStringProperty,
                    Res.JsonSource.JsonStringDescription,
                    string.Empty,
                    DTSCustomPropertyExpressionType.CPET_NOTIFY,
                    DTSPersistState.PS_DEFAULT
                );
            // CPET_NOTIFY on this property and on JsonFile allows property expressions to set
            // them; the text editor gives a multi-line box for the JSON.
            customJsonStringProperty.UITypeEditor = Utils.GetTextEditor();

            //JSON file
            IDTSCustomProperty100 customJsonFileProperty =
                ComponentMetaData.CustomPropertyCollection.New(
                    Consts.JsonFileProperty,
                    Res.JsonSource.JsonFileDescription,
                    string.Empty,
                    DTSCustomPropertyExpressionType.CPET_NOTIFY,
                    DTSPersistState.PS_DEFAULT
                );
            // Starts hidden because the default source is Direct; SetComponentProperty changes
            // visibility when another source is chosen.
            customJsonFileProperty.Hide();

            //JSON file encoding code page
            IDTSCustomProperty100 customJsonFileEncodingCodePageProperty =
                ComponentMetaData.CustomPropertyCollection.New(
                    Consts.JsonEncodingCodePageProperty,
                    Res.JsonSource.JsonEncodingCodePageDescription,
                    Consts.JsonEncodingCodePage,
                    DTSCustomPropertyExpressionType.CPET_NONE,
                    DTSPersistState.PS_DEFAULT
                );
            // The default value is the code page held in Consts.JsonEncodingCodePage; it is hidden
            // while the source is Direct, where no stream has to be decoded.
            customJsonFileEncodingCodePageProperty.Hide();

            //JSON file format
            IDTSCustomProperty100 customJsonFileFormatProperty =
                ComponentMetaData.CustomPropertyCollection.New(
                    Consts.JsonFileFormat,
                    Res.JsonSource.JsonFileFormatDescription,
                    JsonFileFormat.Json,
                    DTSCustomPropertyExpressionType.CPET_NONE,
                    DTSPersistState.PS_DEFAULT
                );
            // Selects whole-document parsing or one document per line in
            // EnumerateInputBsonDocuments(Stream); the default is a whole JSON document.
            customJsonFileFormatProperty.Hide();

            //JSON string variable
            IDTSCustomProperty100 customJsonStringVariableProperty =
                ComponentMetaData.CustomPropertyCollection.New(
                    Consts.JsonStringVariableProperty,
                    Res.JsonSource.JsonStringVariableDescription,
                    string.Empty,
                    DTSCustomPropertyExpressionType.CPET_NONE,
                    DTSPersistState.PS_DEFAULT
                );
            // Holds the name of the variable read in Variable mode; Validate reports an error when
            // the mode is Variable and this is empty.
            customJsonStringVariableProperty.Hide();

            //JSON outputs
            IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
            // The first output carries the parsed columns; MainOutput finds it again later through
            // m_helper.GetOutput(false).
            output.Name = Res.JsonSource.OutputName;
            // Marking external metadata as used lets the base validation compare output columns
            // with their external metadata columns.
            output.ExternalMetadataColumnCollection.IsUsed = true;
            // The second output carries each document as one JSON text column; CompleteJsonOutput
            // finds it by this name, so the name has to match
            // Res.JsonSource.CompleteJsonOutputName.
            IDTSOutput100 completeJsonOutput = ComponentMetaData.OutputCollection.New();
            completeJsonOutput.Name = Res.JsonSource.CompleteJsonOutputName;
            completeJsonOutput.ExternalMetadataColumnCollection.IsUsed = true;

            //allow error rows
            ComponentMetaData.UsesDispositions = true;

            //error output
            AddErrorOutput(Res.JsonSource.ErrorOutput, 0, 0);
            // Adds the error-description columns that ErrorOutputHelper fills when a row is
            // redirected in PrimeOutput.
            m_helper.AddErrorDescriptionToErrorOutput(ErrorOutput);
        }

        /// <summary>
        /// Resolves the file path once per execution and stores it in m_filePath, which Validate
        /// and EnumerateInputBsonDocuments read.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            // In Direct and Variable mode SetComponentProperty removes every runtime connection,
            // so the method returns and m_filePath stays empty.
            if (this.ComponentMetaData.RuntimeConnectionCollection.Count == 0)
            {
                return;
            }

            // A non-empty path means connections were acquired without an intervening
            // ReleaseConnections, which is reported as an error.
            if (m_filePath != string.Empty)
            {
                bool cancel;
                ErrorSupport.FireError(DTS_E_CANNOTACQUIRECONNECTIONSMULTIPLETIMES, out cancel);
                throw new PipelineComponentHResultException(HR.DTS_E_CANNOTACQUIRECONNECTIONSMULTIPLETIMES);
            }

            IDTSRuntimeConnection100 runtimeConnection;
            try
            {
                // Only the first runtime connection is used; reading it can throw when the
                // collection is broken, and that case is reported as an invalid connection.
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[0];
            }
            catch
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(DTS_E_CONNECTINVALID, out cancel, Res.DataFileSource.FileOrMultiFile);
                throw new PipelineComponentHResultException(HR.DTS_E_CONNECTINVALID);
            }
            // Check for connection expected type.
            if (runtimeConnection.Name != WelreRio.SqlServer.SSIS.Res.Connections.File
                && runtimeConnection.Name != WelreRio.SqlServer.SSIS.Res.Connections.MultiFile)
            {
                // Reached when the connection is named neither File nor MultiFile, which are the
                // two kinds this source can read from.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(DTS_E_CONNECTINVALID, out cancel, Res.DataFileSource.FileOrMultiFile);
                throw new PipelineComponentHResultException(HR.DTS_E_CONNECTINVALID);
            }

            // A runtime connection without an assigned connection manager is reported with the
            // missing manager's ID.
            IDTSConnectionManager100 connMgr = runtimeConnection.ConnectionManager;
            if (connMgr == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(DTS_E_CONNECTIONMANAGERREQUIREDFMT, out cancel, runtimeConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(HR.DTS_E_CONNECTIONMANAGERREQUIREDFMT);
            }

            try
            {
                // A File connection yields its path from AcquireConnection, while a MultiFile
                // connection's ConnectionString is used as is, so a pattern such as C:\in\*.json
                // is later expanded by BaseFileHelper.
                m_filePath = runtimeConnection.Name == WelreRio.SqlServer.SSIS.Res.Connections.File ?
                    (string)connMgr.AcquireConnection(null) : connMgr.ConnectionString;
            }
            catch (Exception e)
            {
                // Failures from the connection manager are handed to the shared helper, which
                // decides how to report them.
                m_helper.HandleAcquireConnectionError(e);
            }
        }

        /// <summary>
        /// Clearing the path is what lets the next AcquireConnections call get past the check for
        /// multiple acquisition.
        /// </summary>
        public override void ReleaseConnections()
        {
            m_filePath = string.Empty;
        }

        /// <summary>
        /// Intercepts changes of the source mode to rearrange the dependent properties and
        /// connections, then lets the base store the value in every case.
        /// </summary>
        public override DtsPipelineWrapper.IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            // Changes to any other property go straight to the base call at the end.
            if (propertyName == Consts.JsonSourceProperty)
            {
                IDTSCustomProperty100 jsonFileProperty = m_helper.GetProperty(Consts.JsonFileProperty);
                if (jsonFileProperty != null)
                {
                    // JsonFile is removed whenever the source changes, so from then on files come
                    // only from the runtime connection and Validate takes the connection branch.
                    ComponentMetaData.CustomPropertyCollection.RemoveObjectByID(jsonFileProperty.ID);
                }

                IDTSCustomProperty100 encodingProperty;
                IDTSCustomProperty100 variableProperty;
                // The cast assumes the new value is a JsonContentSource or its underlying integer;
                // a value outside the three members matches no case and only the base call runs.
                JsonContentSource jsonSource = (JsonContentSource)propertyValue;
                switch (jsonSource)
                {
                    // Direct mode needs no variable, encoding or connection, so the variable name
                    // is cleared through the base setter and every connection is removed.
                    case JsonContentSource.Direct:
                        m_helper.GetProperty(Consts.JsonEncodingCodePageProperty)?.Let(a => a.Hide());
                        variableProperty = m_helper.GetProperty(Consts.JsonStringVariableProperty);
                        if (variableProperty != null)
                        {
                            variableProperty.Hide();
                            base.SetComponentProperty(Consts.JsonStringVariableProperty, string.Empty);
                        }
                        // Remove Connection Manager
                        ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                        break;

                    // Variable mode decodes a stream and names a variable, so it gets the encoding
                    // editors and a variable picker, and the file connection is removed.
                    case JsonContentSource.Variable:
                        encodingProperty = m_helper.GetProperty(Consts.JsonEncodingCodePageProperty);
                        if (encodingProperty != null)
                        {
                            encodingProperty.UITypeEditor = Utils.GetEncodingEditor();
                            encodingProperty.TypeConverter = Utils.GetEncodingConverter();
                        }
                        m_helper.GetProperty(Consts.JsonStringVariableProperty)?.Let(a => a.TypeConverter = Utils.GetVariableEditor());
                        // Remove Connection Manager
                        ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                        break;

                    // File mode clears the variable name, sets up the encoding editors and adds a
                    // connection only when none exists, so one that is already configured is kept.
                    case JsonContentSource.File:
                        //Remove json file type converter
                        m_helper.GetProperty(Consts.JsonFileProperty)?.Let(a => a.TypeConverter = string.Empty);
                        //File selected. Set up encoding editors
                        encodingProperty = m_helper.GetProperty(Consts.JsonEncodingCodePageProperty);
                        if (encodingProperty != null)
                        {
                            encodingProperty.UITypeEditor = Utils.GetEncodingEditor();
                            encodingProperty.TypeConverter = Utils.GetEncodingConverter();
                        }
                        variableProperty = m_helper.GetProperty(Consts.JsonStringVariableProperty);
                        if (variableProperty != null)
                        {
                            variableProperty.Hide();
                            base.SetComponentProperty(Consts.JsonStringVariableProperty, string.Empty);
                        }
                        // Add file Connection Manager if none exists
                        if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
                        {
                            // The new connection carries the File name that AcquireConnections and
                            // Validate check for.
                            m_helper.SetRuntimeConnection(WelreRio.SqlServer.SSIS.Res.Connections.File, Res.Connections.FileConnectionDescription);
                        }
                        break;
                }
            }

            // The base call stores the new value after the rearranging above, so during the switch
            // the property still holds the old mode.
            return base.SetComponentProperty(propertyName, propertyValue);
        }

        //Input validation.
        public override DTSValidationStatus Validate()
        {
            //verify we have a license
            m_helper.VerifyLicensed();

            //let base check connections, inputs/outputs exist, is default valid for dt_str, etc
            DTSValidationStatus retVal = base.Validate();
            // A corrupt result from the base is returned at once, since the checks below assume
            // the inputs and outputs exist.
            if (retVal == DTSValidationStatus.VS_ISCORRUPT)
                return retVal;

            //No inputs allowed for JSON sources
            if (ComponentMetaData.InputCollection.Count != 0)
            {
                // Each failing check overwrites retVal with its own status, so the value returned
                // is the status of the last check that failed.
                retVal = DTSValidationStatus.VS_ISCORRUPT; //can not be configured.
            }

            //any outputs must be fully set up
            if (ComponentMetaData.OutputCollection.Count < 2)
            {
                bool cancel;
                // The argument 2 is the number of outputs required: the parsed main output and the
                // complete-JSON output; the error output is not counted.
                ErrorSupport.FireErrorWithArgs(DTS_E_CUSTOMPROP_REQUIREDCOUNT, out cancel, 2);
                retVal = DTSValidationStatus.VS_ISCORRUPT;
            }

            //support for error rows is required
            if (!ComponentMetaData.UsesDispositions)
            {
                bool cancel;
                ErrorSupport.FireError(DTS_E_INCOMPATIBLEDISPOSITIONS, out cancel);
                retVal = DTSValidationStatus.VS_ISCORRUPT;
            }

            //check that json option and matching input are specified.
            switch (SelectedJsonInputSource)
            {
                // The variable name is all that can be checked here, because its content is read
                // only during execution.
                case JsonContentSource.Variable:
                    if (string.IsNullOrEmpty(GetPropertyJsonStringVariable()))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(DTS_E_PROPERTYEMPTYFMT, out cancel, Res.JsonSource.JsonStringVariableNotSelected);
                        retVal = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                    break;
                // With no JsonFile property, the path comes from the runtime connection through
                // m_filePath; with it, from the property text.
                case JsonContentSource.File:
                    var jsonFileProperty = m_helper.GetProperty(Consts.JsonFileProperty);
                    if (jsonFileProperty == null)
                    {
                        // A File connection names one path that has to exist; any other connection
                        // holds a pattern that is expanded and checked file by file.
                        if (ComponentMetaData.RuntimeConnectionCollection[0].Name == Res.Connections.File)
                        {
                            // Check if file specified in connection manager exists
                            if (!File.Exists(m_filePath))
                            {
                                bool cancel;
                                ErrorSupport.FireErrorWithArgs(DTS_E_PROPERTYEMPTYFMT, out cancel, string.Format(Res.Common.ConnectionFileNotExist_1P, m_filePath));
                                retVal = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                            }
                        }
                        else
                        {
                            // For a MultiFile connection an empty or whitespace path means no
                            // files were selected.
                            if (string.IsNullOrWhiteSpace(m_filePath))
                            {
                                bool cancel;
                                ErrorSupport.FireErrorWithArgs(DTS_E_PROPERTYEMPTYFMT, out cancel, Res.DataFileSource.MultiFileNoFiles);
                                retVal = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                            }
                            else
                            {
                                bool filesFound = false;
                                // Each expanded entry is checked on disk, and filesFound records
                                // whether the pattern matched at least one entry.
                                foreach (string file in BaseFileHelper.GetAllFiles(m_filePath))
                                {
                                    filesFound = true;
                                    // Check if file specified in connection manager exists
                                    if (!File.Exists(file))
                                    {
                                        bool cancel;
                                        ErrorSupport.FireErrorWithArgs(DTS_E_PROPERTYEMPTYFMT, out cancel, string.Format(Res.Common.ConnectionFileNotExist_1P, file));
                                        retVal = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                                    }
                                }
                                // A pattern that expands to nothing is reported separately with
                                // the pattern text, because the loop above had nothing to report.
                                if (!filesFound)
                                {
                                    bool cancel;
                                    ErrorSupport.FireErrorWithArgs(DTS_E_PROPERTYEMPTYFMT, out cancel, string.Format(Res.Common.WildcardNoMatch_1P, m_filePath));
                                    retVal = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The property value is trimmed first, so a value made only of spaces
                        // counts as not specified.
                        string fileName = jsonFileProperty.Value.ToString().Trim();
                        if (string.IsNullOrEmpty(fileName))
                        {
                            bool cancel;
                            ErrorSupport.FireErrorWithArgs(DTS_E_PROPERTYEMPTYFMT, out cancel, Res.JsonSource.JsonFileNotSpecified);
                            retVal = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                        }
                        else if (Utils.IsWildcard(fileName))
                        {
                            // Wildcard names are expanded like a MultiFile connection; a plain
                            // name is checked with File.Exists in the branch below.
                            bool filesFound = false;
                            foreach (string file in BaseFileHelper.GetAllFiles(fileName))
                            {
                                filesFound = true;
                                // Check if files specified in property exists
                                if (!File.Exists(file))
                                {
                                    bool cancel;
                                    ErrorSupport.FireErrorWithArgs(DTS_E_PROPERTYEMPTYFMT, out cancel, string.Format(Res.Common.ConnectionFileNotExist_1P, file));
                                    retVal = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                                }
                            }
                            if (!filesFound)
                            {
                                bool cancel;
                                ErrorSupport.FireErrorWithArgs(DTS_E_PROPERTYEMPTYFMT, out cancel, string.Format(Res.Common.WildcardNoMatch_1P, fileName));
                                retVal = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                            }
                        }
                        else if (!File.Exists(fileName))
                        {
                            bool cancel;
                            ErrorSupport.FireErrorWithArgs(DTS_E_PROPERTYEMPTYFMT, out cancel, string.Format(Res.Common.ConnectionFileNotExist_1P, fileName));
                            retVal = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                        }
                    }
                    break;
                case JsonContentSource.Direct:
                    // Direct mode requires the inline JSON text to be non-empty.
                    if (string.IsNullOrEmpty(GetPropertyJsonString()))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(DTS_E_PROPERTYEMPTYFMT, out cancel, Res.JsonSource.JsonStringNotSpecified);
                        retVal = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                    break;
            }

            //Check JSON schema
            string errorMessage;
            // The schema check uses the inline JSON string whatever the source mode is, because
            // ReinitializeMetaData derives all output columns from that string.
            if (!m_jsonFileHelper.IsSchemaValid(GetPropertyJsonString(), out errorMessage))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(DTS_E_PROPERTYEMPTYFMT, out cancel, errorMessage);
                retVal = DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            // Returns VS_ISVALID from the base unless a check above replaced it.
            return retVal;
        }
        #endregion

        /// <summary>
        /// Rebuilds every output and its columns from the inline JSON string, used as a sample of
        /// the data's shape.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();
            string jsonText = GetPropertyJsonString();

            // An empty string is an error only in Direct mode; in the other modes it goes on to
            // the schema check, which decides whether it is acceptable.
            if (string.IsNullOrEmpty(jsonText) && SelectedJsonInputSource == JsonContentSource.Direct)
            {
                throw new PipelineComponentHResultException(Res.JsonSource.JsonStringNotSpecified, HR.DTS_E_PROCINPUTFAILED);
            }

            //Check JSON schema
            string errorMessage;
            // An invalid schema stops the rebuild before any output is changed.
            if (!m_jsonFileHelper.IsSchemaValid(jsonText, out errorMessage))
            {
                throw new PipelineComponentHResultException(errorMessage, HR.DTS_E_PROCINPUTFAILED);
            }

            // Create default output columns (if any)
            OrderedDictionary arrayColumnsOutputMapping = new OrderedDictionary();
            // Keys are output names in insertion order and values are their column lists; the
            // second dictionary collects the array path behind each renamed array output.
            Dictionary<string, string> renamedArrayOutputsPathMapping = new Dictionary<string, string>();

            // Schema nodes describe the columns at the top level and the nested arrays that become
            // child outputs.
            List<SchemaNode> arrayNodes = m_jsonFileHelper.ExtractSchemaNodes(jsonText);
            // The same schemaColumns list is registered for both the main and the error output, so
            // the error output mirrors the main columns.
            ArrayList schemaColumns = new ArrayList(BaseFileHelper.GetMetadataFromSchemaNodes(arrayNodes));

            // Main, complete-JSON and error outputs are added first, so those keys come ahead of
            // the array outputs that PrepareChildOutputsColumns appends.
            arrayColumnsOutputMapping[MainOutput.Name] = schemaColumns;
            arrayColumnsOutputMapping[Res.JsonSource.CompleteJsonOutputName] = m_arrayOutputHelper.GetJsonOutputColumns();
            arrayColumnsOutputMapping[ErrorOutput.Name] = schemaColumns;

            // Adds one mapping entry per nested array, keyed under the main output name, and fills
            // renamedArrayOutputsPathMapping for array outputs whose names had to change.
            BaseFileHelper.PrepareChildOutputsColumns(arrayNodes, arrayColumnsOutputMapping, renamedArrayOutputsPathMapping, MainOutput.Name, string.Empty, true);

            // rename array outputs if needed (if they are not encoded)
            // that was done to allow reinitialization while using base component class capabilities while {arrayName} is not a valid output column name
            var renamedOutputs = m_arrayOutputHelper.RenameOrCreateMissingArrayOutputs(
                arrayColumnsOutputMapping.Keys.Cast<string>().ToList(), ComponentMetaData.OutputCollection);

            // store array paths
            m_arrayOutputHelper.StoreOriginalArrayPathsAsCustomOutputProperty(renamedArrayOutputsPathMapping, ComponentMetaData.OutputCollection);

            // if there are any renamed outputs - they will be invalid until metadata refresh is executed on it
            // but change in validation status will cause changes in other outputs, rendering them invalid too
            // to prevent it - store renamed names in component object for future use in other tasks
            m_helper.RenamedOutputs = renamedOutputs;
            
            // refresh metadata recreating columns and outputs that are missing
            m_helper.RefreshOutputColumns(arrayColumnsOutputMapping, false, false);
        }

        // Indicates to the component that execution is beginning. The component can pump input, pump output or if its a transform or destination do both. 
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            //always notify base first
            base.PrimeOutput(outputs, outputIDs, buffers);

            // Every failure during execution goes to HandleFatalPrimeOutputError in the catch
            // below.
            try
            {
                //get a culture for parsing output
                m_defaultCulture = CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID);

                //Note: need to call this after base.PrimeOutput(..) to get column lists populated
                Hashtable columnIndexes = m_helper.GetOutputColumnsIndex();

                //setup the error output helper
                IDTSOutput100 errorOutputNativeBuffer = ErrorOutput;
                // Array.IndexOf finds the buffer position of each output in the arrays the
                // pipeline passes in, which need not follow the order of the output collection.
                int errorOutputID = Array.IndexOf<int>(outputIDs, errorOutputNativeBuffer.ID);
                // An output with nothing attached downstream has no buffer to write to, so it gets
                // null here and is skipped later.
                PipelineBuffer errorOutputBuffer = errorOutputNativeBuffer.IsAttached ? buffers[errorOutputID] : null;
                // Error rows can be redirected only when the error output is attached; otherwise
                // conversion errors become warnings in the loop below.
                ErrorOutputHelper errorOutputHelper = errorOutputBuffer != null ?
                    new ErrorOutputHelper(errorOutputNativeBuffer, errorOutputBuffer, this, m_helper) : null;

                // Hook JSON output
                IDTSOutput100 jsonOutputNativeBuffer = CompleteJsonOutput;
                int jsonOutputID = Array.IndexOf<int>(outputIDs, jsonOutputNativeBuffer.ID);
                PipelineBuffer jsonOutputBuffer = jsonOutputNativeBuffer.IsAttached ? buffers[jsonOutputID] : null;
                // Looks up the buffer index of the $JSON column; the write below happens only when
                // this index is 0 or more and the output has a buffer.
                int jsonColumBufferIndex = m_helper.GetColumnBufferIndex(jsonOutputNativeBuffer.Buffer, jsonOutputNativeBuffer, Consts.CompleteJsonObjectColumnName);

                // Hook main output
                IDTSOutput100 mainOutputNativeBuffer = MainOutput;
                int mainOutputID = Array.IndexOf<int>(outputIDs, mainOutputNativeBuffer.ID);
                // The main buffer can be null; the processor built below receives it together with
                // the column index map for the main output.
                PipelineBuffer mainOutputBuffer = mainOutputNativeBuffer.IsAttached ? buffers[mainOutputID] : null;

                // Hook array outputs
                BsonOutputProcessor mainBsonOutputProcessor = new BsonOutputProcessor(
                    mainOutputNativeBuffer, mainOutputBuffer, (Hashtable)columnIndexes[mainOutputNativeBuffer.Name], ConvertFromMongoDbValue);
                // These three outputs are excluded when searching for array outputs, so every
                // other attached output is treated as an array output.
                var outputIdsToIgnore = new List<int> { mainOutputNativeBuffer.ID, jsonOutputNativeBuffer.ID, errorOutputNativeBuffer.ID };
                // get all attached outputs that represent arrays
                // Besides getting array outputs here - the output names are validated, so arrayOutput.Name can be used assuming it's the correct Output name in the next code lines 
                var arrayOutputs = ArrayOutput.GetOutputsForArrays(
                    outputIDs, buffers, outputIdsToIgnore, ComponentMetaData.OutputCollection, Consts.JsonSourceProperty, Consts.JsonStringVariableProperty);
                // prepare processors for detected array outputs
                var arrayBsonOutputProcessors = BsonOutputProcessor.PrepareArrayOutputProcessors(
                    outputIDs, buffers, outputIdsToIgnore, columnIndexes, ConvertFromMongoDbValue, arrayOutputs, Consts.JsonSourceProperty);

                // The flat list holds the main processor followed by every array processor, for
                // the setup loops below.
                List<BsonOutputProcessor> bsonOutputProcessors = new List<BsonOutputProcessor> { mainBsonOutputProcessor };
                bsonOutputProcessors.AddRange(arrayBsonOutputProcessors);

                // The builder arranges array processors by array path, and each first-level node
                // becomes a child of the main processor, so one OutputRecordWithChildren call
                // reaches every array output.
                BsonOutputProcessorBuilder builder = new BsonOutputProcessorBuilder(arrayBsonOutputProcessors);
                // combine array processors together by array path
                foreach (BsonOutputProcessorNode rootChild in builder.FirstLevelNodes)
                {
                    mainBsonOutputProcessor.AddChildReference(rootChild.Processor);

                    //find all childern of first level and add them
                    BsonOutputProcessorNode.AddChildrenReferencesRecursive(rootChild);
                }

                // create a list column per array processors to which columns in data belong
                var arraysGrouppedColumns = m_arrayOutputHelper.GroupColumnsByArrayPrefix(columnIndexes);

                // Each processor takes the group of used columns whose prefix matches its own; a
                // processor with no matching group keeps its default.
                foreach (BsonOutputProcessor bsonOutputProcessor in bsonOutputProcessors)
                {
                    List<string> currentArrayUsedColumns;
                    if (arraysGrouppedColumns.TryGetValue(bsonOutputProcessor.OwnColumnNamesPrefix, out currentArrayUsedColumns))
                    {
                        bsonOutputProcessor.UsedColumnsOwnLevel = currentArrayUsedColumns;
                    }
                }

                // Prepare data cache container
                var dataCache = new Dictionary<string, object>();
                // All processors share one cache dictionary, so values stored while writing a
                // document are visible to every output and to error registration.
                foreach (BsonOutputProcessor bsonOutputProcessor in bsonOutputProcessors)
                {
                    bsonOutputProcessor.DataCache = dataCache;
                }

                // Process BSON documents
                foreach (BsonDocument bsonDocument in EnumerateInputBsonDocuments())
                {
                    // Counts each parsed document once, whether or not it is written to any
                    // output.
                    IncrementRowsRead(1);

                    //populate whole json cache
                    if (jsonOutputBuffer != null && jsonColumBufferIndex >= 0)
                    {
                        // The complete-JSON output gets one row per document, independent of
                        // whether the parsed outputs succeed.
                        PrepareCompleteJsonOutput(jsonOutputBuffer, jsonColumBufferIndex, bsonDocument);
                    }

                    //populate whole data cache
                    if (bsonOutputProcessors.Any(a => a.IsAttached))
                    {
                        // Parsing into outputs is skipped when no processor is attached, which
                        // leaves only the complete-JSON output in use.
                        try
                        {
                            mainBsonOutputProcessor.OutputRecordWithChildren(bsonDocument);
                        }
                        catch (OutputWriteException ex)
                        {
                            IDTSOutputColumn100 erroneousColumn = ex.OutputColumn;
                            // The helper returns the error code for the failing column, which goes
                            // with the redirected row.
                            int errorCode = m_helper.HandleOutputColumnError(erroneousColumn, ex);
                            // register error for errors happened (currenly just in the main output, as we can't assign arbitrary row to other output
                            if (errorOutputHelper != null)
                            {
                                // we don't cache error rows, so we need possibility to register the same data row for all array outputs
                                errorOutputHelper.RegisterError(ex, errorCode, erroneousColumn.ID, mainBsonOutputProcessor.DataCache, ConvertFromMongoDbValue);
                            }
                            else
                            {
                                // fire a warning if error occured and there is no redirect enabled
                                ErrorSupport.FireWarningWithArgs(
                                    (int)HR.DTS_E_COLUMNCONVERTFAILED, ex.Message);
                            }
                        }
                        finally
                        {
                            // The cache holds data for a single document, and clearing it in
                            // finally keeps values from spilling into the next document, whether
                            // the write succeeded or threw.
                            mainBsonOutputProcessor.DataCache.Clear();
                        }
                    }
                }

                //close PipelineBuffers
                foreach (var outputBuffer in buffers)
                {
                    // Every buffer passed in is closed, including those of outputs that received
                    // no rows, so downstream components see the end of data.
                    outputBuffer.SetEndOfRowset();
                }

            }
            catch (Exception ex)
            {
                m_helper.HandleFatalPrimeOutputError(ex);
            }
        }

        #region Unsupported Operations
        /// <summary>
        /// The output set is fixed by ProvideComponentProperties and ReinitializeMetaData, so
        /// adding or removing inputs and outputs by hand is refused with an error event and an
        /// HRESULT exception.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(DTS_E_CANTADDINPUT, out cancel);
            throw new PipelineComponentHResultException(HR.DTS_E_CANTADDINPUT);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(DTS_E_CANTDELETEINPUT, out cancel);
            throw new PipelineComponentHResultException(HR.DTS_E_CANTDELETEINPUT);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(DTS_E_CANTADDOUTPUT, out cancel);
            throw new PipelineComponentHResultException(HR.DTS_E_CANTADDOUTPUT);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(DTS_E_CANTDELETEOUTPUT, out cancel);
            throw new PipelineComponentHResultException(HR.DTS_E_CANTDELETEOUTPUT);
        }

        /// <summary>
        /// Only the outputs-changed code has a description; any other code returns null.
        /// </summary>
        public override string DescribeRedirectedErrorCode(int iErrorCode)
        {
            string errorDescription = null;
            if (iErrorCode == HR.DTS_S_OUTPUTSCHANGED)
            {
                errorDescription = ComponentMetaData.GetErrorDescription(iErrorCode);
            }

            return errorDescription;
        }

        /// <summary>
        /// Lets the user change the type, length, precision, scale and code page of an output
        /// column, applied to the column as given.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID
                                                                , int outputColumnID
                                                                , DataType dataType
                                                                , int length
                                                                , int precision
                                                                , int scale
                                                                , int codePage)
        {
            ComponentMetaData.OutputCollection.GetObjectByID(outputID)
                     .OutputColumnCollection.GetObjectByID(outputColumnID)
                     .SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }
        #endregion Unsupported Operations

        #region methods for Execution

        /// <summary>
        /// Returns stream instance to enumerate BSON documents according to component properties.
        /// </summary>
        private IEnumerable<BsonDocument> EnumerateInputBsonDocuments()
        {
            // Specify source of the JSON data
            bool fUsesExternalJson = SelectedJsonInputSource == JsonContentSource.Variable;
            // In Variable mode the variable may hold a collection; when it yields an enumerable,
            // that enumerable takes priority over any path.
            IEnumerable multipleFilesEnumeration = null;
            if (fUsesExternalJson)
            {
                multipleFilesEnumeration = m_helper.GetEnumerableVariable(GetPropertyJsonStringVariable());
            }

            if (multipleFilesEnumeration == null)
            {
                // The connection path is tried next; for a MultiFile pattern this is expected to
                // give the list of matching files.
                multipleFilesEnumeration = BaseFileHelper.GetEnumerableMultipleFiles(m_filePath);
            }

            //retest each exec just incase user hits close propertiesd windows without running validation
            IDTSCustomProperty100 prop = m_helper.GetProperty(Consts.JsonFileProperty);
            // The JsonFile property is read again here, since Validate may not have run after the
            // property was last edited.
            if (multipleFilesEnumeration == null && prop != null)
            {
                multipleFilesEnumeration = BaseFileHelper.GetEnumerableMultipleFiles(prop.Value.ToString().Trim());
            }

            if (multipleFilesEnumeration != null)
            {
                // Each entry is opened as a stream, and documents are read from each in turn and
                // joined into one lazy sequence.
                return Utils.EnumerateStreams(multipleFilesEnumeration).SelectMany(a => EnumerateInputBsonDocuments(a));
            }
            else
            {
                // Direct mode parses the inline string directly, with no stream and no encoding.
                if (SelectedJsonInputSource == JsonContentSource.Direct)
                    return BsonHelper.RetrieveBsonDocumentsFromString(GetPropertyJsonString());

                // A single source is then chosen: the variable name in Variable mode, otherwise
                // the JsonFile property text when it exists, otherwise the connection path.
                string jsonSrc =
                    fUsesExternalJson ? GetPropertyJsonStringVariable() :
                        prop != null ? prop.Value.ToString().Trim() : m_filePath;

                // LoadStream receives whether the source is a variable and which code page to use,
                // and the stream it returns is read by the overload below.
                Stream dataStream = m_helper.LoadStream(jsonSrc, fUsesExternalJson, GetPropertyFileEncodingCP());
                return EnumerateInputBsonDocuments(dataStream);
            }
        }

        /// <summary>
        /// Reads BSON documents from the stream, either as a whole JSON content or line by line for JSON Lines.
        /// </summary>
        private IEnumerable<BsonDocument> EnumerateInputBsonDocuments(Stream dataStream)
        {
            // Because this is an iterator, the report, the encoding lookup and the reader creation
            // run only when enumeration reaches this stream, not when the method is called.
            m_helper.ReportProcessStream(dataStream);
            // The code page comes from the EncodingCodePage property and applies to every stream
            // of this execution.
            Encoding encoding = Encoding.GetEncoding(GetPropertyFileEncodingCP());
            using (StreamReader reader = new StreamReader(dataStream, encoding))
            {
                // JSON Lines treats each physical line as its own document; the other format reads
                // the whole stream and lets BsonHelper split it into documents.
                if (GetPropertyJsonFileFormat() == JsonFileFormat.LineDelimitedJson)
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Each line is parsed on its own, so a document cannot span several lines
                        // in this format.
                        yield return BsonDocument.Parse(line);
                    }
                }
                else
                {
                    // The whole content is read into memory before parsing, so memory use grows
                    // with the size of each file.
                    foreach (BsonDocument bsonDocument in BsonHelper.RetrieveBsonDocumentsFromString(reader.ReadToEnd()))
                    {
                        yield return bsonDocument;
                    }
                }
            }
        }

        private void PrepareCompleteJsonOutput(PipelineBuffer outputBuffer, int jsonColumBufferIndex, BsonDocument bsonDocument)
        {
            // The row is added before the value is set, so if ToJson or SetString fails the row
            // stays in the buffer and an error event is fired.
            outputBuffer.AddRow();
            try
            {
                outputBuffer.SetString(jsonColumBufferIndex, bsonDocument.ToJson());
            }
            catch
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    DTS_E_PROCESSINPUTFAILED, out cancel, string.Format(Res.Common.FailedSetField_1P, Consts.CompleteJsonObjectColumnName));
            }
        }

        // Convert from MongoDb values to acceptable output values
        private object ConvertFromMongoDbValue(object value, DataType dataType)
        {
            // Callers pass a BsonValue as object; the cast throws for any other type.
            var mongoDbValue = (BsonValue)value;
            // Text values are first parsed with the execution culture and fall back to the BSON
            // value's own conversion when parsing fails.
            var isString = mongoDbValue.IsString;

            switch (dataType)
            {
                // For example, under an en-US locale the string "1,234" parses to 1234, because
                // NumberStyles.Any allows thousands separators.
                case DataType.DT_I8:
                    long i8Value;
                    return isString &&
                        Int64.TryParse(value.ToString(), NumberStyles.Any, m_defaultCulture, out i8Value) ? i8Value :
                        mongoDbValue.ToInt64();
                case DataType.DT_I4:
                    int i4Value;
                    return isString &&
                        Int32.TryParse(value.ToString(), NumberStyles.Any, m_defaultCulture, out i4Value) ? i4Value :
                        mongoDbValue.ToInt32();
                // Boolean.TryParse takes no culture, so only true and false, in any letter case,
                // are accepted from text.
                case DataType.DT_BOOL:
                    bool boolValue;
                    return isString && Boolean.TryParse(value.ToString(), out boolValue) ? boolValue :
                        mongoDbValue.ToBoolean();
                // Single and double columns both receive a double.
                case DataType.DT_R4:
                case DataType.DT_R8:
                    double d8Value;
                    return isString &&
                        Double.TryParse(value.ToString(), NumberStyles.Any, m_defaultCulture, out d8Value) ? d8Value :
                        mongoDbValue.ToDouble();
                // A date text that parses gives a DateTime; any other value, including a
                // non-string BSON date, is returned as its text form.
                case DataType.DT_DATE:
                case DataType.DT_DBDATE:
                case DataType.DT_DBTIMESTAMP:
                    DateTime dateValue;
                    return isString &&
                        DateTime.TryParse(value.ToString(), m_defaultCulture, DateTimeStyles.None, out dateValue) ? (object)dateValue :
                        value.ToString();
                // Binary and GUID columns read the BSON value as is, using the library's
                // AsByteArray and AsGuid accessors.
                case DataType.DT_BYTES:
                case DataType.DT_IMAGE:
                    return mongoDbValue.AsByteArray;
                case DataType.DT_GUID:
                    return mongoDbValue.AsGuid;
                // Unicode text columns take BsonHelper's string form of the value.
                case DataType.DT_WSTR:
                case DataType.DT_NTEXT:
                    return BsonHelper.GetValueAsString(mongoDbValue);
                default:
                    // ObjectIds, strings, symbols, arrays and documents are expected to end up as
                    // text; any other BSON type raises a warning with the BSON type and the target
                    // type, then is converted the same way.
                    if (!mongoDbValue.IsObjectId && !mongoDbValue.IsString && !mongoDbValue.IsBsonSymbol && !mongoDbValue.IsBsonArray && !mongoDbValue.IsBsonDocument)
                    {
                        m_helper.FireWarning(Res.JsonSource.UnexpectedDataTypeWarning_2P, mongoDbValue.BsonType, dataType);
                    }
                    return BsonHelper.GetValueAsString(mongoDbValue);
            }
        }
        #endregion

        #region helper methods
        #region property read helper methods
        /// <summary>
        /// Reads the mode from the Source property on each access, so a change through
        /// SetComponentProperty applies at once.
        /// </summary>
        private JsonContentSource SelectedJsonInputSource
        {
            get
            {
                return (JsonContentSource)m_helper.GetProperty(Consts.JsonSourceProperty).Value;
            }
        }
        /// <summary>
        /// Returns the code page set on the EncodingCodePage property; after Initialize, older
        /// packages have this name too.
        /// </summary>
        private int GetPropertyFileEncodingCP()
        {
            return (int)m_helper.GetProperty(Consts.JsonEncodingCodePageProperty).Value;
        }
        /// <summary>
        /// JsonFileFormat exists on older packages only after Initialize has added it.
        /// </summary>
        private JsonFileFormat GetPropertyJsonFileFormat()
        {
            return (JsonFileFormat)m_helper.GetProperty(Consts.JsonFileFormat).Value;
        }
        private string GetPropertyJsonStringVariable()
        {
            return m_helper.GetPropertyAsString(Consts.JsonStringVariableProperty);
        }
        /// <summary>
        /// The inline JSON is read through the invariant-culture helper; this string also supplies
        /// the schema for the output columns.
        /// </summary>
        private string GetPropertyJsonString()
        {
            return m_helper.GetPropertyAsStringInvariant(Consts.JsonStringProperty);
        }
        /// <summary>
        /// Get output for BSON/JSON parsed Data
        /// </summary>
        private IDTSOutput100 MainOutput
        {
            get
            {
                // The helper selects the output by its error flag: false here for the parsed main
                // output, true for the error output.
                return m_helper.GetOutput(false);
            }
        }
        /// <summary>
        /// Get output for raw BSON/JSON
        /// </summary>
        private IDTSOutput100 CompleteJsonOutput
        {
            get
            {
                // Found by name, so it returns null if that output has been renamed or removed.
                return ComponentMetaData.OutputCollection.Cast<IDTSOutput100>().FirstOrDefault(a => a.Name == Res.JsonSource.CompleteJsonOutputName);
            }
        }
        private IDTSOutput100 ErrorOutput
        {
            get
            {
                // Returns the error output added in ProvideComponentProperties.
                return m_helper.GetOutput(true);
            }
        }
        #endregion property read helper methods
        #endregion helper methods

        #region static properties
        /// <summary>
        /// Hidden from the property grid; these are the static members that the LocalizationType
        /// attribute refers to for the designer's text.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription { get { return Res.JsonSource.Description; } }
        [Browsable(false)]
        public static string ComponentDisplayName { get { return Res.JsonSource.DisplayName; } }
        #endregion static properties

        #region Helper classes

        /// <summary>
        /// Property names are the keys under which values are stored with the package, so changing
        /// one stops older packages from finding their values.
        /// </summary>
        internal static class Consts
        {
            public const string JsonSourceProperty = "Source";
            public const string JsonFileProperty = "JsonFile";
            /// <summary>
            /// The older name of the code page property; Initialize renames any property found
            /// under it to EncodingCodePage.
            /// </summary>
            public const string JsonFileEncodingCodePageProperty = "JsonFileEncodingCodePage";
            public const string JsonEncodingCodePageProperty = "EncodingCodePage";
            public const string JsonFileFormat = "JsonFileFormat";
            public const string JsonStringVariableProperty = "JsonStringVariable";
            public const string JsonStringProperty = "JsonString";
            /// <summary>
            /// Column name used for the whole document on the complete-JSON output.
            /// </summary>
            public const string CompleteJsonObjectColumnName = "$JSON";

            /// <summary>
            /// 65001 is the Windows code page number for UTF-8, the default for new components.
            /// </summary>
            public const int JsonEncodingCodePage = 65001; //encoding to use for JSON
        }

        /// <summary>
        /// The stored property value is this enum, so the member order sets the persisted numbers
        /// 0, 1 and 2.
        /// </summary>
        public enum JsonContentSource
        {
            Direct,
            Variable,
            File
        }

        /// <summary>
        /// The Description attributes hold the display text JSON and JSON Lines for each format.
        /// </summary>
        public enum JsonFileFormat
        {
            [Description("JSON")]
            Json,
            [Description("JSON Lines")]
            LineDelimitedJson
        }

        #endregion Helper classes
    }
}
