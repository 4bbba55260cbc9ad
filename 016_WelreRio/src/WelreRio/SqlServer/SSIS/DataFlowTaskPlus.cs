/*
 * Wraps a native SSIS data flow pipeline in a COM-visible task that forwards most pipeline,
 * object-model and task members to an inner MainPipeClass instance, while adding a script task and
 * a list of dynamic component properties. Loading and saving call the pipe's own persistence
 * first, then read or write the script task and dynamic components in the same XML; a linked data
 * flow file, when it exists, replaces the embedded content on load. Validate checks the script
 * task and, on success, keeps a script object that the next Execute runs and then clears. Execute
 * sets up dynamic components before the pipe runs and disposes them afterwards. The COM
 * registration functions write and remove the designer's registry entries.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.MSXML6;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Xml;
using DtsConvert = Microsoft.SqlServer.Dts.Runtime.DtsConvert;
using ManagedWrapper = Microsoft.SqlServer.Dts.Runtime.ManagedWrapper;

namespace WelreRio.SqlServer.SSIS
{
    [ProgId("WelreRio.SqlServer.SSIS.DataFlowTaskPlus13")]
    [Guid("33FE741F-703A-4087-84B0-E5F4DC8334E2")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [ComVisible(true)]
    public partial class DataFlowTaskPlus : 
        IDataFlowTaskPlus,
        IDTSTaskInit100,
        IDTSComponentPersist100,
        IDTSTask100,
        MainPipe,
        IDTSPipeline100,
        IDTSObjectModel100,
        IDTSHasInternalProperties100,
        ISupportErrorInfo,
        IDTSPipeline130,
        IDTSComponentPersist130,
        IDTSSupportTargetServerVersion130
    {
        /// <summary>
        /// This one instance is wrapped by a fresh ManagedWrapper in InitializeTask, Validate and
        /// Execute, and is loaded and saved together with the task XML.
        /// </summary>
        public ScriptTaskPlus ScriptTask = new ScriptTaskPlus();

        /// <summary>
        /// Set by Validate only when script validation succeeds and a script is loaded. Execute
        /// runs the script task only while this is non-null and clears it in its finally block, so
        /// each Execute runs the script only after its own successful Validate.
        /// </summary>
        private object scriptObject;
        /// <summary>
        /// Empty means no link. LoadFromXML resets it and keeps a path only if a file exists there.
        /// </summary>
        private string dataFlowLink = string.Empty;
        /// <summary>
        /// Starts as an empty array, and the DynamicComponents setter turns null into an empty
        /// array, so the Length checks in Execute, Validate and LogTask need no null test.
        /// </summary>
        private DynamicComponentProperties[] dynamicComponents = new DynamicComponentProperties[0];
        /// <summary>
        /// Computed once, when the type is first initialized, and shared by all instances.
        /// </summary>
        private static bool designMode = Utils.IsRunningInDesignMode();
        /// <summary>
        /// Kept from InitializeTask so that Validate can wrap the connections for DataFlowSetup.
        /// </summary>
        private IDTSConnections100 taskConnections;
        private IDTSVariableDispenser100 taskVariableDispenser;
        /// <summary>
        /// The inner native pipeline; every MainPipe and IDTSObjectModel100 member below delegates
        /// to it.
        /// </summary>
        private MainPipe pipe;
        /// <summary>
        /// These are interface views of the same pipe object, taken once in the constructor with
        /// 'as'; each is null if the pipe lacks that interface.
        /// </summary>
        private IDTSTaskInit100 pipeInit;
        private IDTSComponentPersist100 pipePersist;
        private IDTSTask100 pipeTask;
        private IDTSHasInternalProperties100 pipeInternalProperties;
        private ISupportErrorInfo pipeErrorInfo;

        static DataFlowTaskPlus()
        {
            // Runs once before the first instance is created or any static member is used.
            DynamicComponent.GetClsidType(string.Empty);
        }

        public DataFlowTaskPlus()
        {
            // The pipe must exist before the interface casts that follow, because they all view
            // this object.
            pipe = new MainPipeClass();
            pipeInit = pipe as IDTSTaskInit100;
            pipePersist = pipe as IDTSComponentPersist100;
            pipeTask = pipe as IDTSTask100;
            pipeInternalProperties = pipe as IDTSHasInternalProperties100;
            pipeErrorInfo = pipe as ISupportErrorInfo;
        }

        #region Component Registration

        /// <summary>
        /// Called during COM registration. It opens the class key under HKEY_CLASSES_ROOT, whose
        /// name is formatted from the class GUID, and writes the values and subkeys the designer
        /// reads.
        /// </summary>
        [ComRegisterFunction]
        internal static void RegisterServer(Type type)
        {
            // Index 0 is the GuidAttribute declared on this class, so the key path matches the COM
            // class id.
            GuidAttribute uuid = (GuidAttribute)type.GetCustomAttributes(typeof(GuidAttribute), true)[0];

            Microsoft.Win32.RegistryKey subKey = null;
            // The key is opened writable because values and subkeys are added below it.
            Microsoft.Win32.RegistryKey task = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(String.Format(af.S.A.bme(1616409484), uuid.Value), true);
            try
            {
                task.SetValue(null, Res.DataFlowTaskPlus.Task);
                // Enables the task to be added to the Taskbox in the user interface.
                task.CreateSubKey(af.S.A.bme(1616407648)).Close();

                // Opens an existing subkey of the class key and creates a nested key inside it.
                // The handle is then closed and nulled.
                subKey = task.OpenSubKey(af.S.A.bme(1616407637), true);
                subKey.CreateSubKey(String.Format(af.S.A.bme(1616407600), af.S.A.bme(1616407586))).Close();
                subKey.Close();
                subKey = null;

                // Specify the path an assembly used to represent the task in the DTS designer
                subKey = task.CreateSubKey(af.S.A.bme(1616407567));
                // The default value is a format string filled with the assembly's file location.
                subKey.SetValue(null, string.Format(af.S.A.bme(1616407805), type.Assembly.Location));
                subKey.Close();
                subKey = null;

                subKey = task.CreateSubKey(af.S.A.bme(1616407785));
                subKey.SetValue(af.S.A.bme(1616490599), Res.DataFlowTaskPlus.ShortDescription);

                // Localized Fields 
                subKey.SetValue(af.S.A.bme(1616407771), string.Format(af.S.A.bme(1616407752), type.Assembly.GetName().Name));
                // The value is the task name, a separator and the text "0" (0.ToString()).
                subKey.SetValue(af.S.A.bme(1616407875), Res.DataFlowTaskPlus.Task + af.S.A.bme(1616407742) + 0.ToString());

                // Declare the Editor that will be used to edit this task. 
                subKey.SetValue(af.S.A.bme(1616407857), af.S.A.bme(1616407842));
                subKey.SetValue(af.S.A.bme(1616407853), af.S.A.bme(1616407836));

                // subKey is set to null after each Close, so the finally block only closes a
                // handle that an exception left open.
                subKey.Close();
                subKey = null;
            }
            finally
            {
                // Runs even when a write fails, so the class key handle and any open subkey are
                // released.
                task.Close();
                if (subKey != null)
                    subKey.Close();
            }
        }

        /// <summary>
        /// Called during COM unregistration. It removes the four keys that RegisterServer created,
        /// using the same GUID-based class key path.
        /// </summary>
        [ComUnregisterFunction]
        internal static void UnregisterServer(Type type)
        {
            GuidAttribute uuid = (GuidAttribute)type.GetCustomAttributes(typeof(GuidAttribute), true)[0];

            string keyPath = String.Format(af.S.A.bme(1616409484), uuid.Value);
            // DeleteSubKey with one argument throws when the key does not exist, so every key must
            // still be present for unregistration to finish.
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey(String.Format(af.S.A.bme(1616408144), keyPath, af.S.A.bme(1616407648)));
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey(String.Format(af.S.A.bme(1616408130), keyPath, af.S.A.bme(1616407586)));
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey(String.Format(af.S.A.bme(1616408144), keyPath, af.S.A.bme(1616407567)));
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey(String.Format(af.S.A.bme(1616408144), keyPath, af.S.A.bme(1616407785)));
        }

        #endregion

        /// <summary>
        /// Path of an XML file that holds a shared data flow. When it is non-empty at load time,
        /// the task body comes from that file, and at save time the path is written as an attribute
        /// on the root element.
        /// </summary>
        [System.ComponentModel.Description("Link to shared data flow task.")]
        public string DataFlowLink
        {
            get { return dataFlowLink; }
            set { dataFlowLink = value; }
        }

        /// <summary>
        /// Typed as object but the setter expects a DynamicComponentProperties array. Any other
        /// non-null type throws in the cast.
        /// </summary>
        [System.ComponentModel.Description("Dynamic component properties.")]
        public object DynamicComponents
        {
            get { return dynamicComponents; }
            set
            {
                if (value == null)
                    value = new DynamicComponentProperties[0];
                // A null value was swapped for an empty array above, so dynamicComponents is never
                // null after this.
                dynamicComponents = (DynamicComponentProperties[])value;
            }
        }

        #region IDTSTaskInit100 Members

        /// <summary>
        /// Sends telemetry first. Then it stores the connections and variable dispenser,
        /// initializes the inner pipe, and separately initializes the script task through a
        /// ManagedWrapper, because the pipe does not initialize it.
        /// </summary>
        public void InitializeTask(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSInfoEvents100 events, IDTSLogging100 log, IDTSEventInfos100 eventInfos, IDTSLogEntryInfos100 logEntryInfos, IDTSObjectReferenceTracker100 refTracker)
        {
            Telemetry.LoadLicenseeInfo(variableDispenser);
            Telemetry.TrackEvent(af.S.A.bme(1616408105), LogProperties(), null);

            taskConnections = connections;
            taskVariableDispenser = variableDispenser;
            pipeInit.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
            // Initialize ScriptTask here because SSIS does not execute it.
            ManagedWrapper mw = new ManagedWrapper() { WrappedTask = ScriptTask };
            // Setup breakpoint handling so we can take breakpoints placed in a script task and change them
            // into breakpoint sites.
            IDTSBreakpointManager100 bm = new DummyBreakpointManager();
            // The breakpoint manager must be accepted before the wrapper's InitializeTask call.
            mw.AcceptBreakpointManager(bm);
            mw.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
        }

        #endregion

        #region IDTSComponentPersist100 Member

        /// <summary>
        /// Clears the link first, so a document without the link attribute never keeps a link from
        /// an earlier load.
        /// </summary>
        public void LoadFromXML(object pRootElement, IDTSInfoEvents100 pEvents)
        {
            try
            {
                DataFlowLink = string.Empty;
                IXMLDOMElement rootElement = (IXMLDOMElement)pRootElement;
                // MSXML returns a null variant for a missing attribute, and interop gives that as
                // DBNull.
                object o = rootElement.getAttribute(af.S.A.bme(1616408067));
                if (!(o is DBNull))
                {
                    DataFlowLink = (string)o;
                    // Example: the attribute names a file that has since been deleted. The link is
                    // cleared, and the embedded pipe, script and components are loaded instead.
                    if (!System.IO.File.Exists(DataFlowLink))
                        DataFlowLink = string.Empty;
                }
                if (!string.IsNullOrEmpty(DataFlowLink))
                {
                    LoadFromDataFlowLink(rootElement, pEvents);
                }
                else
                {
                    // The pipe restores its own layout before the script and components are read
                    // from the same root.
                    GetBase().LoadFromXML(pRootElement, pEvents);

                    // load script from xml.
                    XmlDocument xmlDocument = null;
                    IXMLDOMNode node = rootElement.selectSingleNode(af.S.A.bme(1616408078));
                    if (node != null)
                    {
                        ReverseInfoEventSink ies = new ReverseInfoEventSink(pEvents);
                        // The script node is converted into a System.Xml document because
                        // ScriptTask.LoadFromXML takes an XmlElement, and ReverseInfoEventSink
                        // adapts the native events for it.
                        xmlDocument = Utils.LoadXmlDocSafe(node.xml);
                        ScriptTask.LoadFromXML(xmlDocument.DocumentElement, ies);
                    }

                    IXMLDOMNode node2 = rootElement.selectSingleNode(af.S.A.bme(1616408290));
                    if (node2 != null)
                    {
                        xmlDocument = Utils.LoadXmlDocSafe(node2.xml);
                        // If this node is missing, dynamicComponents is not reset and keeps
                        // whatever value it already had.
                        DynamicComponents = (DynamicComponentProperties[])Utils.DeserializeObject(xmlDocument, typeof(DynamicComponentProperties[]));
                    }
                }
            }
            catch (System.Exception ex)
            {
                // No exception leaves this method. It becomes an error event with code 6 when
                // pEvents is given, and is dropped otherwise.
                if (pEvents != null)
                {
                    bool cancel = false;
                    pEvents.FireError(6, null, string.Format(Res.DataFlowTaskPlus.LoadFromXMLException_1P, ex.Message), string.Empty, 0, out cancel);
                }
            }
        }
        /// <summary>
        /// A null version makes the private overload call the plain pipe save instead of the
        /// versioned one.
        /// </summary>
        public void SaveToXML(object pDoc, IDTSInfoEvents100 pEvents)
        {
            SaveToXML(pDoc, null, pEvents);
        }

        #endregion

        #region IDTSTask100 Members

        /// <summary>
        /// Logs telemetry, optionally runs the script task, sets up dynamic components, checks the
        /// licence and then runs the pipe. Any exception turns into an error event and a failure
        /// result.
        /// </summary>
        public DTSExecResult Execute(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, object transaction)
        {
            LogTask();

            DTSExecResult result = DTSExecResult.DTSER_SUCCESS;
            DynamicSetup ds = null;

            try
            {
                // Non-null only after a successful Validate that loaded a script.
                if (scriptObject != null)
                {
                    // Make sure ScriptTask have up to date ScriptingEngine.ScriptMacro property to save.
                    IDTSVariableDispenser100 vdisp = (IDTSVariableDispenser100)Marshal.GetObjectForIUnknown(Marshal.GetIUnknownForObject(variableDispenser));
                    ManagedWrapper mw = new ManagedWrapper() { WrappedTask = ScriptTask };
                    mw.Execute(connections, vdisp, events, log, transaction);
                    scriptObject = ScriptTask.ScriptingEngine.ScriptMacro;
                }
                // Dynamic setup runs before the licence check and the pipe, so a failed licence
                // check still leaves ds set for disposal in finally.
                if (dynamicComponents.Length > 0)
                {
                    ds = new DynamicSetup(this, connections, variableDispenser, events, log);
                    ds.Setup();
                }

                // A throw here skips the pipe entirely and goes to the catch block, which returns
                // DTSER_FAILURE.
                License.Check(Res.DataFlowTaskPlus.Task, null);

                // The pipe's own result is returned unless disposal of ds fails later.
                result = pipeTask.Execute(connections, variableDispenser, events, log, transaction);
            }
            catch (System.Exception ex)
            {
                // Fire error and return valure for consitency with SSIS engine.
                FireError(events, Utils.GetExceptionMessage(ex, null));
                result = DTSExecResult.DTSER_FAILURE;
            }
            finally
            {
                // A disposal error also fires an error event and turns a successful pipe result
                // into DTSER_FAILURE.
                if (ds != null)
                {
                    try
                    {
                        ds.Dispose();
                    }
                    catch (System.Exception ex)
                    {
                        FireError(events, Utils.GetExceptionMessage(ex, null));
                        result = DTSExecResult.DTSER_FAILURE;
                    }
                }
                
                // Cleared on every path, so a later Execute without a new Validate skips the
                // script task.
                scriptObject = null;
            }
            return result;
        }

        /// <summary>
        /// Sends one telemetry event for the dynamic components. Each component's metadata is
        /// looked up by the ID stored in its property bag; components without metadata are skipped.
        /// </summary>
        private void LogTask()
        {
            // log tasks on which dynamic components depend
            List<string> types = new List<string>();
            int n_sources = 0, n_transformations = 0, n_destinations = 0;
            foreach (DynamicComponentProperties properties in dynamicComponents)
            {
                IDTSComponentMetaData100 metadata = (IDTSComponentMetaData100)Utils.GetObjectByID(ComponentMetaDataCollection, (int)properties[af.S.A.bme(1616491948)]);
                if (null != metadata)
                {
                    // The mask keeps only the three role flags. A component with none or several
                    // of them matches no case and is not counted, but its identification string is
                    // still listed.
                    switch (metadata.ObjectType & (DTSObjectType.OT_SOURCE | DTSObjectType.OT_TRANSFORM | DTSObjectType.OT_DESTINATION))
                    {
                        case DTSObjectType.OT_SOURCE:
                            // Example: two sources and one destination give counts 2, 0 and 1, and
                            // all three identification strings are joined into a single property.
                            ++n_sources;
                            break;
                        case DTSObjectType.OT_TRANSFORM:
                            ++n_transformations;
                            break;
                        case DTSObjectType.OT_DESTINATION:
                            ++n_destinations;
                            break;
                    }
                    types.Add(metadata.IdentificationString);
                }
            }
            // LogProperties returns a new dictionary on each call, so adding a key here cannot
            // affect other events.
            IDictionary<string, string> properties2 = LogProperties();
            properties2.Add(af.S.A.bme(1616408266), string.Join(af.S.A.bme(1616468658), types));
            Telemetry.TrackEvent(af.S.A.bme(1616408226), properties2, new Dictionary<string, double>()
            {
                { af.S.A.bme(1616408215), n_sources },
                { af.S.A.bme(1616408193), n_transformations },
                { af.S.A.bme(1616408438), n_destinations }
            });
        }

        /// <summary>
        /// Builds the property set shared by every telemetry event this task sends.
        /// </summary>
        private IDictionary<string, string> LogProperties()
        {
            return new Dictionary<string, string>()
            {
                { af.S.A.bme(1616453566), Res.DataFlowTaskPlus.Task }
            };
        }

        /// <summary>
        /// Forwards the pipe's value; the script task's result does not show up here.
        /// </summary>
        public object ExecutionValue
        {
            get { return pipeTask.ExecutionValue; }
        }

        /// <summary>
        /// Checks the script task and then the pipe. It also keeps the script object and applies
        /// DataFlowSetup to it for the next Execute.
        /// </summary>
        public DTSExecResult Validate(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log)
        {
            // Validate dynamic components at design time. 
            DTSExecResult result = DTSExecResult.DTSER_SUCCESS;
            try
            {
                // Thunk setup runs only outside design mode and only when dynamic components
                // exist.
                if (!designMode && dynamicComponents.Length > 0)
                {
                    DynamicSetup setup = new DynamicSetup(this, connections, variableDispenser, events, log);
                    setup.SetupThunks();
                }
                IDTSVariableDispenser100 vdisp = (IDTSVariableDispenser100)Marshal.GetObjectForIUnknown(Marshal.GetIUnknownForObject(variableDispenser));
                ManagedWrapper mw = new ManagedWrapper() { WrappedTask = ScriptTask };
                result = mw.Validate(connections, vdisp, events, log);
                // A script object is taken only when validation succeeded and a script is actually
                // loaded. Otherwise scriptObject keeps its value, which is null after any Execute.
                if (result == DTSExecResult.DTSER_SUCCESS && ScriptTask.ScriptLoaded)
                {
                    // load script macro.
                    scriptObject = ScriptTask.GetScriptObject(null);
                    // DataFlowSetup receives this task and the wrapped connections kept from
                    // InitializeTask, so InitializeTask must have run first.
                    new DataFlowSetup()
                    {
                        DataFlow = this,
                        Connections = DtsConvert.GetWrapper(taskConnections),
                    }.Set(scriptObject);
                }
            }
            catch (System.Exception ex)
            {
                FireError(events, Utils.GetExceptionMessage(ex, null));
                result = DTSExecResult.DTSER_FAILURE;
            }
            // The pipe is validated only after the script part succeeds, so a script failure hides
            // any pipe validation messages.
            if (result == DTSExecResult.DTSER_SUCCESS)
                result = pipeTask.Validate(connections, variableDispenser, events, log);
            return result;
        }

        #endregion
        
        #region MainPipe Members
        
        /// <summary>
        /// The members from here to the end of the region pass straight through to the pipe. Events
        /// and VariableDispenser are write-only here.
        /// </summary>
        public string BLOBTempStoragePath
        {
            get { return pipe.BLOBTempStoragePath; }
            set { pipe.BLOBTempStoragePath = value; }
        }

        public IDTSBufferManager100 BufferManager
        {
            get { return pipe.BufferManager; }
        }

        public string BufferTempStoragePath
        {
            get { return pipe.BufferTempStoragePath; }
            set { pipe.BufferTempStoragePath = value; }
        }

        public int DefaultBufferMaxRows
        {
            get { return pipe.DefaultBufferMaxRows; }
            set { pipe.DefaultBufferMaxRows = value; }
        }

        public int DefaultBufferSize
        {
            get { return pipe.DefaultBufferSize; }
            set { pipe.DefaultBufferSize = value; }
        }

        public int EngineThreads
        {
            get { return pipe.EngineThreads; }
            set { pipe.EngineThreads = value; }
        }

        public IDTSComponentEvents100 Events
        {
            set { pipe.Events = value; }
        }

        public int GetNextPasteID()
        {
            return pipe.GetNextPasteID();
        }

        public bool RunInOptimizedMode
        {
            get { return pipe.RunInOptimizedMode; }
            set { pipe.RunInOptimizedMode = value; }
        }

        public IDTSVariableDispenser100 VariableDispenser
        {
            set { pipe.VariableDispenser = value; }
        }
        #endregion

        #region IDTSObjectModel100 Members

        public IDTSCustomPropertyCollection100 get_PersistenceCustomPropertyCollection(DTSPersistenceFormat Format)
        {
            return pipe.get_PersistenceCustomPropertyCollection(Format);
        }

        public bool AutoGenerateIDForNewObjects
        {
            get { return pipe.AutoGenerateIDForNewObjects; }
            set { pipe.AutoGenerateIDForNewObjects = value; }
        }

        /// <summary>
        /// LogTask resolves dynamic component IDs against this collection.
        /// </summary>
        public IDTSComponentMetaDataCollection100 ComponentMetaDataCollection
        {
            get { return pipe.ComponentMetaDataCollection; }
        }

        public IDTSObject100 GetObjectByID(int lID)
        {
            return pipe.GetObjectByID(lID);
        }

        public void New()
        {
            pipe.New();
        }

        public IDTSPathCollection100 PathCollection
        {
            get { return pipe.PathCollection; }
        }

        public bool EnableCacheUpdate
        {
            get { return pipe.EnableCacheUpdate; }
            set { pipe.EnableCacheUpdate = value; }
        }

        public bool EnableDisconnectedColumns
        {
            get { return pipe.EnableDisconnectedColumns; }
            set { pipe.EnableDisconnectedColumns = value; }
        }

        public bool IsSavingXml
        {
            get { return pipe.IsSavingXml; }
            set { pipe.IsSavingXml = value; }
        }

        public void UpdateCacheOnInputColumns()
        {
            pipe.UpdateCacheOnInputColumns();
        }
        #endregion

        #region IDTSHasInternalProperties100 Members

        /// <summary>
        /// Forwards through the view captured in the constructor.
        /// </summary>
        public void GetInternalProperties(IDTSProperties100 props)
        {
            pipeInternalProperties.GetInternalProperties(props);
        }

        public int GetInternalPropertiesVersion()
        {
            return pipeInternalProperties.GetInternalPropertiesVersion();
        }
        #endregion

        #region ISupportErrorInfo Members

        public int InterfaceSupportsErrorInfo(ref Guid riid)
        {
            return pipeErrorInfo.InterfaceSupportsErrorInfo(ref riid);
        }
        #endregion

        #region IDTSPipeline130 Members

        public bool AutoAdjustBufferSize
        {
            // The cast is repeated on each access and throws InvalidCastException if the pipe does
            // not implement IDTSPipeline130.
            get { return ((IDTSPipeline130)pipe).AutoAdjustBufferSize; }
            set { ((IDTSPipeline130)pipe).AutoAdjustBufferSize = value; }
        }

        /// <summary>
        /// The version is boxed, so the private SaveToXML sees a non-null value and chooses the
        /// versioned pipe save.
        /// </summary>
        public void SaveAndUpdateVersionToXML(object pDoc, DTSTargetServerVersion NewVersion, IDTSInfoEvents100 pEvents)
        {
            SaveToXML(pDoc, NewVersion, pEvents);
        }

        #endregion

        #region IDTSSupportTargetServerVersion130 Members

        public DTSTargetServerVersion TargetServerVersion
        {
            get { return ((IDTSSupportTargetServerVersion130)pipe).TargetServerVersion; }
            set { ((IDTSSupportTargetServerVersion130)pipe).TargetServerVersion = value; }
        }

        #endregion

        /// <summary>
        /// Reads the linked file with System.Xml and copies it into an MSXML document for the
        /// pipe's loader. The script node is taken from the System.Xml copy. Dynamic components are
        /// not read here, so they keep their previous value.
        /// </summary>
        private void LoadFromDataFlowLink(IXMLDOMElement rootElement, IDTSInfoEvents100 events)
        {
            XmlDocument xmlDocument = new XmlDocument();
            XmlTextReader reader = new XmlTextReader(DataFlowLink);
            try
            {
                // With no resolver, external DTDs and entities in the linked file are not fetched,
                // and only significant whitespace is kept.
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                xmlDocument.Load(reader);
            }
            finally
            {
                reader.Close();
            }

            IXMLDOMDocument doc = new DOMDocumentClass();
            try
            {
                doc.loadXML(xmlDocument.InnerXml);
                GetBase().LoadFromXML(doc.documentElement, events);

                ReverseInfoEventSink ies = null;
                // Unlike LoadFromXML, a null events argument leaves the sink null instead of
                // wrapping null.
                if (events != null)
                    ies = new ReverseInfoEventSink(events);
                XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(af.S.A.bme(1616408078));
                ScriptTask.LoadFromXML((System.Xml.XmlElement)xmlNode, ies);
            }
            finally
            {
                // Releases the MSXML document even if loading throws.
                Marshal.ReleaseComObject(doc);
            }
        }

        private IDTSComponentPersist100 GetBase()
        {
            // GetUniqueObjectForIUnknown returns a new runtime callable wrapper on each call
            // instead of a cached one, so each caller gets its own wrapper around the pipe's
            // persistence interface.
            return (IDTSComponentPersist100)Marshal.GetUniqueObjectForIUnknown(Marshal.GetIUnknownForObject(pipePersist));
        }

        /// <summary>
        /// Reports an error with code 5; whether to cancel is ignored.
        /// </summary>
        private void FireError(IDTSComponentEvents100 events, string description)
        {
            // Fire error for consistency with SSIS engine.
            if (events != null)
            {
                bool cancel = false;
                events.FireError(5, null, description, String.Empty, 0, out cancel);
            }
        }

        /// <summary>
        /// Saves the pipe into pDoc, adds the link attribute, and copies the result into a
        /// DataFlowScriptDocument. The script task and the serialized dynamic components are
        /// written into that copy, and then pDoc is reloaded from it.
        /// </summary>
        private void SaveToXML(object pDoc, object NewVersion, IDTSInfoEvents100 pEvents)
        {
            if (NewVersion != null)
                ((IDTSComponentPersist130)GetBase()).SaveAndUpdateVersionToXML(pDoc, (DTSTargetServerVersion)NewVersion, pEvents);
            else
                GetBase().SaveToXML(pDoc, pEvents);

            IXMLDOMDocument doc = (IXMLDOMDocument)pDoc;
            if (!string.IsNullOrEmpty(DataFlowLink))
                doc.documentElement.setAttribute(af.S.A.bme(1616408067), DataFlowLink);

            ReverseInfoEventSink ies = new ReverseInfoEventSink(pEvents);
            DataFlowScriptDocument sd = new DataFlowScriptDocument();
            sd.LoadXml(doc.documentElement.xml);

            // A requested version is applied to the script task only for this save. The finally
            // block below sets TargetServerVersion back to SQLServer2016 whatever it was before.
            if (NewVersion != null)
                ScriptTask.TargetServerVersion = (Microsoft.SqlServer.Dts.Runtime.DTSTargetServerVersion)NewVersion;
            // Example: if the task holds VSTA 15.0 and the save changes it, the finally block
            // writes 15 and 0 back, so later saves start from the same values.
            int previousVSTAMajorVersion = ScriptTask.VSTAMajorVersion; //preserve the previous version as we are changing a global task property.
            int previousVSTAMinorVersion = ScriptTask.VSTAMinorVersion; //preserve the previous version as we are changing a global task property.
            try
            {
                ScriptTask.SaveToXML(sd, ies);
            }
            finally
            {
                ScriptTask.VSTAMajorVersion = previousVSTAMajorVersion;
                ScriptTask.VSTAMinorVersion = previousVSTAMinorVersion;
                ScriptTask.TargetServerVersion = Microsoft.SqlServer.Dts.Runtime.DTSTargetServerVersion.SQLServer2016; //restore default
            }

            // StoreDynamicComponents.
            XmlElement xmlDfl = sd.CreateElement(af.S.A.bme(1616397776));
            // The serialized array is parsed as the inner content of a temporary element, and its
            // first child is then moved into sd.
            xmlDfl.InnerXml = Utils.SerializeObject(DynamicComponents, null);
            sd.AppendChild(xmlDfl.FirstChild);

            // Replaces pDoc's contents, including the pipe's own save, with the combined markup,
            // so the pipe, link, script and components all end up in one document.
            doc.loadXML(sd.OuterXml);
        }

        /// <summary>
        /// Adds nothing but the class id string; all behaviour comes from DynamicDbDestination.
        /// </summary>
        internal sealed class DynamicAdoNetDestination : DynamicDbDestination
        {
            /// <summary>
            /// An assembly-qualified type name, not a GUID.
            /// </summary>
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.ADONETDestination, Microsoft.SqlServer.ADONETDest";

            public DynamicAdoNetDestination(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 vd, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(pipe, connections, vd, events, log, properties)
            {
            }
        }

        internal sealed partial class DynamicAdoNetSource : DynamicDbSource
        {
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.DataReaderSourceAdapter, Microsoft.SqlServer.ADONETSrc";
            /// <summary>
            /// Built by reflection in the constructor and tied to this component's state.
            /// </summary>
            private PipelineComponent adapter;

            public DynamicAdoNetSource(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 vd, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(pipe, connections, vd, events, log, properties)
            {
                // Finds the public parameterless instance constructor of a type resolved by name
                // through Utils.GetSsisType.
                System.Reflection.ConstructorInfo constructorInfo = Utils.GetSsisType(af.S.A.bme(1616399079)).GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, new Type[0], null);
                adapter = (PipelineComponent)constructorInfo.Invoke(new object[0]);
                // Sets fields on the adapter by name, so it works with this component's metadata,
                // variable dispenser and error support.
                Utils.SetField(adapter, af.S.A.bme(1616398977), ComponentMetaData);
                Utils.SetField(adapter, af.S.A.bme(1616399231), vd);
                Utils.SetField(adapter, af.S.A.bme(1616399189), ErrorSupport);
            }
        }
    }
}
