/*
 * Wraps the native SSIS data flow pipeline in a COM-visible task. The task adds three things to
 * the pipeline: an embedded script task, a list of dynamically configured components and an
 * optional link to an external data flow file. Nearly every pipeline, internal-properties and
 * error-info member forwards to one MainPipeClass instance created in the constructor, through
 * interface views cast from it. Saving writes the pipeline XML first, then the script task and the
 * serialized dynamic-component list; loading reads either the linked file or the embedded
 * elements. The code relies on InitializeTask, then Validate, then Execute: Validate prepares the
 * script object that Execute needs before it runs the script ahead of the native pipeline. Static
 * registration hooks write and remove the COM and SSIS registry keys for the class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.MSXML6;
using Microsoft.Win32;
using DtsConvert = Microsoft.SqlServer.Dts.Runtime.DtsConvert;
using ManagedWrapper = Microsoft.SqlServer.Dts.Runtime.ManagedWrapper;

namespace WelreRio.SqlServer.SSIS
{
    [ComVisible(true)]
    [ProgId("WelreRio.SqlServer.SSIS.DataFlowTaskPlus12")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Guid("F7FF9455-8189-4BCD-AC47-7BF85678D0B3")]
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus, IDTSTaskInit100, IDTSComponentPersist100, IDTSTask100, MainPipe, IDTSPipeline100, IDTSObjectModel100, IDTSHasInternalProperties100, ISupportErrorInfo
    {
        static DataFlowTaskPlus()
        {
            // Evaluated once per process and cached in a static readonly field; Validate reads it
            // to skip the dynamic-component thunk setup while hosted in the designer.
            isRunningInDesignMode = Utils.IsRunningInDesignMode();
            string clsid = string.Empty;
            DataFlowTaskPlus.DynamicComponent.GetClsidType(clsid);
        }

        /// <summary>
        /// Set by Validate only when script validation succeeds and a script is loaded. Execute
        /// runs the script task only while this is non-null and always clears it in its finally
        /// block, so each Execute that should run the script needs a successful Validate before it.
        /// </summary>
        object scriptMacro;
        // the designer's component host: DynamicSetup looks up its column-added handler on it; the runtime leaves it unset
        internal object COM_dts;
        /// <summary>
        /// Stored by InitializeTask; Validate hands these connections, not its own parameter, to
        /// DataFlowSetup.
        /// </summary>
        IDTSConnections100 connections;
        IDTSVariableDispenser100 variableDispenser;

        /// <summary>
        /// Interface views of the single MainPipeClass created in the constructor. They are
        /// assigned with "as", so a view stays null if the native object lacks that interface, and
        /// every member that forwards through it would then throw NullReferenceException.
        /// </summary>
        readonly IDTSTaskInit100 ufTaskInit;
        readonly IDTSComponentPersist100 ufPersist;
        readonly IDTSTask100 ufTask;
        readonly IDTSHasInternalProperties100 ufInternal;
        readonly ISupportErrorInfo ufError;
        readonly MainPipe ufMainPipe;

        /// <summary>
        /// Loaded and saved together with the pipeline XML, and driven through a fresh
        /// ManagedWrapper in InitializeTask, Validate and Execute.
        /// </summary>
        public ScriptTaskPlus ScriptTask = new ScriptTaskPlus();

        string dataFlowLink = string.Empty;
        /// <summary>
        /// Starts as an empty array, and the DynamicComponents setter replaces null with an empty
        /// array. This keeps Execute, Validate and TrackMetaData free to read Length and iterate
        /// without null checks.
        /// </summary>
        DynamicComponentProperties[] dynamicComponents = new DynamicComponentProperties[0];

        [Description("Link to shared data flow task.")]
        public string DataFlowLink
        {
            get
            {
                return dataFlowLink;
            }
            set
            {
                dataFlowLink = value;
            }
        }

        [Description("Dynamic component properties.")]
        public object DynamicComponents
        {
            get
            {
                return dynamicComponents;
            }
            set
            {
                if (value == null)
                    value = new DynamicComponentProperties[0];
                // The cast throws InvalidCastException for any non-null value that is not a
                // DynamicComponentProperties array, leaving the previous list in place.
                dynamicComponents = (DynamicComponentProperties[])value;
            }
        }

        readonly static bool isRunningInDesignMode;

        public DataFlowTaskPlus()
        {
            // All forwarding members share this one native pipeline, so state set through one
            // interface view is seen through the others.
            this.ufMainPipe = new MainPipeClass();
            this.ufTaskInit = this.ufMainPipe as IDTSTaskInit100;
            this.ufPersist = this.ufMainPipe as IDTSComponentPersist100;
            this.ufTask = this.ufMainPipe as IDTSTask100;
            this.ufInternal = this.ufMainPipe as IDTSHasInternalProperties100;
            this.ufError = this.ufMainPipe as ISupportErrorInfo;
        }

        #region Com registration methods

        /// <summary>
        /// Writes the SSIS task registration under the class CLSID: a display name, the
        /// CppRegistered marker, the task category, InprocServer32 and the DTSRegInfo values. The
        /// CLSID key is opened rather than created, so it must already exist when this runs.
        /// </summary>
        [ComRegisterFunction]
        internal static void RegisterServer(Type t)
        {
            // Indexing [0] relies on the class carrying a GuidAttribute, which the declaration
            // above supplies.
            GuidAttribute attr = (GuidAttribute)t.GetCustomAttributes(typeof(GuidAttribute), true)[0];
            RegistryKey key = null;
            RegistryKey keyClasses = Registry.ClassesRoot.OpenSubKey(
                DtsRuntimeRegistry.ClsidFormat(attr.Value), true);
            try
            {
                keyClasses.SetValue(null, Res.DataFlowTaskPlus.Task);
                keyClasses.CreateSubKey("CppRegistered").Close();
                key = keyClasses.OpenSubKey("Implemented Categories", true);
                key.CreateSubKey(string.Format(DtsRuntimeServerCategories.TaskSubKeyFormat, DtsRuntimeRegistry.ClsidTaskMoniker)).Close();
                key.Close();
                key = null;
                key = keyClasses.CreateSubKey("InprocServer32");
                // The default value becomes "mscoree.dll\" followed by the full path of this
                // assembly, built with invariant culture.
                key.SetValue(null, string.Format(CultureInfo.InvariantCulture, @"mscoree.dll\{0}", t.Assembly.Location));
                key.Close();
                key = null;
                key = keyClasses.CreateSubKey("DTSRegInfo");
                key.SetValue(DtsRuntimeRegKeyNames.Description, Res.DataFlowTaskPlus.ShortDescription);
                key.SetValue("ManagedAppDomain", string.Format("{0}, Version={1}, Culture={2}, PublicKeyToken={3}",
                    t.Assembly.GetName().Name,
                    DtsRuntimeRegistry.ManagedAppDomainVersionValue,
                    DtsRuntimeRegistry.ManagedAppDomainCultureValue,
                    DtsRuntimeRegistry.DllKeyString(DtsHostEntryPoint.s_DtsRuntimeEntryPointHost)));
                // Joins the task name, the task category GUID and the digit 0 with "!" separators.
                key.SetValue("DTSRegParameter", Res.DataFlowTaskPlus.Task + "!" + DtsRuntimeServerCategories.Guid + "!" + 0);
                key.SetValue("ManagedClassAccess", "AllAccess");
                key.SetValue("ManagedClassLoading", "FromAnyLocation");
                key.Close();
                // Each key is nulled right after closing so the finally block never closes the
                // same handle twice; if a step throws, the finally block closes whichever key was
                // still open.
                key = null;
            }
            finally
            {
                keyClasses.Close();
                if (key != null)
                    key.Close();
            }
        }

        /// <summary>
        /// Removes the four subkeys RegisterServer adds but leaves the CLSID key and its default
        /// value. DeleteSubKey throws when a subkey is missing or still has children, so running
        /// this twice or after a partial registration fails at the first such key.
        /// </summary>
        [ComUnregisterFunction]
        internal static void UnregisterServer(Type t)
        {
            GuidAttribute attr = (GuidAttribute)t.GetCustomAttributes(typeof(GuidAttribute), true)[0];
            string fullKey = DtsRuntimeRegistry.ClsidFormat(attr.Value);
            Registry.ClassesRoot.DeleteSubKey(
                string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", fullKey, "CppRegistered"));

            Registry.ClassesRoot.DeleteSubKey(
                string.Format(CultureInfo.InvariantCulture, "{0}\\Implemented Categories\\{1}", fullKey, DtsRuntimeRegistry.ClsidTaskMoniker));

            Registry.ClassesRoot.DeleteSubKey(
                string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", fullKey, "InprocServer32"));

            Registry.ClassesRoot.DeleteSubKey(
                string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", fullKey, "DTSRegInfo"));
        }
        #endregion

        #region IDTSTaskInit100 Members

        /// <summary>
        /// Telemetry runs before anything else. The connections and dispenser are kept for later
        /// use, and the native pipeline is initialized before the script task.
        /// </summary>
        public void InitializeTask(
            IDTSConnections100 connections,
            IDTSVariableDispenser100 variableDispenser,
            IDTSInfoEvents100 events,
            IDTSLogging100 log,
            IDTSEventInfos100 eventInfos,
            IDTSLogEntryInfos100 logEntryInfos,
            IDTSObjectReferenceTracker100 refTracker)
        {
            Telemetry.LoadLicenseeInfo(variableDispenser);
            Telemetry.TrackEvent("Init-Task", getTelemetryProperties(), null);

            this.connections = connections;
            this.variableDispenser = variableDispenser;

            this.ufTaskInit.InitializeTask(
                connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            // The script task is initialized through a managed wrapper. A do-nothing breakpoint
            // manager is attached before InitializeTask, so the wrapped task has a breakpoint
            // manager available from initialization onward.
            ManagedWrapper wrapper = new ManagedWrapper();
            wrapper.WrappedTask = ScriptTask;
            IDTSBreakpointManager100 bm = new DummyBreakpointManager();
            wrapper.AcceptBreakpointManager(bm);
            wrapper.InitializeTask(
                connections,
                variableDispenser,
                events,
                log,
                eventInfos,
                logEntryInfos,
                refTracker);
        }

        #endregion

        #region IDTSComponentPersist100 Members

        public void LoadFromXML(object pRootElement, IDTSInfoEvents100 pEvents)
        {
            try
            {
                // Cleared first so a link from a previous load cannot survive when this element
                // carries no DLoad attribute.
                DataFlowLink = string.Empty;

                IXMLDOMElement rootElement = (IXMLDOMElement)pRootElement;

                object attrValue;

                attrValue = rootElement.getAttribute("DLoad");
                // An absent attribute comes back as DBNull. A link naming a file that does not
                // exist is dropped, and loading falls back to the embedded content.
                if (!(attrValue is System.DBNull))
                {
                    DataFlowLink = (string)attrValue;
                    if (!File.Exists(DataFlowLink))
                        DataFlowLink = string.Empty;
                }

                if (!string.IsNullOrEmpty(DataFlowLink))
                {
                    // In the linked branch the DynamicComponents element is not read, so the
                    // dynamic-component list keeps whatever value it held before this call.
                    LoadFromLink(rootElement, pEvents);
                }
                else
                {
                    // The native pipeline reads its part of the element first; the SCRIPTTASK and
                    // DynamicComponents children are then copied into System.Xml documents for the
                    // managed loaders.
                    GetComponentPersistor().LoadFromXML(pRootElement, pEvents);

                    XmlDocument document = null;

                    IXMLDOMNode scriptTaskNode = rootElement.selectSingleNode("SCRIPTTASK");
                    if (scriptTaskNode != null)
                    {
                        ReverseInfoEventSink wrapperSink = new ReverseInfoEventSink(pEvents);
                        document = Utils.LoadXmlDocSafe(scriptTaskNode.xml);
                        ScriptTask.LoadFromXML(document.DocumentElement, wrapperSink);
                    }

                    IXMLDOMNode dynamicComponentsNode = rootElement.selectSingleNode("DynamicComponents");
                    if (dynamicComponentsNode != null)
                    {
                        document = Utils.LoadXmlDocSafe(dynamicComponentsNode.xml);
                        // Deserialization yields the array stored by SaveToXML; a null result
                        // becomes an empty array through the property setter.
                        DynamicComponents = (DynamicComponentProperties[])Utils.DeserializeObject(
                            document,
                            typeof(DynamicComponentProperties[]));
                    }
                }
            }
            catch (Exception ex)
            {
                // Every load failure, including a failure from the linked file, is swallowed and
                // reported as one error event; with no event sink it is dropped silently and the
                // task keeps whatever state was loaded before the failure.
                if (pEvents != null)
                {
                    bool fireAgain = false;
                    pEvents.FireError(
                        6,
                        null,
                        string.Format(Res.DataFlowTaskPlus.LoadFromXMLException_1P, ex.Message),
                        string.Empty,
                        0,
                        out fireAgain);
                }
            }
        }

        public void SaveToXML(object pDoc, IDTSInfoEvents100 pEvents)
        {
            // A null custom tag makes the private overload let the native pipeline write its XML
            // before the extra content is added.
            SaveToXML(pDoc, null, pEvents);
        }

        #endregion

        #region IDTSTask100 Members

        public DTSExecResult Execute(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, object transaction)
        {
            // Runs outside the try block, so an exception while collecting telemetry propagates to
            // the caller instead of being reported as a Failure result.
            TrackMetaData();

            DTSExecResult result = DTSExecResult.Success;

            DynamicSetup dynamicComponentsHandle = null;
            try
            {
                if (scriptMacro != null)
                {
                    // The dispenser is re-obtained from its COM IUnknown before it is handed to
                    // the managed wrapper.
                    var vd = (IDTSVariableDispenser100)Marshal.GetObjectForIUnknown(Marshal.GetIUnknownForObject(variableDispenser));
                    var wrapper = new ManagedWrapper();
                    wrapper.WrappedTask = ScriptTask;
                    wrapper.Execute(connections, vd, events, log, transaction);
                    scriptMacro = ScriptTask.ScriptingEngine.ScriptMacro;
                }
                // DynamicSetup.Setup runs after the script so the script's effects precede
                // component configuration, and before the native Execute so the pipeline sees the
                // configured components.
                if (dynamicComponents.Length > 0)
                {
                    dynamicComponentsHandle = new DynamicSetup(
                        this,
                        connections,
                        variableDispenser,
                        events,
                        log);
                    dynamicComponentsHandle.Setup();
                }
                // A licence check failure throws into the catch below, so the native pipeline does
                // not run and the result is Failure.
                License.Check(Res.DataFlowTaskPlus.Task, null);
                result = this.ufTask.Execute(connections, variableDispenser, events, log, transaction);
            }
            catch (Exception ex)
            {
                FireError(events, Utils.GetExceptionMessage(ex, null));
                result = DTSExecResult.Failure;
            }
            finally
            {
                // Disposal runs even after a failure. If Dispose throws, the error is reported and
                // the result becomes Failure even when the pipeline itself succeeded.
                if (dynamicComponentsHandle != null)
                {
                    try
                    {
                        dynamicComponentsHandle.Dispose();
                    }
                    catch (Exception exHandle)
                    {
                        FireError(events, Utils.GetExceptionMessage(exHandle, null));
                        result = DTSExecResult.Failure;
                    }
                }
                scriptMacro = null;
            }
            return result;
        }

        /// <summary>
        /// Sends one "Execute" telemetry event describing the dynamic components. For example,
        /// entries whose metadata are two source adapters and one destination adapter give Sources
        /// 2, Transforms 0, Destinations 1, and a Components value of their three identification
        /// strings joined by commas.
        /// </summary>
        void TrackMetaData()
        {
            List<string> serverVersions = new List<string>();

            int sourceCount = 0;
            int transformCount = 0;
            int destinationCount = 0;

            foreach (DynamicComponentProperties properties in dynamicComponents)
            {
                // The cast assumes every entry holds an integer component ID (the key the editor
                // writes and DynamicComponent.Create reads); any other value throws and fails
                // Execute before its try block.
                IDTSComponentMetaData100 md = (IDTSComponentMetaData100)Utils.GetObjectByID(
                    ComponentMetaDataCollection, (int)properties[DynamicComponent.Consts.ID]);
                if (md != null)
                {
                    // Masking with OT_DATAFLOW_COMPONENT reduces the object type to its component
                    // kind. A kind matching none of the three cases is not counted, but its
                    // identification string is still listed.
                    switch (md.ObjectType & DTSObjectType.OT_DATAFLOW_COMPONENT)
                    {
                        case DTSObjectType.OT_SOURCE_ADAPTER:
                            sourceCount++;
                            break;
                        case DTSObjectType.OT_TRANSFORM_ADAPTER:
                            transformCount++;
                            break;
                        case DTSObjectType.OT_DESTINATION_ADAPTER:
                            destinationCount++;
                            break;
                    }
                    // Entries whose ID resolves to no metadata are skipped entirely, so they are
                    // neither counted nor listed.
                    serverVersions.Add(md.IdentificationString);
                }
            }
            IDictionary<string, string> telemetryProperties = getTelemetryProperties();
            telemetryProperties.Add("Components", string.Join(",", serverVersions));
            Telemetry.TrackEvent(
                "Execute",
                telemetryProperties,
                new Dictionary<string, double>()
                    {
                        {
                            "Sources",
                            sourceCount
                        },
                        {
                            "Transforms",
                            transformCount
                        },
                        {
                            "Destinations",
                            destinationCount
                        }
                    });
        }

        /// <summary>
        /// Returns a new dictionary on each call, so callers such as TrackMetaData can add keys
        /// without affecting later events.
        /// </summary>
        IDictionary<string, string> getTelemetryProperties()
        {
            return new Dictionary<string, string>
            {
                { "Type", Res.DataFlowTaskPlus.Task }
            };
        }

        public object ExecutionValue
        {
            get
            {
                return this.ufTask.ExecutionValue;
            }
        }

        /// <summary>
        /// Validation runs in three stages: dynamic-component thunks (outside the designer only),
        /// then the script task, then the native pipeline. The native pipeline is validated only if
        /// the earlier stages leave the result at Success.
        /// </summary>
        public DTSExecResult Validate(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log)
        {
            DTSExecResult result = DTSExecResult.Success;

            try
            {
                if (!isRunningInDesignMode)
                {
                    if (dynamicComponents.Length > 0)
                    {
                        DynamicSetup dynamicComponentsHandle = new DynamicSetup(
                            this,
                            connections,
                            variableDispenser,
                            events,
                            log);
                        // Only the thunks are prepared here; the full Setup waits for Execute.
                        dynamicComponentsHandle.SetupThunks();
                    }
                }

                var vd = (IDTSVariableDispenser100)Marshal.GetObjectForIUnknown(Marshal.GetIUnknownForObject(variableDispenser));

                var wrapper = new ManagedWrapper();
                wrapper.WrappedTask = ScriptTask;
                result = wrapper.Validate(connections, vd, events, log);
                // The script object is created only after a successful validation of a loaded
                // script. DataFlowSetup then receives this task and a wrapper over the connections
                // stored by InitializeTask, and the object is kept for Execute to run.
                if (result == DTSExecResult.Success && ScriptTask.ScriptLoaded)
                {
                    scriptMacro = ScriptTask.GetScriptObject(null);
                    new DataFlowSetup
                    {
                        DataFlow = this,
                        Connections = DtsConvert.GetWrapper(this.connections)
                    }.Set(scriptMacro);
                }
            }
            catch (Exception ex)
            {
                // An exception in any earlier stage becomes a reported error and a Failure result,
                // which also skips the native validation below.
                FireError(events, Utils.GetExceptionMessage(ex, null));
                result = DTSExecResult.Failure;
            }
            if (result == DTSExecResult.Success)
            {
                result = this.ufTask.Validate(connections, variableDispenser, events, log);
            }
            return result;
        }

        #endregion

        #region MainPipe

        /// <summary>
        /// Every member in this region forwards directly to the native pipeline with no added
        /// logic; Events and VariableDispenser are write-only here.
        /// </summary>
        public string BLOBTempStoragePath
        {
            get
            {
                return this.ufMainPipe.BLOBTempStoragePath;
            }
            set
            {
                this.ufMainPipe.BLOBTempStoragePath = value;
            }
        }

        public IDTSBufferManager100 BufferManager
        {
            get
            {
                return this.ufMainPipe.BufferManager;
            }
        }

        public string BufferTempStoragePath
        {
            get
            {
                return this.ufMainPipe.BufferTempStoragePath;
            }
            set
            {
                this.ufMainPipe.BufferTempStoragePath = value;
            }
        }

        public int DefaultBufferMaxRows
        {
            get
            {
                return this.ufMainPipe.DefaultBufferMaxRows;
            }
            set
            {
                this.ufMainPipe.DefaultBufferMaxRows = value;
            }
        }

        public int DefaultBufferSize
        {
            get
            {
                return this.ufMainPipe.DefaultBufferSize;
            }
            set
            {
                this.ufMainPipe.DefaultBufferSize = value;
            }
        }

        public int EngineThreads
        {
            get
            {
                return this.ufMainPipe.EngineThreads;
            }
            set
            {
                this.ufMainPipe.EngineThreads = value;
            }
        }

        public IDTSComponentEvents100 Events
        {
            set
            {
                this.ufMainPipe.Events = value;
            }
        }

        public int GetNextPasteID()
        {
            return this.ufMainPipe.GetNextPasteID();
        }

        public bool RunInOptimizedMode
        {
            get
            {
                return this.ufMainPipe.RunInOptimizedMode;
            }
            set
            {
                this.ufMainPipe.RunInOptimizedMode = value;
            }
        }

        public IDTSVariableDispenser100 VariableDispenser
        {
            set
            {
                this.ufMainPipe.VariableDispenser = value;
            }
        }

        public IDTSCustomPropertyCollection100 get_PersistenceCustomPropertyCollection(DTSPersistenceFormat Format)
        {
            return this.ufMainPipe.get_PersistenceCustomPropertyCollection(Format);
        }

        public bool AutoGenerateIDForNewObjects
        {
            get
            {
                return this.ufMainPipe.AutoGenerateIDForNewObjects;
            }
            set
            {
                this.ufMainPipe.AutoGenerateIDForNewObjects = value;
            }
        }

        /// <summary>
        /// TrackMetaData resolves dynamic-component IDs against this collection.
        /// </summary>
        public IDTSComponentMetaDataCollection100 ComponentMetaDataCollection
        {
            get
            {
                return this.ufMainPipe.ComponentMetaDataCollection;
            }
        }

        public IDTSObject100 GetObjectByID(int lID)
        {
            return this.ufMainPipe.GetObjectByID(lID);
        }

        public void New()
        {
            this.ufMainPipe.New();
        }

        public IDTSPathCollection100 PathCollection
        {
            get
            {
                return this.ufMainPipe.PathCollection;
            }
        }

        public bool EnableCacheUpdate
        {
            get
            {
                return this.ufMainPipe.EnableCacheUpdate;
            }
            set
            {
                this.ufMainPipe.EnableCacheUpdate = value;
            }
        }

        public bool EnableDisconnectedColumns
        {
            get
            {
                return this.ufMainPipe.EnableDisconnectedColumns;
            }
            set
            {
                this.ufMainPipe.EnableDisconnectedColumns = value;
            }
        }

        public bool IsSavingXml
        {
            get
            {
                return this.ufMainPipe.IsSavingXml;
            }
            set
            {
                this.ufMainPipe.IsSavingXml = value;
            }
        }

        public void UpdateCacheOnInputColumns()
        {
            this.ufMainPipe.UpdateCacheOnInputColumns();
        }

        #endregion

        #region IDTSHasInternalProperties100 Members

        /// <summary>
        /// Internal properties and their version come straight from the native pipeline.
        /// </summary>
        public void GetInternalProperties(IDTSProperties100 props)
        {
            this.ufInternal.GetInternalProperties(props);
        }

        public int GetInternalPropertiesVersion()
        {
            return this.ufInternal.GetInternalPropertiesVersion();
        }

        #endregion

        #region ISupportErrorInfo Members

        /// <summary>
        /// Error-info support is answered entirely by the native pipeline.
        /// </summary>
        public int InterfaceSupportsErrorInfo(ref Guid riid)
        {
            return this.ufError.InterfaceSupportsErrorInfo(ref riid);
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Reads the linked file and applies it in the same order as embedded loading: the pipeline
        /// first, then the script task. Exceptions from reading or parsing propagate to
        /// LoadFromXML's catch.
        /// </summary>
        void LoadFromLink(IXMLDOMElement rootElement, IDTSInfoEvents100 pEvents)
        {
            XmlDocument document = new XmlDocument();
            // The reader opens the path stored in DataFlowLink, which LoadFromXML has already
            // checked exists.
            XmlTextReader reader = new XmlTextReader(DataFlowLink);
            try
            {
                // Only significant whitespace is kept. With a null XmlResolver, external DTDs and
                // entities referenced by the file are not fetched.
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                reader.XmlResolver = null;
                document.Load(reader);
            }
            finally
            {
                reader.Close();
            }

            IXMLDOMDocument domDocument = new DOMDocumentClass();
            try
            {
                // The managed document is copied into an MSXML DOM because the native persistor
                // accepts only an MSXML element.
                domDocument.loadXML(document.InnerXml);
                GetComponentPersistor().LoadFromXML(domDocument.documentElement, pEvents);
                ReverseInfoEventSink wrapperSink = null;
                // Unlike the embedded path, a null event sink stays null here instead of being
                // wrapped.
                if (pEvents != null)
                    wrapperSink = new ReverseInfoEventSink(pEvents);
                XmlNode scriptTaskNode = document.DocumentElement.SelectSingleNode("SCRIPTTASK");
                // If the file has no SCRIPTTASK element, the cast passes null to the script task
                // loader.
                ScriptTask.LoadFromXML((XmlElement)scriptTaskNode, wrapperSink);
            }
            finally
            {
                // The temporary MSXML document is released even when loading throws.
                Marshal.ReleaseComObject(domDocument);
            }
        }

        /// <summary>
        /// Returns a distinct runtime callable wrapper over the native persist interface on each
        /// call, rather than the wrapper held in the field.
        /// </summary>
        IDTSComponentPersist100 GetComponentPersistor()
        {
            return (IDTSComponentPersist100)Marshal.GetUniqueObjectForIUnknown(
                Marshal.GetIUnknownForObject(this.ufPersist));
        }

        /// <summary>
        /// A null event sink makes this a no-op, so errors in Execute and Validate then surface
        /// only through the returned result.
        /// </summary>
        void FireError(IDTSComponentEvents100 events, string message)
        {
            if (events != null)
            {
                bool fireAgain = false;
                events.FireError(5, null, message, string.Empty, 0, out fireAgain);
            }
        }

        /// <summary>
        /// Builds the saved form in layers. The native pipeline writes its XML into pDoc when no
        /// custom tag is given, and the optional DLoad link is set as an attribute. The root
        /// element is then copied into a managed document so the script task and the
        /// dynamic-component list can be added, and the result replaces pDoc's content.
        /// </summary>
        void SaveToXML(object pDoc, object customDataTag, IDTSInfoEvents100 pEvents)
        {
            if (customDataTag == null)
                GetComponentPersistor().SaveToXML(pDoc, pEvents);

            IXMLDOMDocument domDocument = (IXMLDOMDocument)pDoc;

            // The full pipeline is written even when a link is set; on load, an existing linked
            // file takes precedence over this embedded content.
            if (!string.IsNullOrEmpty(DataFlowLink))
                domDocument.documentElement.setAttribute("DLoad", DataFlowLink);

            ReverseInfoEventSink wrapperSink = new ReverseInfoEventSink(pEvents);
            DataFlowScriptDocument document = new DataFlowScriptDocument();
            document.LoadXml(domDocument.documentElement.xml);
            ScriptTask.SaveToXML(document, wrapperSink);

            XmlElement dynamicComponentsElement = document.CreateElement("DynamicComponents");
            // The serialized array is parsed inside a temporary wrapper element; its first child,
            // the array's own root, is what gets moved into the document.
            dynamicComponentsElement.InnerXml = Utils.SerializeObject(DynamicComponents, null);
            document.AppendChild(dynamicComponentsElement.FirstChild);

            // Reloading the whole managed document replaces everything the native persistor wrote
            // to pDoc with the combined result.
            domDocument.loadXML(document.OuterXml);
        }
        #endregion

        internal sealed class DynamicAdoNetDestination : DynamicDbDestination
        {
            /// <summary>
            /// An assembly-qualified type name naming the ADO.NET destination component.
            /// </summary>
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.ADONETDestination, Microsoft.SqlServer.ADONETDest";

            public DynamicAdoNetDestination(
                MainPipe dataFlow,
                IDTSConnections100 connections,
                IDTSVariableDispenser100 variables,
                IDTSComponentEvents100 events,
                IDTSLogging100 log,
                DynamicComponentProperties properties) : base(dataFlow, connections, variables, events, log, properties) { }
        }

        internal sealed partial class DynamicAdoNetSource : DynamicDbSource
        {
            /// <summary>
            /// The ADO.NET source adapter is created in-process from this assembly-qualified type
            /// name; the constructor resolves the same name again.
            /// </summary>
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.DataReaderSourceAdapter, Microsoft.SqlServer.ADONETSrc";
            readonly PipelineComponent component;

            public DynamicAdoNetSource(
                MainPipe dataFlow,
                IDTSConnections100 connections,
                IDTSVariableDispenser100 variables,
                IDTSComponentEvents100 events,
                IDTSLogging100 log,
                DynamicComponentProperties properties) : base(dataFlow, connections, variables, events, log, properties)
            {
                // Only a public parameterless instance constructor is accepted; GetConstructor
                // returns null if none exists, and the Invoke call then throws
                // NullReferenceException.
                ConstructorInfo constructorInfo = Utils.GetSsisType("Microsoft.SqlServer.Dts.Pipeline.DataReaderSourceAdapter, Microsoft.SqlServer.ADONETSrc").GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new Type[0], null);
                component = (PipelineComponent)constructorInfo.Invoke(new object[0]);

                // The new adapter receives this wrapper's component metadata, the variable
                // dispenser and the error support through Utils.SetField, by member name.
                Utils.SetField(component, "ComponentMetaData", ComponentMetaData);
                Utils.SetField(component, "VariableDispenser", variables);
                Utils.SetField(component, "ErrorSupport", ErrorSupport);
            }
        }
    }
}
