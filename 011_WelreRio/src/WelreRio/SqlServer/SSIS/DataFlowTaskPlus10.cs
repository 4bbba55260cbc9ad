/*
 * Hosts the native SSIS pipeline as a custom data flow task that forwards nearly every pipeline,
 * task, persistence and property member to a MainPipeClass instance. On top of that it adds a
 * script task, an optional link to a shared data-flow file and an array of dynamic component
 * property sets. Loading reads the pipeline either from the linked file or from the package XML,
 * then the script project and the dynamic component array, and saving writes all three back into
 * one document. Validate runs the script task and hands its script object to DataFlowSetup before
 * the base pipeline validates. Execute builds a DynamicSetup that finds new columns for each
 * dynamic source, adds them to the source output and to every dynamic destination reachable
 * through pipeline paths, runs the base pipeline, and removes the added metadata again on dispose.
 * The class for each property set is found by reflection, matching its CLSID against the static
 * Clsid field of each concrete subclass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DTSBaseTask = Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTask100;
using ADODB;
using ADODB_DataTypeEnum = ADODB.DataTypeEnum;
using Wintellect.PowerCollections;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// COM identity of the task. RegisterServer and UnregisterServer read this GuidAttribute back
    /// to locate the CLSID registry key, so the attribute must stay on the class for registration
    /// to work.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.Runtime.InteropServices.Guid("E8B53FBC-4EAF-4577-BBC5-26511550781E")]
    public class DataFlowTaskPlus10 :
        IDataFlowTaskPlus,
        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTaskInit100,
        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentPersist100,
        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTask100,
        Microsoft.SqlServer.Dts.Pipeline.Wrapper.MainPipe,
        Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSPipeline100,
        Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSObjectModel100,
        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSHasInternalProperties100
    {
        /// <summary>
        /// Connections handed to InitializeTask. Validate later wraps these for DataFlowSetup, not
        /// its own connections argument.
        /// </summary>
        private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 m_connections;
        private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 m_varDispenser;
        /// <summary>
        /// The native pipeline that every MainPipe, IDTSPipeline100 and IDTSObjectModel100 member
        /// of this class forwards to.
        /// </summary>
        private Microsoft.SqlServer.Dts.Pipeline.Wrapper.MainPipe m_basePipe;
        /// <summary>
        /// The same COM object as m_basePipe, seen through the task-init interface. The constructor
        /// fills this and the next three fields with 'as' casts, so a missing interface leaves a
        /// null field that fails on first use.
        /// </summary>
        private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTaskInit100 m_baseInit;
        private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentPersist100 m_basePersist;
        private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTask100 m_baseTask;
        private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSHasInternalProperties100 m_baseProps;

        /// <summary>
        /// Managed script task carried alongside the pipeline. It is initialized in InitializeTask,
        /// validated first in Validate, and persisted under the ScriptProject element by
        /// LoadFromXML and SaveToXML.
        /// </summary>
        public ScriptTaskPlus ScriptTask = new ScriptTaskPlus();

        /// <summary>
        /// Path of a shared data-flow file. An empty string means the pipeline is stored inline in
        /// the package.
        /// </summary>
        private string m_dataFlowLink = string.Empty;
        /// <summary>
        /// Configured dynamic components, one property set each. It is never null because the
        /// DynamicComponents setter turns null into an empty array, and an empty array makes
        /// Execute skip DynamicSetup entirely.
        /// </summary>
        private DynamicComponentProperties[] m_dynamicComps = new DynamicComponentProperties[0];

        public DataFlowTaskPlus10()
        {
            // All pipeline behaviour comes from this native instance; the remaining lines only
            // view it through the other interfaces the class re-exposes.
            m_basePipe = new MainPipeClass();
            m_baseInit = m_basePipe as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTaskInit100;
            m_basePersist = m_basePipe as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentPersist100;
            m_baseTask = m_basePipe as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTask100;
            m_baseProps = m_basePipe as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSHasInternalProperties100;
        }

        //
        // Design-time UI functions.
        //
        #region IExtendedTaskUI Members

        [ComRegisterFunction]
        static internal void RegisterServer(Type t)
        {
            // Reads the class GUID. Indexing [0] throws if the registered type carries no
            // GuidAttribute.
            GuidAttribute guidAtt = (GuidAttribute)t.GetCustomAttributes(typeof(GuidAttribute), true)[0];
            RegistryKey subKey = null;
            // Opens, writable, the CLSID key that COM registration has already created. If the key
            // is absent, OpenSubKey returns null and the first SetValue throws.
            RegistryKey classKey = Registry.ClassesRoot.OpenSubKey(string.Format("CLSID\\{{{0}}}", guidAtt.Value), true);
            try
            {
                // The key's default value becomes the task's display name from resources.
                classKey.SetValue(null, Res.DataFlowTaskPlus.Task);
                classKey.CreateSubKey("Programmable").Close();
                subKey = classKey.OpenSubKey("Implemented Categories", true);
                // Lists the class under the component category named by Consts.TaskCategoryGuid,
                // inside the existing Implemented Categories key.
                subKey.CreateSubKey(string.Format("{{{0}}}", Consts.TaskCategoryGuid)).Close();
                subKey.Close();
                subKey = null;
                subKey = classKey.CreateSubKey("DefaultIcon");
                // Icon reference in 'path,index' form, pointing at index 0 of the assembly file.
                subKey.SetValue(null, string.Format("{0},0", t.Assembly.Location));
                subKey.Close();
                subKey = null;

                // DTSInfo collects the description, resource, contact, task type and UI values for
                // the task.
                subKey = classKey.CreateSubKey("DTSInfo");
                subKey.SetValue("Description", Res.DataFlowTaskPlus.ShortDescription);
                subKey.SetValue("ResourceFile", string.Format("{0},108,109", t.Assembly.GetName().Name));
                subKey.SetValue("TaskContact", Res.DataFlowTaskPlus.Task
                    + Res.Common.ContactInfo1 + " © " + Res.Common.ContactInfo2
                    + 0.ToString());
                // Needed to avoid the default configuration wizard from coming up
                subKey.SetValue("TaskType", "DTS100");
                // Override standard SSIS Task UI with our own.
                subKey.SetValue("UITypeName", "Microsoft.DataTransformationServices.Design.PipelineTaskView, Microsoft.DataTransformationServices.Design, Version=10.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91");
                // Each subkey is closed and nulled right after use, so the finally block below
                // does not close it a second time.
                subKey.Close();
                subKey = null;
            }
            finally
            {
                // Runs on success and failure alike. A subkey that was still open when an
                // exception struck is non-null here and gets closed.
                classKey.Close();
                if (subKey != null)
                {
                    subKey.Close();
                }
            }
        }

        [ComUnregisterFunction]
        static internal void UnregisterServer(Type t)
        {
            // Deletes exactly the four subkeys RegisterServer created. DeleteSubKey throws when a
            // key is missing, so unregistering a class that was never registered fails on the
            // first delete.
            GuidAttribute guidAtt = (GuidAttribute)t.GetCustomAttributes(typeof(GuidAttribute), true)[0];
            string strKey = string.Format("CLSID\\{{{0}}}", guidAtt.Value);
            Registry.ClassesRoot.DeleteSubKey(string.Format("{0}\\{1}", strKey, "Programmable"));
            // Only the category entry is removed. The Implemented Categories key itself and the
            // CLSID key stay, since DeleteSubKey removes just the named leaf.
            Registry.ClassesRoot.DeleteSubKey(string.Format("{0}\\Implemented Categories\\{{{1}}}",
                strKey, Consts.TaskCategoryGuid));
            Registry.ClassesRoot.DeleteSubKey(string.Format("{0}\\{1}", strKey, "DefaultIcon"));
            Registry.ClassesRoot.DeleteSubKey(string.Format("{0}\\{1}", strKey, "DTSInfo"));
        }
        #endregion

        /// <summary>
        /// When this is non-empty, LoadFromXML takes the whole pipeline and script project from
        /// this file, and SaveToXML writes it as the root's Linked attribute.
        /// </summary>
        [Description( "Link to shared data flow task.")]
        public string DataFlowLink
        {
            get
            {
                return m_dataFlowLink;
            }

            set
            {
                m_dataFlowLink = value;
            }
        }

        /// <summary>
        /// Exposed as object but always holds a DynamicComponentProperties[]. The setter maps null
        /// to an empty array and throws InvalidCastException for any other type.
        /// </summary>
        [Description("Dynamic component properties.")]
        public object DynamicComponents
        {
            get
            {
                return m_dynamicComps;
            }
            set
            {
                if (value == null)
                {
                    value = new DynamicComponentProperties[0];
                }
                m_dynamicComps = (DynamicComponentProperties[])value;
            }
        }

        //
        // Run-time design functions.
        //
        #region IDTSTaskInit100 Members

        public void InitializeTask(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSInfoEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSEventInfos100 eventInfos, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogEntryInfos100 logEntryInfos, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSObjectReferenceTracker100 refTracker)
        {
            // Stored for Validate, which builds DataFlowSetup's connections from this field.
            m_connections = connections;
            m_varDispenser = variableDispenser;
            // The native pipeline is initialized first, with the same arguments the script task
            // receives below.
            m_baseInit.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
            // ScriptTask is initialized through a ManagedWrapper, which gets a
            // DummyBreakpointManager before its own InitializeTask call.
            ManagedWrapper wrapper = new Microsoft.SqlServer.Dts.Runtime.ManagedWrapper();
            wrapper.WrappedTask = ScriptTask;
            IDTSBreakpointManager100 manager = new DummyBreakpointManager();
            wrapper.AcceptBreakpointManager(manager);
            wrapper.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
        }

        #endregion

        #region IDTSComponentPersist100 Members

        public void LoadFromXML(object pRootElement, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSInfoEvents100 pEvents)
        {
            try
            {
                // Cleared first so that a link from an earlier load does not survive when the new
                // XML carries none.
                DataFlowLink = string.Empty;
                Microsoft.SqlServer.MSXML6.IXMLDOMElement rootElement = (Microsoft.SqlServer.MSXML6.IXMLDOMElement)pRootElement;
                // MSXML reports a missing attribute as DBNull, which is what the next test checks
                // for.
                object attrLink = rootElement.getAttribute("Linked");
                if (attrLink is DBNull == false)
                {
                    DataFlowLink = (string)attrLink;
                    // A link to a file that no longer exists is dropped, and loading falls back to
                    // the inline pipeline in the package XML.
                    if (File.Exists(DataFlowLink) == false)
                    {
                        DataFlowLink = string.Empty;
                    }
                }
                if (string.IsNullOrEmpty(DataFlowLink) == false)
                {
                    _LoadSharedDataFlow(rootElement, pEvents);
                }
                else
                {
                    // Inline case: the base pipeline reads the same root element, through a fresh
                    // wrapper from _GetBasePersist.
                    _GetBasePersist().LoadFromXML(pRootElement, pEvents);

                    // Load task script.
                    XmlDocument doc = null;
                    InfoEventsImpl events = new InfoEventsImpl(pEvents);
                    doc = new XmlDocument();
                    // The ScriptProject node is copied into a System.Xml document because
                    // ScriptTask loads from an XmlElement. If the node is absent, selectSingleNode
                    // returns null and the resulting exception ends up in the catch below.
                    doc.LoadXml(rootElement.selectSingleNode("ScriptProject").xml);
                    ScriptTask.LoadFromXML(doc.DocumentElement, events);
                }

                // Load dynamic components.
                Microsoft.SqlServer.MSXML6.IXMLDOMNode node = rootElement.selectSingleNode("ArrayOfDynamicComponentProperties");
                if (node != null)
                {
                    XmlDocument componentsDoc = new XmlDocument();
                    componentsDoc.LoadXml(node.xml);
                    // Assigned through the DynamicComponents setter, so a null result becomes an
                    // empty array.
                    DynamicComponents = (DynamicComponentProperties[])Utils.DeserializeObject(componentsDoc,
                        typeof(DynamicComponentProperties[]));
                }
            }
            catch (Exception x)
            {
                // Every load failure is swallowed and reported as an error event carrying the
                // exception message. With no event sink the failure is silent, and the task keeps
                // whatever state had been loaded before the exception.
                if (pEvents != null)
                {
                    bool f = false;
                    pEvents.FireError(6, null,
                        string.Format(Res.DataFlowTaskPlus.LoadFromXMLException_1P, x.Message),
                        string.Empty, 0, out f);
                }
            }
        }

        public void SaveToXML(object pDoc, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSInfoEvents100 pEvents)
        {
            // The base pipeline writes itself into pDoc first, even when a link is set, so the
            // package always holds an inline copy. LoadFromXML ignores that copy while the linked
            // file exists.
            _GetBasePersist().SaveToXML(pDoc, pEvents);
            Microsoft.SqlServer.MSXML6.IXMLDOMDocument doc = (Microsoft.SqlServer.MSXML6.IXMLDOMDocument)pDoc;

            // Save linked data flow.
            if (string.IsNullOrEmpty(DataFlowLink) == false)
            {
                doc.documentElement.setAttribute("Linked", DataFlowLink);
            }

            // Save task script.
            InfoEventsImpl events = new InfoEventsImpl(pEvents);

            // Make sure VSTA & pipeline data are in one XML document while inserting VSTa project.
            DataFlowScriptDocument dataFlowDoc = new DataFlowScriptDocument();
            // The MSXML document element is copied as text into a System.Xml document, so the
            // script project and the dynamic components can be added to one tree.
            dataFlowDoc.LoadXml(doc.documentElement.xml);
            ScriptTask.SaveToXML(dataFlowDoc, events);

            // Save dynamic components.
            XmlElement node = dataFlowDoc.CreateElement( "temp");
            // The temporary element was created by dataFlowDoc, so its serialized child belongs to
            // that document and can be appended to it; nodes owned by another XmlDocument cannot
            // be appended.
            Utils.SerializeObject(node, m_dynamicComps);
            dataFlowDoc.AppendChild(node.FirstChild);

            // Replaces the entire contents of pDoc with the combined text, which is how the
            // additions reach the caller's MSXML document.
            doc.loadXML(dataFlowDoc.OuterXml);
        }

        #endregion

        #region IDTSTask100 Members

        public Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult Execute(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, object transaction)
        {
            // Stays success unless the base pipeline returns otherwise or a step throws.
            Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult execResult = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult.DTSER_SUCCESS;
            DynamicSetup dynamicSetup = null;
            try
            {
                // Perform dynamic setup.
                if (m_dynamicComps.Length > 0)
                {
                    // Constructing DynamicSetup applies all dynamic metadata changes before the
                    // base pipeline runs. Nothing is built when no dynamic components are
                    // configured.
                    dynamicSetup = new DynamicSetup(this, connections, variableDispenser, events, log);
                }
                // Check for valid license.
                License.Check(Res.DataFlowTaskPlus.Task);
                // The base pipeline executes against the metadata as DynamicSetup left it.
                execResult = m_baseTask.Execute(connections, variableDispenser, events, log, transaction);
            }
            catch (Exception x)
            {
                // Any exception from setup, the license check or the pipeline becomes one error
                // event with the exception message, and the result becomes a failure.
                if (events != null)
                {
                    bool f = false;
                    events.FireError(5, null,
                        x.Message, string.Empty, 0, out f);
                }
                execResult = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult.DTSER_FAILURE;
            }
            finally
            {
                // Runs whether execution succeeded or not, and removes the columns DynamicSetup
                // added.
                if (dynamicSetup != null)
                {
                    dynamicSetup.Dispose();
                }
            }
            return execResult;
        }

        public object ExecutionValue
        {
            get { return m_baseTask.ExecutionValue; }
        }

        public Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult Validate(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log)
        {
            // Success is the starting point. A failure in script validation, in script object
            // setup or in the base pipeline changes it.
            Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult execResult = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult.DTSER_SUCCESS;
            try
            {
                // The variable dispenser is re-obtained from its IUnknown before being passed to
                // the managed wrapper.
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 varDispenser =
                    (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100)Marshal.GetObjectForIUnknown(
                        Marshal.GetIUnknownForObject(variableDispenser));

                // The script task is validated first through a ManagedWrapper. Passing null events
                // means its validation messages are not raised on this task's events.
                ManagedWrapper t = new Microsoft.SqlServer.Dts.Runtime.ManagedWrapper();
                t.WrappedTask = ScriptTask;
                execResult = t.Validate(connections, varDispenser, null, log);
                // Only a script that validated is asked for its script object.
                if (execResult == Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult.DTSER_SUCCESS)
                {
                    // Setup dynamic destinatinos based on dynamic source.
                    object scriptObject = null;
                    try
                    {
                        // A failure to obtain the script object is only a warning. Validation
                        // carries on to the base pipeline without dynamic setup.
                        scriptObject = ScriptTask.GetScriptObject(null);
                    }
                    catch (Exception x)
                    {
                        if (events != null)
                        {
                            events.FireWarning(0, null, x.Message, string.Empty, 0);
                        }
                    }
                    if (scriptObject != null)
                    {
                        // DataFlowSetup gets this task and a managed wrapper of the connections
                        // stored by InitializeTask, then applies whatever the script object
                        // specifies.
                        DataFlowSetup setup = new DataFlowSetup();
                        setup.DataFlow = this;
                        setup.Connections = Microsoft.SqlServer.Dts.Runtime.DtsConvert.GetWrapper(m_connections);
                        setup.Set(scriptObject);
                    }
                }
            }
            catch (Exception x)
            {
                // An exception from any step above is raised as an error and makes the result a
                // failure, which also skips base validation.
                if (events != null)
                {
                    bool cancel = false;
                    events.FireError(5, null,
                        x.Message, string.Empty, 0, out cancel);
                }
                execResult = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult.DTSER_FAILURE;
            }
            // The base pipeline validates last, so it sees any changes DataFlowSetup made. It does
            // not run at all once an earlier step has failed.
            if (execResult == Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult.DTSER_SUCCESS)
            {
                execResult = m_baseTask.Validate(connections, variableDispenser, events, log);
            }
            return execResult;
        }

        #endregion

        #region MainPipe Members

        /// <summary>
        /// This member and every other member in this region cast m_basePipe to IDTSPipeline100 and
        /// forward unchanged; the class adds no behaviour to them.
        /// </summary>
        public string BLOBTempStoragePath
        {
            get
            {
                return ((IDTSPipeline100)m_basePipe).BLOBTempStoragePath;
            }
            set
            {
                ((IDTSPipeline100)m_basePipe).BLOBTempStoragePath = value;
            }
        }

        public IDTSBufferManager100 BufferManager
        {
            get
            {
                return ((IDTSPipeline100)m_basePipe).BufferManager;
            }
        }

        public string BufferTempStoragePath
        {
            get
            {
                return ((IDTSPipeline100)m_basePipe).BufferTempStoragePath;
            }
            set
            {
                ((IDTSPipeline100)m_basePipe).BufferTempStoragePath = value;
            }
        }

        public int DefaultBufferMaxRows
        {
            get
            {
                return ((IDTSPipeline100)m_basePipe).DefaultBufferMaxRows;
            }
            set
            {
                ((IDTSPipeline100)m_basePipe).DefaultBufferMaxRows = value;
            }
        }

        public int DefaultBufferSize
        {
            get
            {
                return ((IDTSPipeline100)m_basePipe).DefaultBufferSize;
            }
            set
            {
                ((IDTSPipeline100)m_basePipe).DefaultBufferSize = value;
            }
        }

        public int EngineThreads
        {
            get
            {
                return ((IDTSPipeline100)m_basePipe).EngineThreads;
            }
            set
            {
                ((IDTSPipeline100)m_basePipe).EngineThreads = value;
            }
        }

        /// <summary>
        /// Write-only; the value goes straight to the native pipeline.
        /// </summary>
        public IDTSComponentEvents100 Events
        {
            set
            {
                ((IDTSPipeline100)m_basePipe).Events = value;
            }
        }

        public int GetNextPasteID()
        {
            return ((IDTSPipeline100)m_basePipe).GetNextPasteID();
        }

        public bool RunInOptimizedMode
        {
            get
            {
                return ((IDTSPipeline100)m_basePipe).RunInOptimizedMode;
            }
            set
            {
                ((IDTSPipeline100)m_basePipe).RunInOptimizedMode = value;
            }
        }

        public IDTSVariableDispenser100 VariableDispenser
        {
            set
            {
                ((IDTSPipeline100)m_basePipe).VariableDispenser = value;
            }
        }

        public IDTSCustomPropertyCollection100 get_PersistenceCustomPropertyCollection(Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistenceFormat Format)
        {
            return ((IDTSPipeline100)m_basePipe).get_PersistenceCustomPropertyCollection(Format);
        }

        #endregion

        #region IDTSObjectModel100 Members

        /// <summary>
        /// Object-model members forward the same way. ComponentMetaDataCollection and
        /// PathCollection are what DynamicSetup and the dynamic components read and change.
        /// </summary>
        public bool AutoGenerateIDForNewObjects
        {
            get
            {
                return ((IDTSPipeline100)m_basePipe).AutoGenerateIDForNewObjects;
            }
            set
            {
                ((IDTSPipeline100)m_basePipe).AutoGenerateIDForNewObjects = value;
            }
        }

        public IDTSComponentMetaDataCollection100 ComponentMetaDataCollection
        {
            get
            {
                return ((IDTSPipeline100)m_basePipe).ComponentMetaDataCollection;
            }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSObject100 GetObjectByID(int lID)
        {
            return ((IDTSPipeline100)m_basePipe).GetObjectByID(lID);
        }

        public void New()
        {
            ((IDTSPipeline100)m_basePipe).New();
        }

        public IDTSPathCollection100 PathCollection
        {
            get
            {
                return ((IDTSPipeline100)m_basePipe).PathCollection;
            }
        }

        #endregion

        #region IDTSHasInternalProperties100 Members

        /// <summary>
        /// Internal properties forward through m_baseProps rather than through the IDTSPipeline100
        /// cast.
        /// </summary>
        public void GetInternalProperties(IDTSProperties100 props)
        {
            m_baseProps.GetInternalProperties(props);
        }

        public int GetInternalPropertiesVersion()
        {
            return m_baseProps.GetInternalPropertiesVersion();
        }
        #endregion

        #region IDynamicSources Members

        /// <summary>
        /// One dynamic component's settings, keyed by the Dynamic constants. The ID value is read
        /// back as an int and CLSID as a string, so those keys must hold values of those types.
        /// </summary>
        public class DynamicComponentProperties : SerializableDictionary<string, object>, ICloneable
        {
            #region ICloneable Members

            public DynamicComponentProperties()
            {
            }

            public object Clone()
            {
                // Deep copy by XML round trip: the instance is serialized into a throwaway element
                // and deserialized as this same runtime type, so every stored value must be
                // serializable by Utils.
                XmlDocument doc = new XmlDocument();
                XmlElement element = doc.CreateElement("temp");
                Utils.SerializeObject(element, this);
                return Utils.DeserializeObject(element, this.GetType());
            }

            #endregion
        }

        /// <summary>
        /// Key names used inside DynamicComponentProperties.
        /// </summary>
        internal class Dynamic
        {
            /// <summary>
            /// Pipeline ID of the configured component, stored as an int. DynamicSetup and
            /// ComponentMetaData look the component up by it.
            /// </summary>
            public const string ID = "ID";
            /// <summary>
            /// String matched against the Clsid fields that DynamicComponent's static constructor
            /// collects, to choose the implementing class.
            /// </summary>
            public const string CLSID = "CLSID";
            /// <summary>
            /// Value passed to the source's OutputCollection indexer to pick the output that gains
            /// columns.
            /// </summary>
            public const string Output = "Output";
            /// <summary>
            /// Stored FilterTypes value that tells _SetupFilter how to read Filter.
            /// </summary>
            public const string FilterType = "FilterType";
            /// <summary>
            /// Regex text, file connection name or variable name, according to FilterType.
            /// </summary>
            public const string Filter = "Filter";
            public const string Input = "Input";
            /// <summary>
            /// Bool choosing whether Mapping names a variable (true) or a file connection (false).
            /// </summary>
            public const string IsMappingVariable = "IsMappingVariable";
            /// <summary>
            /// Name of the variable or file connection holding the source-to-destination column
            /// mapping. With a file connection, an empty name means no mapping.
            /// </summary>
            public const string Mapping = "Mapping";
            /// <summary>
            /// Delimiter given to columns added to delimited flat files, and used to parse the
            /// first row of a delimited source.
            /// </summary>
            public const string ColumnDelimiter = "ColumnDelimiter";
            /// <summary>
            /// Name of the variable whose int value is the column count for fixed-width and
            /// ragged-right sources.
            /// </summary>
            public const string ColumnsCount = "ColumnsCount";
            /// <summary>
            /// Width for columns added in ragged-right layout.
            /// </summary>
            public const string ColumnWidth = "ColumnWidth";
            /// <summary>
            /// Name of the file connection holding the mapping file that the EDI source reads.
            /// </summary>
            public const string Configuration = "Configuration";
        }

        /// <summary>
        /// How _SetupFilter turns Filter into a column filter. DirectInput uses the text as a
        /// regex, FileConnection reads one column name per line of the file, and Variable uses the
        /// variable's value.
        /// </summary>
        public enum FilterTypes
        {
            DirectInput,
            FileConnection,
            Variable
        }

        private void _LoadSharedDataFlow(Microsoft.SqlServer.MSXML6.IXMLDOMElement rootElement, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSInfoEvents100 pEvents)
        {
            // The linked file is read with System.Xml, keeping significant whitespace. It then
            // serves both as the MSXML copy for the base pipeline and as the XmlElement the script
            // task loads.
            XmlDocument dataFlowXml = new XmlDocument();
            XmlTextReader textReader = new XmlTextReader(DataFlowLink);
            try
            {
                textReader.WhitespaceHandling = WhitespaceHandling.Significant;
                dataFlowXml.Load(textReader);
            }
            finally
            {
                // The reader is closed even when the file is not well-formed XML.
                textReader.Close();
            }
            Microsoft.SqlServer.MSXML6.IXMLDOMDocument doc = new Microsoft.SqlServer.MSXML6.DOMDocumentClass();
            try
            {
                // The native pipeline loads from an MSXML copy of the file, in place of whatever
                // the package XML holds for the pipeline.
                doc.loadXML(dataFlowXml.InnerXml);
                _GetBasePersist().LoadFromXML(doc.documentElement, pEvents);
                InfoEventsImpl events = null;
                // Unlike the inline path, events stay null when no sink was supplied.
                if (pEvents != null)
                {
                    events = new InfoEventsImpl(pEvents);
                }
                // The script project must be a ScriptProject child of the linked file's root. When
                // it is absent, null is passed to ScriptTask.LoadFromXML.
                XmlNode node = dataFlowXml.DocumentElement.SelectSingleNode("ScriptProject");
                ScriptTask.LoadFromXML((XmlElement)node, events);
            }
            finally
            {
                // The temporary MSXML document is released in every case, since it was only needed
                // for the base load.
                Marshal.ReleaseComObject(doc);
            }
        }

        private IDTSComponentPersist100 _GetBasePersist()
        {
            // GetUniqueObjectForIUnknown returns a new wrapper each time rather than the cached
            // one, so each load and save talks to the persistence interface through its own
            // wrapper.
            return (IDTSComponentPersist100)Marshal.GetUniqueObjectForIUnknown(Marshal.GetIUnknownForObject(m_basePersist));
        }

        #endregion

        #region Dynamic Components Jungle

        internal class Consts
        {
            /// <summary>
            /// Component category under which RegisterServer lists the task and from which
            /// UnregisterServer removes it.
            /// </summary>
            public const string TaskCategoryGuid = "F3255910-E58B-4507-B39C-D2BF73B403FE";
        }

        /// <summary>
        /// Applies the dynamic metadata in its constructor and undoes it in Dispose. Execute keeps
        /// it alive for exactly the base pipeline run.
        /// </summary>
        internal class DynamicSetup : IDisposable
        {
            private DataFlowTaskPlus10 m_dataFlow;
            private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 m_connections;
            private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 m_variableDispenser;
            private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 m_events;
            private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 m_log;
            /// <summary>
            /// Components built by the constructor, in an order Dispose relies on: the destinations
            /// of each source come before the source itself.
            /// </summary>
            private ArrayList m_dynamicComps;

            public DynamicSetup(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log)
            {
                m_dataFlow = dataFlow;
                m_connections = connections;
                m_variableDispenser = variableDispenser;
                m_events = events;
                m_log = log;
                m_dynamicComps = _InitDynamicComponents();
            }

            #region IDisposable Members

            public void Dispose()
            {
                // Because of the list order, destinations restore before their source. This
                // matters because a destination's Restore reads SourceComponent.NewColumns, which
                // the source's own Restore sets to null. An exception here stops the remaining
                // restores.
                foreach (IDisposable d in m_dynamicComps)
                {
                    d.Dispose();
                }
                // Clearing the list makes a second Dispose a no-op.
                m_dynamicComps.Clear();
            }
            #endregion

            private void _WriteLog(string message)
            {
                if (m_log != null)
                {
                    byte[] data = null;
                    // Logged under the event name 'Dynamic Setup', with the current time as both
                    // start and end and no data bytes.
                    m_log.Log("Dynamic Setup", null, null, null, null, null,
                        message, DateTime.Now, DateTime.Now, 0, ref data);
                }
            }

            private ArrayList _InitDynamicComponents()
            {
                ArrayList compsList = new ArrayList();
                // Reads the configured array through the owning task; an empty array yields an
                // empty list.
                DynamicComponentProperties[] dynamicComps = (DynamicComponentProperties[])m_dataFlow.DynamicComponents;
                if (dynamicComps.Length > 0)
                {
                    // Collect
                    ArrayList sourceComps = _GetComponents(Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSObjectType.OT_SOURCE);
                    // Sources and destinations are told apart by the pipeline object type of the
                    // component each property set points at. Since sources drive setup, nothing is
                    // built unless both lists are non-empty.
                    ArrayList destinationComps = _GetComponents(Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSObjectType.OT_DESTINATION);
                    // Since sources are the initializers, we need both sources and destinations.
                    if (sourceComps.Count > 0 && destinationComps.Count > 0)
                    {
                        // Adjacency of the whole pipeline, built once and shared by every
                        // source-destination check.
                        Hashtable flowPaths = _GetFlowPaths();
                        foreach (DynamicComponentProperties sourceComp in sourceComps)
                        {
                            // Constructing the source also sets up its filter. The cast throws
                            // InvalidCastException if the CLSID names a destination class.
                            DynamicSourceComponent comp = (DynamicSourceComponent)DynamicComponent.Create(m_dataFlow, m_connections, m_variableDispenser,
                                m_events, m_log, sourceComp);
                            // Finds and adds the source's new columns before any destination reads
                            // NewColumns.
                            comp.Setup();
                            foreach (DynamicComponentProperties destinationComp in destinationComps)
                            {
                                // Only destinations reachable from this source through pipeline
                                // paths get columns. For source 1, destinations 5 and 7, and paths
                                // 1->3 and 3->5, destination 5 is built and 7 is not.
                                int[] flowPath = _GetFlowPath(flowPaths, sourceComp, destinationComp);
                                if (flowPath != null)
                                {
                                    _WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicFlowBuild_2P,
                                        sourceComp["ID"], destinationComp["ID"]));
                                    // Create destination dynamically.
                                    DynamicDestinationComponent destination =
                                        (DynamicDestinationComponent)DynamicComponent.Create(m_dataFlow, m_connections, m_variableDispenser,
                                        m_events, m_log, destinationComp);
                                    // Assigned before Setup. The setter drops a source that found
                                    // no new columns, which turns the destination's Setup and
                                    // later Restore into no-ops.
                                    destination.SourceComponent = comp;
                                    destination.Setup();
                                    // A destination reachable from several sources gets a separate
                                    // instance per source, and each instance adds that source's
                                    // columns.
                                    compsList.Add(destination);
                                }
                            }
                            // Added after its destinations so that Dispose restores them first.
                            compsList.Add(comp);
                        }
                    }
                }
                return compsList;
            }

            private ArrayList _GetComponents(Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSObjectType objectType)
            {
                ArrayList comps = new ArrayList();
                // Looks up each configured ID in the pipeline. IDs that no longer match a
                // component are skipped silently.
                IDTSComponentMetaDataCollection100 components = ((IDTSPipeline100)m_dataFlow).ComponentMetaDataCollection;
                DynamicComponentProperties[] dynamicComps = (DynamicComponentProperties[])m_dataFlow.DynamicComponents;
                foreach (DynamicComponentProperties dynamicComp in dynamicComps)
                {
                    IDTSComponentMetaData100 comp = (IDTSComponentMetaData100)Utils.GetObjectByID(components, (int)dynamicComp[Dynamic.ID]);
                    // Bitwise test on the object type, so any component whose type includes the
                    // requested flag is taken.
                    if (comp != null && (comp.ObjectType & objectType) != 0)
                    {
                        _WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicFoundComponent_2P, objectType.ToString(), comp.Name));
                        // The property set is collected rather than the metadata, since
                        // DynamicComponent.Create needs the set.
                        comps.Add(dynamicComp);
                    }
                }
                return comps;
            }

            private Hashtable _GetFlowPaths()
            {
                // Maps each path's start component ID to an ArrayList of end component IDs. Paths
                // 1->3, 3->5 and 3->7 give {1: [3], 3: [5, 7]}. Components with no outgoing path
                // have no entry.
                Hashtable flowPaths = new Hashtable();
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSPathCollection100 paths =
                    ((IDTSObjectModel100)m_dataFlow).PathCollection;
                foreach (IDTSPath100 path in paths)
                {
                    int startID = path.StartPoint.Component.ID;
                    int endID = path.EndPoint.Component.ID;
                    if (!flowPaths.Contains(startID))
                    {
                        flowPaths[startID] = new ArrayList();
                    }
                    ArrayList list = (ArrayList)flowPaths[startID];
                    list.Add(endID);
                }
                return flowPaths;
            }

            private int[] _GetFlowPath(Hashtable flowPaths, DynamicComponentProperties source, DynamicComponentProperties destination)
            {
                // Returns null when the destination is not reachable; the caller only tests for
                // non-null.
                int[] path = null;
                int startID = (int)source[Dynamic.ID];
                int endID = (int)destination[Dynamic.ID];
                Stack flowPath = new Stack();
                // The stack starts with the source ID. _GetPath pushes intermediate IDs and pops
                // dead ends.
                flowPath.Push(startID);
                if (_GetPath(flowPaths, flowPath, ((ArrayList)flowPaths[startID]), endID))
                {
                    // _GetPath does not push the ID it found, so it is added here.
                    flowPath.Push(endID);
                    path = new int[flowPath.Count];
                    // Stack.CopyTo writes top-first, so the array is reversed into
                    // source-to-destination order. For 1->3->5 the stack copies as [5, 3, 1] and
                    // becomes [1, 3, 5].
                    flowPath.CopyTo(path, 0);
                    Array.Reverse(path);
                }
                return path;
            }

            private bool _GetPath(Hashtable flowList, Stack path, ArrayList list, int searchID)
            {
                // Depth-first search that stops at the first route found, which need not be the
                // shortest.
                bool found = false;
                // Components without outgoing paths end the search.
                if (list == null)
                {
                    return found;
                }
                // Direct successors are checked before descending, so a one-hop route is found
                // without recursion.
                if (list.Contains(searchID))
                {
                    found = true;
                }
                else
                {
                    // Each child is pushed before the recursive call and popped if no route leads
                    // through it, which keeps the stack equal to the current route. Nodes are not
                    // marked as visited, so a node reached along several routes is searched once
                    // per route.
                    foreach (int id in list)
                    {
                        path.Push(id);
                        if (_GetPath(flowList, path, (ArrayList)flowList[id], searchID))
                        {
                            found = true;
                            break;
                        }
                        else
                        {
                            path.Pop();
                        }
                    }
                }
                return found;
            }
        }

        // Dynamic components support
        internal abstract class DynamicComponent : IDisposable
        {
            /// <summary>
            /// Base for components changed at run time. It holds the run-time services and the
            /// property set, finds its pipeline metadata by ID, and pairs Setup with Restore
            /// through Dispose.
            /// </summary>
            protected DataFlowTaskPlus10 m_dataFlow;
            protected Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 m_connections;
            protected Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 m_variableDispenser;
            protected Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 m_events;
            protected Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 m_log;
            protected DynamicComponentProperties m_props;
            /// <summary>
            /// Maps the Clsid string of each concrete subclass to its Type. The static constructor
            /// fills it once, and afterwards it is only read.
            /// </summary>
            private static Hashtable g_dynamicTypes = new Hashtable();

            static DynamicComponent()
            {
                // Enumerate all DynamicComponent(s) looking for CLSID overrides.
                Type dynamicCompType = typeof(DynamicComponent);
                // Scans every type in this assembly, so a new component class registers itself
                // just by deriving from DynamicComponent.
                Type[] types = Assembly.GetExecutingAssembly().GetTypes();
                foreach (Type t in types)
                {
                    // IsSubclassOf includes indirect subclasses; abstract intermediates such as
                    // DynamicDbSource are skipped.
                    if (t.IsAbstract == false && t.IsSubclassOf(dynamicCompType))
                    {
                        // Reads a public static field named Clsid declared on the type itself;
                        // without FlattenHierarchy, an inherited one is not found. A missing field
                        // throws inside the type initializer, which makes every later use of
                        // DynamicComponent fail. If two classes share a Clsid, only the later one
                        // stays in the table.
                        string clsid = (string)t.InvokeMember("Clsid",
                            BindingFlags.GetField | BindingFlags.Static | BindingFlags.Public, null, null, new object[0]);
                        g_dynamicTypes[clsid] = t;
                    }
                }
            }

            public DynamicComponent(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser,
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
            {
                m_dataFlow = dataFlow;
                m_connections = connections;
                m_variableDispenser = variableDispenser;
                m_events = events;
                m_log = log;
                m_props = props;
                // Created last because ComponentMetaData reads m_dataFlow and m_props, which must
                // already be assigned.
                m_errorSupport = new Microsoft.SqlServer.Dts.ManagedMsg.DataflowErrorSupport(ComponentMetaData);
            }

            #region IDisposable Members

            public void Dispose()
            {
                // Disposing undoes Setup through the subclass's Restore.
                Restore();
            }
            #endregion

            public static DynamicComponent Create(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser,
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
            {
                // The CLSID string chooses the subclass; an unknown one throws before any
                // reflection is done.
                string clsid = (string)props[Dynamic.CLSID];
                if (IsSupported(clsid) == false)
                {
                    throw new Exception("Unsupported dynamic component.");
                }
                Type type = (Type)g_dynamicTypes[clsid];
                // Every concrete subclass must declare a public constructor with exactly these six
                // parameter types. Otherwise GetConstructor returns null and the Invoke below
                // throws.
                ConstructorInfo ctor = type.GetConstructor(
                    new Type[] {
                         typeof(DataFlowTaskPlus10),
                         typeof(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100),
                         typeof(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100),
                         typeof(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100),
                         typeof(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100),
                         typeof(DynamicComponentProperties)
                     });
                // Exceptions from the subclass constructor, such as a failing filter or mapping
                // load, arrive wrapped in TargetInvocationException.
                return (DynamicComponent)ctor.Invoke(new object[]{
                         dataFlow, connections, variableDispenser, events, log, props
                     });
            }

            public static bool IsSupported(string clsid)
            {
                // True only for CLSIDs collected by the static constructor.
                return g_dynamicTypes.Contains(clsid);
            }

            public IDTSOutput100 GetErrorOutput()
            {
                // Returns the first output flagged as an error output, or null when the component
                // has none.
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 output = null;
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputCollection100 outputs = ComponentMetaData.OutputCollection;
                for (int ii = outputs.Count, jj = 0; jj < ii; jj++)
                {
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 localOut = outputs[jj];
                    if (localOut.IsErrorOut)
                    {
                        output = localOut;
                        break;
                    }
                }
                return output;
            }

            public abstract void Setup();

            public abstract void SetColumnType(string column, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage);

            /// <summary>
            /// Resolved from the pipeline by the stored ID on every access rather than cached.
            /// </summary>
            public IDTSComponentMetaData100 ComponentMetaData
            {
                get
                {
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaDataCollection100 components =
                        ((IDTSPipeline100)m_dataFlow).ComponentMetaDataCollection;
                    return components.GetObjectByID((int)m_props[Dynamic.ID]);
                }
            }

            /// <summary>
            /// Uses only the first runtime connection of the component, and throws when the
            /// component has none. Returns the managed wrapper of the manager with that ID.
            /// </summary>
            protected Microsoft.SqlServer.Dts.Runtime.ConnectionManager ConnectionManager
            {
                get
                {

                    string managerID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 manager = m_connections[managerID];
                    return Microsoft.SqlServer.Dts.Runtime.DtsConvert.GetWrapper(manager);
                }
            }

            Microsoft.SqlServer.Dts.ManagedMsg.DataflowErrorSupport m_errorSupport;
            protected Microsoft.SqlServer.Dts.ManagedMsg.ErrorSupport ErrorSupport
            {
                get { return m_errorSupport; }
            }


            /// <summary>
            /// The base Restore does nothing; subclasses override it to remove what their Setup
            /// added.
            /// </summary>
            protected virtual void Restore()
            {
            }

            protected void WriteLog(string message)
            {
                if (m_log != null)
                {
                    byte[] data = null;
                    // Same logging shape as DynamicSetup's, under the event name 'Dynamic
                    // Component'.
                    m_log.Log("Dynamic Component", null, null, null, null, null,
                           message, DateTime.Now, DateTime.Now, 0, ref data);
                }
            }

            protected object GetVariable(string varName)
            {
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariables100 vars = null;
                object val = null;
                // Locks one variable for read, copies its value and unlocks it. The filter and
                // mapping code then inspects the returned object's type.
                m_variableDispenser.LockOneForRead(varName, ref vars);
                val = vars[varName].Value;
                vars.Unlock();
                return val;
            }

            protected string GetFileConnection(string managerName)
            {
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 manager = m_connections[managerName];
                Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionFile = Microsoft.SqlServer.Dts.Runtime.DtsConvert.GetWrapper(manager);
                // AcquireConnection on a file connection manager yields the file path, which this
                // cast expects.
                return (string)connectionFile.AcquireConnection(null);
            }
        }

        internal abstract class DynamicSourceComponent : DynamicComponent
        {
            /// <summary>
            /// Names of the columns this source adds. It is null until Setup and after Restore, and
            /// null also means Setup found nothing to add.
            /// </summary>
            protected string[] m_newColumns = null;

            public DynamicSourceComponent(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser,
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
                // The filter is resolved once, at construction. The filter variable or file is
                // therefore read before Setup, and any error in it surfaces from
                // DynamicComponent.Create.
                _SetupFilter();
            }

            #region DynamicSourceComponent Members

            public override void Setup()
            {
                // The base Setup creates pipeline columns for names a subclass has already put in
                // m_newColumns. DynamicDbSource and its descendants override it, because their
                // column discovery already creates the columns.
                int count = NewColumns.Length;
                IDTSOutput100 output = GetOutput();
                for (int ii = 0; ii < count; ii++)
                {
                    string newColumn = NewColumns[ii];
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 extColumn =
                        output.ExternalMetadataColumnCollection.New();
                    extColumn.Name = newColumn;
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 column =
                        output.OutputColumnCollection.New();
                    column.Name = newColumn;
                    column.ExternalMetadataColumnID = extColumn.ID;
                    // New columns redirect rows on error and truncation instead of failing the
                    // component.
                    column.ErrorRowDisposition = DTSRowDisposition.RD_RedirectRow;
                    column.TruncationRowDisposition = DTSRowDisposition.RD_RedirectRow;
                    // Every added column starts as DT_WSTR of length 255. The call is virtual, so
                    // the flat-file source's override also updates the connection manager column
                    // of the same name.
                    SetColumnType(newColumn, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 255, 0, 0, 0);
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicCreatedColumn_2P, newColumn, ComponentMetaData.Name));
                }
            }

            public override void SetColumnType(string column, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
            {
                IDTSOutput100 output = GetOutput();
                // Both columns are found by name, so the output column and its external metadata
                // column must share the name Setup gave them.
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 outputCol = output.OutputColumnCollection[column];
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 ecol =
                    output.ExternalMetadataColumnCollection[column];
                outputCol.SetDataTypeProperties(eDataType, lLength, lPrecision, lScale, lCodePage);
                ecol.DataType = eDataType;
                ecol.Precision = lPrecision;
                ecol.Scale = lScale;
                ecol.CodePage = lCodePage;
            }

            public IDTSOutput100 GetOutput()
            {
                // The stored Output value goes straight to the collection indexer.
                IDTSOutput100 output = ComponentMetaData.OutputCollection[m_props[Dynamic.Output]];
                return output;
            }
            #endregion

            public string[] NewColumns
            {
                get
                {
                    return m_newColumns;
                }
            }

            protected override void Restore()
            {
                // Walks the same names Setup added, and removes each output column together with
                // the external metadata column it points at.
                int count = NewColumns.Length;
                IDTSOutput100 output = GetOutput();
                for (int ii = 0; ii < count; ii++)
                {
                    string sourceColumn = NewColumns[ii];
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 outputCol =
                        output.OutputColumnCollection[sourceColumn];
                    output.ExternalMetadataColumnCollection.RemoveObjectByID(outputCol.ExternalMetadataColumnID);
                    output.OutputColumnCollection.RemoveObjectByID(outputCol.ID);
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P, sourceColumn, ComponentMetaData.Name));
                }
                // Returns the source to its pre-Setup state, in which NewColumns is null.
                m_newColumns = null;
            }

            /// <summary>
            /// Gets a new list of columbs to be added to the component.
            /// </summary>
            /// <returns></returns>
            protected virtual string[] FilterSource(string[] columns)
            {
                // The regex and set filters are exclusive, and the regex takes precedence; with
                // neither, every column is kept. The loops run backwards so that RemoveAt does not
                // shift entries not yet visited.
                ArrayList arrayList = new ArrayList(columns);
                if (m_regExFilter != null)
                {
                    int count = arrayList.Count;
                    for (int ii = count - 1; ii >= 0; ii--)
                    {
                        string s = (string)arrayList[ii];
                        // IsMatch accepts a match anywhere in the name unless the pattern is
                        // anchored. With the filter 'ID', the names CustID and Name keep only
                        // CustID.
                        if (m_regExFilter.IsMatch(s) == false)
                        {
                            arrayList.RemoveAt(ii);
                        }
                    }
                }
                else if (m_hashFilter != null)
                {
                    int count = arrayList.Count;
                    for (int ii = count - 1; ii >= 0; ii--)
                    {
                        string s = (string)arrayList[ii];
                        // Set filtering is exact and case-sensitive: with the set {A, C}, the
                        // names [A, B, C] become [A, C].
                        if (m_hashFilter.Contains(s) == false)
                        {
                            arrayList.RemoveAt(ii);
                        }
                    }
                }

                // Return null if no columns to process
                string[] newColumns = (string[])arrayList.ToArray(typeof(string));
                // An empty result is returned as null, which callers treat as nothing to add.
                if (newColumns.Length == 0)
                {
                    newColumns = null;
                }

                return newColumns;
            }

            /// <summary>
            /// _SetupFilter sets at most one of these two filters; both null means no filtering.
            /// </summary>
            private Regex m_regExFilter = null;
            private Hashtable m_hashFilter = null;
            private void _SetupFilter()
            {
                object filter = null;
                // The stored object is unboxed into FilterTypes. A value matching none of the
                // cases leaves filter null.
                switch ((FilterTypes)m_props[Dynamic.FilterType])
                {
                    case FilterTypes.DirectInput:
                        filter = (string)m_props[Dynamic.Filter];
                        break;
                    case FilterTypes.FileConnection:
                        {
                            string fileName = GetFileConnection((string)m_props[Dynamic.Filter]);
                            // Each line of the file becomes one allowed column name. The resulting
                            // string[] lands in the ICollection branch below.
                            filter = File.ReadAllLines(fileName);
                        }
                        break;
                    case FilterTypes.Variable:
                        // The variable's value may be a string, a collection of names or an ADO
                        // Recordset; each shape is handled below.
                        filter = GetVariable((string)m_props[Dynamic.Filter]);
                        break;
                }
                if (filter != null)
                {
                    // A non-empty string is compiled as a case-insensitive, culture-invariant
                    // regex. An empty string matches none of the later branches, so it leaves both
                    // filters null and every column is kept.
                    if (filter is string && string.IsNullOrEmpty((string)filter) == false)
                    {
                        RegexOptions options = RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
                        m_regExFilter = new Regex((string)filter, options);
                    }
                    else // Not string
                    {
                        // Non-generic collections, including arrays. Each element is cast to
                        // string, so a non-string element throws InvalidCastException. Duplicates
                        // collapse into one key.
                        if (filter is ICollection)
                        {
                            m_hashFilter = new Hashtable();
                            ICollection collection = (ICollection)filter;
                            foreach (string key in collection)
                            {
                                m_hashFilter[key] = null;
                            }
                        }
                        else if (filter is ICollection<string>)
                        {
                            // Generic string collections that do not implement ICollection.
                            m_hashFilter = new Hashtable();
                            ICollection<string> collection = (ICollection<string>)filter;
                            foreach (string key in collection)
                            {
                                m_hashFilter[key] = null;
                            }
                        }
                        else if (filter is Recordset)
                        {
                            // Takes the first field of each row, from the recordset's current
                            // position to EOF, and leaves the recordset at EOF afterwards.
                            m_hashFilter = new Hashtable();
                            Recordset rs = (Recordset)filter;
                            while (rs.EOF == false)
                            {
                                string name = rs.Fields[0].Value.ToString();
                                m_hashFilter[name] = null;
                                rs.MoveNext();
                            }
                        }
                    }
                }
            }
        }

        //
        // Implementations.
        //

        #region IODBC
        internal abstract class DynamicDbSource : DynamicSourceComponent
        {
            /// <summary>
            /// Base for sources whose own design-time component can find columns again. That
            /// discovery adds the columns itself; this class then prunes them, types them, and
            /// removes them from the error output as well.
            /// </summary>
            public DynamicDbSource(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            public override void Setup()
            {
                // Discovery replaces the base Setup. The columns already exist afterwards, so only
                // the name list is stored.
                m_newColumns = _GetNewColumns();
            }

            public override void SetColumnType(string column, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
            {
                base.SetColumnType(column, eDataType, lLength, lPrecision, lScale, lCodePage);
                // The error output mirrors the regular output column by name and receives the same
                // type.
                IDTSOutput100 errorOut = GetErrorOutput();
                // Some components doe not have error output at all
                if (errorOut != null)
                {
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 errorOutputCol =
                        errorOut.OutputColumnCollection[column];
                    errorOutputCol.SetDataTypeProperties(eDataType, lLength, lPrecision, lScale, lCodePage);
                    // ODBC destination doesn't define extraneous metadata for error output columns.
                    if (errorOutputCol.ExternalMetadataColumnID != 0)
                    {
                        Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 errorOutputExtCol =
                            errorOut.ExternalMetadataColumnCollection[errorOutputCol.ExternalMetadataColumnID];
                        errorOutputExtCol.DataType = eDataType;
                        errorOutputExtCol.Precision = lPrecision;
                        errorOutputExtCol.Scale = lScale;
                        errorOutputExtCol.CodePage = lCodePage;
                    }
                }
            }

            protected override void Restore()
            {
                // Nothing was added when discovery found no columns, so there is nothing to undo.
                if (m_newColumns == null)
                {
                    return;
                }

                IDTSOutput100 output = GetOutput();
                IDTSOutput100 errorOut = GetErrorOutput();
                // Removes the error-output copies first. The base Restore then removes the regular
                // output columns and clears the list.
                for (int ii = 0, nn = m_newColumns.Length; ii < nn; ii++)
                {
                    string sourceColumn = m_newColumns[ii];
                    // Some components doe not have error output at all
                    if (errorOut != null)
                    {
                        Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 nosourceCol =
                            errorOut.OutputColumnCollection[sourceColumn];
                        // ODBC destination doesn't define extraneous metadata for error output columns.
                        if (nosourceCol.ExternalMetadataColumnID != 0)
                        {
                            errorOut.ExternalMetadataColumnCollection.RemoveObjectByID(nosourceCol.ExternalMetadataColumnID);
                        }
                        errorOut.OutputColumnCollection.RemoveObjectByID(nosourceCol.ID);
                    }
                }
                base.Restore();
            }

            protected override string[] FilterSource(string[] columns)
            {
                // Discovery has already created every new column, so columns the filter rejects
                // must be deleted again here. With discovered [X, Y, Z] and a filter keeping X, Y
                // and Z are removed from both outputs and [X] is returned.
                string[] newColumns = base.FilterSource(columns);
                if (newColumns == null)
                {
                    // Treated as empty, so that all discovered columns count as discarded when
                    // none passes the filter.
                    newColumns = new string[0];
                }

                IDTSOutput100 output = GetOutput();
                IDTSOutput100 errorOut = GetErrorOutput();

                // Discarded names are those in the discovered list but not in the kept list.
                IEnumerable<string> discardedColumns = Algorithms.SetDifference(columns, newColumns);
                string[] truncColumns = new string[Algorithms.Count(discardedColumns)];
                Algorithms.Copy<string>(discardedColumns, truncColumns, 0);
                for (int ii = 0, nn = truncColumns.Length; ii < nn; ii++)
                {
                    string sourceColumn = truncColumns[ii];
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 col = output.OutputColumnCollection[sourceColumn];
                    output.ExternalMetadataColumnCollection.RemoveObjectByID(col.ExternalMetadataColumnID);
                    output.OutputColumnCollection.RemoveObjectByID(col.ID);
                    // Some components doe not have error output at all
                    if (errorOut != null)
                    {
                        Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 nosourceCol =
                            errorOut.OutputColumnCollection[sourceColumn];
                        // ODBC destination doesn't define extraneous metadata for error output columns.
                        if (nosourceCol.ExternalMetadataColumnID != 0)
                        {
                            errorOut.ExternalMetadataColumnCollection.RemoveObjectByID(nosourceCol.ExternalMetadataColumnID);
                        }
                        errorOut.OutputColumnCollection.RemoveObjectByID(nosourceCol.ID);
                    }
                }

                // After the removals, an empty list is turned back into null, matching the base
                // contract.
                if (newColumns.Length == 0)
                {
                    newColumns = null;
                }
                return newColumns;
            }

            private string[] _GetNewColumns()
            {
                string[] newColumns = null;

                // Snapshot of the external column names before reinitialization, to compare
                // against afterwards.
                IDTSOutput100 output = GetOutput();
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumnCollection100 enumerator =
                    output.ExternalMetadataColumnCollection;
                int count = enumerator.Count;
                string[] original = new string[count];
                for (int ii = 0; ii < count; ii++)
                {
                    string id = enumerator[ii].Name;
                    original[ii] = id;
                }

                // Get the new columns by reinitializing the MetaData
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 comp = ComponentMetaData;

                // Set up for reinitialize, will require a connection for custom connection access
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.CManagedComponentWrapper wrapper = comp.Instantiate();
                // Runtime connections are bound to their managers before AcquireConnections and
                // unbound again after ReleaseConnections, so that the design-time component can
                // acquire them.
                InitializeConnections();
                ((Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSDesigntimeComponent100)wrapper).AcquireConnections(null);

                // Calling reinitialize on the metadata in preparation to grab new columns
                ((Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSDesigntimeComponent100)wrapper).ReinitializeMetaData();

                // Release the connections
                ((Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSDesigntimeComponent100)wrapper).ReleaseConnections();
                CloseConnections();

                // Reads the same collection again after ReinitializeMetaData has rebuilt it.
                count = enumerator.Count;
                string[] reinitColumns = new string[count];
                for (int ii = 0; ii < count; ii++)
                {
                    string id = enumerator[ii].Name;
                    reinitColumns[ii] = id;
                }

                // The new columns are the names present now but not before: [A, B] before and [A,
                // B, C, D] after give [C, D]. Columns that reinitialization dropped are not
                // reported.
                IEnumerable<string> columns = Algorithms.SetDifference(reinitColumns, original);
                newColumns = new string[Algorithms.Count(columns)];
                Algorithms.Copy(columns, newColumns, 0);
                return FilterSource(newColumns);
            }

            protected void InitializeConnections()
            {
                IDTSRuntimeConnectionCollection100 rtConnections = ComponentMetaData.RuntimeConnectionCollection;

                foreach (IDTSRuntimeConnection100 conn in rtConnections)
                {
                    // Runtime connections without an assigned manager ID are left untouched.
                    string connID = conn.ConnectionManagerID;
                    // Only set a ConnectionManager if the RuntimeConnection has one assigned to it
                    if (string.IsNullOrEmpty(connID) == false)
                    {
                        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 conMgr = m_connections[connID];
                        conn.ConnectionManager = conMgr;
                    }
                }
            }

            protected void CloseConnections()
            {
                IDTSRuntimeConnectionCollection100 rtConnections = ComponentMetaData.RuntimeConnectionCollection;

                foreach (IDTSRuntimeConnection100 conn in rtConnections)
                {
                    // Clears the manager of every runtime connection, including ones
                    // InitializeConnections skipped.
                    conn.ConnectionManager = null;
                }
            }
        }

        /// <summary>
        /// EDI source whose columns come from a mapping file. The segment outputs are built by an
        /// EDISource instance driven through reflection.
        /// </summary>
        internal class DynamicEdiSource : DynamicDbSource
        {
            /// <summary>
            /// Assembly-qualified type name matched against the stored CLSID.
            /// </summary>
            public const string Clsid = "WelreRio.SqlServer.SSIS.EDISource, WelreRio.SSISPlus.2008, Version=1.0.0.0, Culture=neutral, PublicKeyToken=16cf490bb80c34ea";
            private PipelineComponent m_sourceAdapter;
            private string m_configBackup;
            public DynamicEdiSource(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
                // A standalone adapter instance is bound, through Utils.SetField, to this
                // component's metadata, variable dispenser and error support. The non-public
                // method invoked in _GetNewColumns therefore acts on this component.
                m_sourceAdapter = new EDISource();
                Utils.SetField(m_sourceAdapter, "m_ComponentMetaData", ComponentMetaData);
                Utils.SetField(m_sourceAdapter, "m_VariableDispenser", variableDispenser);
                Utils.SetField(m_sourceAdapter, "m_ErrorSupport", ErrorSupport);
            }

            #region IDynamicSource Members
            public override void Setup()
            {
                // Load configuration file and deserialize it.
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 filemanager = m_connections[m_props[Dynamic.Configuration]];
                // The Configuration value names the file connection that holds the mapping. Its
                // AcquireConnection yields the path read here.
                string config = File.ReadAllText((string)filemanager.AcquireConnection(null));
                WelreRio.EDI.edimap model = null;
                try
                {
                    // The text is parsed into a mapping model before any metadata is touched, so a
                    // file that fails to parse leaves the component unchanged.
                    model = WelreRio.EDI.EDIParser.parseMappingModel(new StringReader(config));
                }
                catch (Exception x)
                {
                    bool cancel;
                    // The parse message is raised through the component's error support, and then
                    // a bare Exception aborts setup.
                    ErrorSupport.FireErrorWithArgs(unchecked((int)0xC002F304),
                        out cancel, x.Message);
                    throw new Exception();
                }

                // Set custom properties for skeleton.
                m_configBackup = (string)ComponentMetaData.CustomPropertyCollection["MappingXml"].Value;
                // The current MappingXml has been saved for Restore; it is now replaced by the
                // file's text for this run.
                ComponentMetaData.CustomPropertyCollection["MappingXml"].Value = config;

                m_newColumns = _GetNewColumns(model);
            }
            #endregion

            protected override void Restore()
            {
                if (m_newColumns == null)
                {
                    return;
                }

                // Puts back the MappingXml saved in Setup, before the base Restore removes the
                // added columns. The early return above skips this when no columns were added.
                ComponentMetaData.CustomPropertyCollection["MappingXml"].Value = m_configBackup;
                base.Restore();
            }

            private string[] _GetNewColumns(WelreRio.EDI.edimap mappingModel)
            {
                string[] newColumns = null;

                // Snapshot of the external column names before the adapter rebuilds the segments.
                IDTSOutput100 output = GetOutput();
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumnCollection100 enumerator =
                    output.ExternalMetadataColumnCollection;
                int count = enumerator.Count;
                string[] original = new string[count];
                for (int ii = 0; ii < count; ii++)
                {
                    string id = enumerator[ii].Name;
                    original[ii] = id;
                }

                // Initialize designer.
                WelreRio.EDI.segment source, parent;
                // The segment to rebuild is the one whose xmltag equals this output's name.
                _FindSegment(mappingModel.segments.segment, output.Name, out source, out parent);
                if (source == null)
                {
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.EdiSegmentNotFound_1P, output.Name));
                }
                WelreRio.EDI.segment[] segments = mappingModel.segments.segment;
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 rowseOutput = null;
                // A nested segment is rebuilt from its parent's child list, together with the
                // parent's output. A top-level segment uses the top-level list and a null output.
                if (parent != null)
                {
                    segments = parent.segment1;
                    rowseOutput = ComponentMetaData.OutputCollection[parent.xmltag];
                }
                // Invokes the adapter's non-public _SetupSegments by name; this adds the columns
                // to the outputs.
                m_sourceAdapter.GetType().InvokeMember("_SetupSegments",
                    BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, m_sourceAdapter,
                    new object[] { segments, rowseOutput });

                count = enumerator.Count;
                string[] reinitColumns = new string[count];
                for (int ii = 0; ii < count; ii++)
                {
                    string id = enumerator[ii].Name;
                    reinitColumns[ii] = id;
                }

                // Names present after but not before are the new columns. They then pass through
                // the filter and through DynamicDbSource's pruning of rejected columns.
                IEnumerable<string> columns = Algorithms.SetDifference(reinitColumns, original);
                newColumns = new string[Algorithms.Count(columns)];
                Algorithms.Copy(columns, newColumns, 0);
                return FilterSource(newColumns);
            }

            private void _FindSegment(WelreRio.EDI.segment[] segments, string name, out WelreRio.EDI.segment segment, out WelreRio.EDI.segment parent)
            {
                // Depth-first search in which parent ends up as the direct parent of the match.
                // For S1 > S2 > S3, searching for S3 finds it two levels down with parent still
                // null; the S2 level then sets parent to S2, and the S1 level keeps it. A match at
                // the top level leaves parent null.
                segment = null;
                parent = null;
                for (int ii = segments.Length, jj = 0; jj < ii; jj++)
                {
                    WelreRio.EDI.segment descendant = segments[jj];
                    if (descendant.xmltag == name)
                    {
                        segment = descendant;
                        break;
                    }
                    if (descendant.segment1 != null)
                    {
                        // The recursive call writes directly into this call's out parameters. Both
                        // stay null when the subtree has no match, and the loop goes on.
                        _FindSegment(descendant.segment1, name, out segment, out parent);
                        if (segment != null)
                        {
                            // Search for first parent segment.
                            if (parent == null)
                            {
                                parent = descendant;
                            }
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region IOLE
        /// <summary>
        /// Adds nothing to DynamicDbSource; its columns are found by reinitializing the component's
        /// metadata.
        /// </summary>
        internal class DynamicOleSource : DynamicDbSource
        {
            public const string Clsid = "{BCEFE59B-6819-47F7-A125-63753B33ABB7}";

            public DynamicOleSource(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }
        }
        #endregion

        #region IDynamicDestinations
        internal abstract class DynamicDestinationComponent : DynamicComponent
        {
            private DynamicSourceComponent m_source;
            /// <summary>
            /// Maps source column names to destination column names. It is never null, and empty
            /// when no mapping is configured.
            /// </summary>
            private IDictionary m_columnMapping;

            public DynamicDestinationComponent(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
                // The mapping is read at construction, so a bad mapping surfaces from
                // DynamicComponent.Create.
                m_columnMapping = _LoadMapping();
            }

            #region DynamicDestinationComponent Members

            public override void Setup()
            {
                // No source component => no dynamic destinations
                if (SourceComponent == null)
                {
                    return;
                }

                int count = SourceComponent.NewColumns.Length;
                IDTSOutput100 output = SourceComponent.GetOutput();
                // Only the first input receives columns.
                IDTSInput100 input = ComponentMetaData.InputCollection[0];
                for (int ii = 0; ii < count; ii++)
                {
                    string sourceColumn = SourceComponent.NewColumns[ii];
                    // Destination-side names follow the mapping: with the mapping CustName=Name,
                    // the source column CustName becomes the input column Name.
                    string mappedColumn = GetMappedColumn(sourceColumn);
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 extColumn =
                        input.ExternalMetadataColumnCollection.New();
                    extColumn.Name = mappedColumn;
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 column =
                        input.InputColumnCollection.New();
                    // The input column is tied to a new external column of the mapped name, and it
                    // is fed from the source output column through its lineage ID.
                    column.ExternalMetadataColumnID = extColumn.ID;
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 sourceCol =
                        output.OutputColumnCollection[sourceColumn];
                    column.LineageID = sourceCol.ID;
                    // After naming, the external column takes the source column's type through
                    // SetColumnType. That method receives the source name and maps it again.
                    column.Name = mappedColumn;
                    // Preset required column types.
                    SetColumnType(sourceColumn, sourceCol.DataType, sourceCol.Length,
                        sourceCol.Precision, sourceCol.Scale, sourceCol.CodePage);
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicCreatedColumn_2P, sourceColumn, ComponentMetaData.Name));
                }
            }

            public override void SetColumnType(string column, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
            {
                // Callers pass the source name. The external column is found under the mapped name
                // and takes the type, precision, scale and code page given.
                string mappedColumn = GetMappedColumn(column);
                IDTSInput100 input = ComponentMetaData.InputCollection[0];
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 extColumn =
                    input.ExternalMetadataColumnCollection[mappedColumn];
                extColumn.DataType = eDataType;
                extColumn.Precision = lPrecision;
                extColumn.Scale = lScale;
                extColumn.CodePage = lCodePage;
            }

            #endregion

            public DynamicSourceComponent SourceComponent
            {
                get
                {
                    return m_source;
                }
                set
                {
                    // Setting a source that found no new columns stores null, so this destination
                    // treats itself as having nothing to add.
                    m_source = value;
                    // If source doesn't have columns, there is no need for a desitnation.
                    if (m_source != null && m_source.NewColumns == null)
                    {
                        m_source = null;
                    }
                }
            }

            protected override void Restore()
            {
                if (SourceComponent == null)
                {
                    return;
                }

                // Removes, for each mapped name Setup created, the input column and the external
                // column it points at.
                int count = SourceComponent.NewColumns.Length;
                IDTSInput100 input = ComponentMetaData.InputCollection[0];
                for (int ii = 0; ii < count; ii++)
                {
                    string sourceColumn = GetMappedColumn(SourceComponent.NewColumns[ii]);
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 outputCol =
                        input.InputColumnCollection[sourceColumn];
                    input.ExternalMetadataColumnCollection.RemoveObjectByID(outputCol.ExternalMetadataColumnID);
                    input.InputColumnCollection.RemoveObjectByID(outputCol.ID);
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P, sourceColumn, ComponentMetaData.Name));
                }
                // Dropping the source makes a repeated Restore return early.
                SourceComponent = null;
            }

            protected string GetMappedColumn(string column)
            {
                string mappedColumn = column;
                // Unmapped names pass through unchanged.
                if (m_columnMapping.Contains(column))
                {
                    mappedColumn = (string)m_columnMapping[column];
                }
                return mappedColumn;
            }

            private IDictionary _LoadMapping()
            {
                IDictionary map = new Hashtable();
                object filter = null;
                // The mapping comes from a variable when IsMappingVariable is true, and otherwise
                // from the file behind a named file connection. The cast requires a stored bool.
                if ((bool)m_props[Dynamic.IsMappingVariable])
                {
                    filter = GetVariable((string)m_props[Dynamic.Mapping]);
                }
                else
                {
                    string fileName = (string)m_props[Dynamic.Mapping];
                    // An empty connection name means no mapping, and the map stays empty.
                    if (string.IsNullOrEmpty(fileName) == false)
                    {
                        fileName = GetFileConnection(fileName);
                        filter = File.ReadAllText(fileName);
                    }
                }
                if (filter != null)
                {
                    // simple string
                    if (filter is string)
                    {
                        Hashtable hashFilter = new Hashtable();
                        // The text is split on CR and LF separately, so CRLF line endings yield
                        // empty entries that the check below skips.
                        string[] lines = ((string)filter).Split(new char[] { '\r', '\n' });
                        for (int ii = lines.Length, jj = 0; jj < ii; jj++)
                        {
                            // Empty check still needed with 2 separators.
                            if (string.IsNullOrEmpty(lines[jj]) == false)
                            {
                                // Splits at the first '=' only, so 'a=b=c' maps a to 'b=c'. A
                                // non-empty line without '=' has no second part and throws
                                // IndexOutOfRangeException. A repeated key keeps its last value.
                                string[] kv = lines[jj].Split(new char[] { '=' }, 2);
                                hashFilter[kv[0]] = kv[1];
                            }
                        }
                        map = hashFilter;
                    }
                    // dictionary
                    else if (filter is IDictionary)
                    {
                        // A non-generic dictionary is used as it is, not copied.
                        map = (IDictionary)filter;
                    }
                    // key-value pairs
                    else if (filter is IDictionary<string, string>)
                    {
                        // Generic string dictionaries are copied into a Hashtable.
                        Hashtable hashFilter = new Hashtable();
                        IDictionary<string, string> dictionary = (IDictionary<string, string>)filter;
                        foreach (KeyValuePair<string, string> kv in dictionary)
                        {
                            hashFilter[kv.Key] = kv.Value;
                        }
                        map = hashFilter;
                    }
                    // recordset
                    else if (filter is Recordset)
                    {
                        Hashtable hashFilter = new Hashtable();
                        Recordset rs = (Recordset)filter;
                        // A recordset needs at least two fields: the first holds the source name
                        // and the second the destination name. Rows are read one by one up to EOF.
                        if (rs.Fields.Count < 2)
                        {
                            throw new Exception(Res.DataFlowTaskPlus.InvalidMappingRecordset);
                        }
                        while (rs.EOF == false)
                        {
                            string key = rs.Fields[0].Value.ToString();
                            string value = rs.Fields[1].Value.ToString();
                            hashFilter[key] = value;
                            rs.MoveNext();
                        }
                        map = hashFilter;
                    }
                }
                // A value of any other type leaves the map empty, so every column keeps its source
                // name.
                return map;
            }
        }

        #region IODBC
        /// <summary>
        /// Adds nothing to DynamicDestinationComponent; the database destination classes below
        /// share it.
        /// </summary>
        internal abstract class DynamicDbDestination : DynamicDestinationComponent
        {
            public DynamicDbDestination(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }
        }
        #endregion

        #region IOLE
        internal class DynamicOleDestination : DynamicDbDestination
        {
            public const string Clsid = "{5A0B62E8-D91D-49F5-94A5-7BE58DE508F0}";

            public DynamicOleDestination(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }
        }
        #endregion

        #region IExcel
        internal class DynamicExcelSource : DynamicDbSource
        {
            public const string Clsid = "{A4B1E1C8-17F3-46C8-AAD0-34F0C6FE42DE}";
            public DynamicExcelSource(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }
        }

        /// <summary>
        /// Excel destination that also creates the target sheet when the workbook file does not
        /// exist yet.
        /// </summary>
        internal class DynamicExcelDestination : DynamicDestinationComponent
        {
            public const string Clsid = "{C9269E28-EBDE-4DED-91EB-0BF42842F9F4}";
            public DynamicExcelDestination(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            public override void Setup()
            {
                // The base Setup adds the input columns first, so the created sheet includes them.
                base.Setup();

                // Excel connection manager will dysplay an error prompt if excel file doesn't exist.
                Microsoft.SqlServer.Dts.Runtime.ConnectionManager excelManager = ConnectionManager;
                // The workbook path is read through the connection manager's ExcelFilePath
                // property. This check runs even when the base Setup returned early without a
                // source.
                string file = (string)excelManager.Properties["ExcelFilePath"].GetValue(excelManager);
                if (File.Exists(file) == false)
                {
                    _CreateNewExcel();
                }
            }

            private void _CreateNewExcel()
            {
                Microsoft.SqlServer.Dts.Runtime.ConnectionManager excelManager = ConnectionManager;
                // Opens an OLE DB connection with the manager's own connection string.
                System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection(excelManager.ConnectionString);
                try
                {
                    connection.Open();
                    // Skip excel sheet char, later added back by driver when CREATE TABLE.
                    string worksheet = (string)ComponentMetaData.CustomPropertyCollection["OpenRowset"].Value;
                    // The '$' is stripped from the OpenRowset name, so 'Sheet1$' becomes 'Sheet1'.
                    worksheet = worksheet.Replace("$", string.Empty);
                    // The CREATE TABLE text is built by the designer helper from the input
                    // columns, quoting names with backticks.
                    string cret = Microsoft.DataTransformationServices.Controls.ControlUtils.GetCreateTableString(connection,
                        worksheet, _GetColumnInfos(), "`", "`");
                    System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand(cret, connection);
                    cmd.ExecuteNonQuery();
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicCreatedExcel_1P,
                        worksheet));
                }
                finally
                {
                    // The connection is disposed whether or not the table was created.
                    connection.Dispose();
                }
            }

            private Microsoft.DataTransformationServices.Controls.ProviderInfos.ColumnInfoCollection _GetColumnInfos()
            {
                Microsoft.DataTransformationServices.Controls.ProviderInfos.ColumnInfoCollection cols =
                    new Microsoft.DataTransformationServices.Controls.ProviderInfos.ColumnInfoCollection();
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 input = ComponentMetaData.InputCollection[0];
                // Covers every input column: the ones that already existed and the ones Setup just
                // added.
                foreach (IDTSInputColumn100 column in input.InputColumnCollection)
                {
                    Microsoft.DataTransformationServices.Controls.ProviderInfos.ColumnInfo info = _GetColumnInfo(column);
                    cols.Add(info);
                }
                return cols;
            }
            public static Microsoft.DataTransformationServices.Controls.ProviderInfos.ColumnInfo
                _GetColumnInfo(IDTSInputColumn100 column)
            {
                Microsoft.DataTransformationServices.Controls.ProviderInfos.ColumnInfo info =
                    new Microsoft.DataTransformationServices.Controls.ProviderInfos.ColumnInfo();
                info.ColumnName = column.Name;
                // The type is given as the enum name, such as DT_WSTR.
                info.DataType = column.DataType.ToString();
                // Zero means unset and is written as DBNull, and the same holds for precision and
                // scale. A DT_WSTR column with length 255 and precision 0 yields a length of 255
                // and a DBNull precision.
                if (column.Length > 0)
                {
                    info.CharacterMaximumLength = column.Length;
                }
                else
                {
                    info.CharacterMaximumLength = DBNull.Value;
                }
                if (column.Precision > 0)
                {
                    info.NumericPrecision = column.Precision;
                }
                else
                {
                    info.NumericPrecision = DBNull.Value;
                }
                if (column.Scale > 0)
                {
                    info.NumericScale = column.Scale;
                }
                else
                {
                    info.NumericScale = DBNull.Value;
                }
                return info;
            }
        }
        #endregion

        #region IXML
        /// <summary>
        /// XML source whose columns are found from the schema that the XML source adapter builds,
        /// driven through reflection.
        /// </summary>
        internal class DynamicXmlSource : DynamicDbSource
        {
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.XmlSourceAdapter, Microsoft.SqlServer.XmlSrc, Version=10.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
            private Microsoft.SqlServer.Dts.Pipeline.PipelineComponent m_sourceAdapter;

            public DynamicXmlSource(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
                string clsid = Clsid;
                // The adapter type is loaded from its assembly-qualified name and created with its
                // public parameterless constructor. If the assembly cannot be found, Type.GetType
                // returns null and this line throws.
                ConstructorInfo ctor = Type.GetType(clsid).GetConstructor(
                    BindingFlags.Public | BindingFlags.Instance, null,
                    new Type[] { }, null);
                m_sourceAdapter = (PipelineComponent)ctor.Invoke(new object[] { });

                // The adapter is bound to this component's metadata, variables and error support
                // before any of its non-public methods are invoked.
                Utils.SetField(m_sourceAdapter, "m_ComponentMetaData", ComponentMetaData);
                Utils.SetField(m_sourceAdapter, "m_VariableDispenser", variableDispenser);
                Utils.SetField(m_sourceAdapter, "m_ErrorSupport", ErrorSupport);
            }

            #region IDynamicSource Members

            public override void Setup()
            {
                m_newColumns = _GetNewColumns();
            }

            #endregion

            private string[] _GetNewColumns()
            {
                ArrayList discoveredColumns = new ArrayList();
                DataSet dataSet = _SetupXmlSchemaDataSet();
                IDTSOutput100 output = GetOutput();
                // RowsetID identifies which table of the schema this output carries.
                string rowsetID = (string)output.CustomPropertyCollection["RowsetID"].Value;
                // Find the matching error output.
                IDTSOutput100 errorOut = null;
                // The error output is the one with the same RowsetID and the error flag set.
                foreach (IDTSOutput100 localOut in ComponentMetaData.OutputCollection)
                {
                    string id = (string)localOut.CustomPropertyCollection["RowsetID"].Value;
                    if (id == rowsetID && localOut.IsErrorOut)
                    {
                        errorOut = localOut;
                        break;
                    }
                }
                // Custom setup.
                {
                    DataTable table = null;
                    // The schema table is matched by the RowsetID stored in its extended
                    // properties.
                    foreach (DataTable dataTable1 in dataSet.Tables)
                    {
                        string id = (string)dataTable1.ExtendedProperties["RowsetID"];
                        if (id == rowsetID)
                        {
                            table = dataTable1;
                            break;
                        }
                    }

                    // New columns are added to the regular output and, with the same names, to the
                    // error output. Only the regular output's list is filtered and returned.
                    discoveredColumns = _SetupColumns(output, false, table);
                    _SetupColumns(errorOut, true, table);
                    return FilterSource((string[])discoveredColumns.ToArray(typeof(string)));
                }
            }

            private DataSet _SetupXmlSchemaDataSet()
            {
                DataSet ds = null;
                // The adapter builds its schema data set through a non-public method, and the
                // result is then read from its m_dataSet field.
                m_sourceAdapter.GetType().InvokeMember("SetupXmlSchemaDataSet",
                    BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, m_sourceAdapter, new object[] { });
                ds = (DataSet)Utils.GetField(m_sourceAdapter, "m_dataSet");
                return ds;
            }

            private ArrayList _SetupColumns(IDTSOutput100 output, bool isErrorOutput, DataTable dataTable)
            {
                ArrayList discoveredColumns = new ArrayList();
                // For an error output, the IsErrorOut flag is cleared while columns are added and
                // set again at the end.
                if (isErrorOutput)
                {
                    output.IsErrorOut = false;
                }
                int count = 0;
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumnCollection100 enumerator =
                    output.ExternalMetadataColumnCollection;
                count = enumerator.Count;
                // Existing external column names, used as a set to skip columns that are already
                // present.
                Hashtable original = new Hashtable();
                for (int ii = 0; ii < count; ii++)
                {
                    string id = enumerator[ii].Name;
                    original[id] = null;
                }
                foreach (DataColumn column in dataTable.Columns)
                {
                    if (original.Contains(column.ColumnName) == false)
                    {
                        Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                        outputColumn.Name = column.ColumnName;
                        Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 extColumn = output.ExternalMetadataColumnCollection.New();
                        extColumn.Name = column.ColumnName;
                        // External columns on the error output are always DT_NTEXT. Regular ones
                        // take their type from the adapter's own mapping of the DataColumn.
                        if (isErrorOutput)
                        {
                            extColumn.DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT;
                        }
                        else
                        {
                            m_sourceAdapter.GetType().InvokeMember("SetExternalMetadataColumnDataTypeInfo",
                                    BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, m_sourceAdapter,
                                    new object[] { column, extColumn, outputColumn });
                        }
                        // In both cases the adapter then derives the output column's type from the
                        // external column.
                        m_sourceAdapter.GetType().InvokeMember("SetOutputColumnDataTypeInfo",
                            BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, m_sourceAdapter,
                            new object[] { extColumn, outputColumn });
                        // Only regular-output columns redirect rows on error and truncation and
                        // carry the conversion operation text.
                        if (isErrorOutput == false)
                        {
                            outputColumn.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.ErrorOrTruncationOperationConversion;
                            outputColumn.ErrorRowDisposition = DTSRowDisposition.RD_RedirectRow;
                            outputColumn.TruncationRowDisposition = DTSRowDisposition.RD_RedirectRow;
                        }
                        discoveredColumns.Add(column.ColumnName);
                    }
                }
                if (isErrorOutput)
                {
                    output.IsErrorOut = true;
                }
                return discoveredColumns;
            }
        }
        #endregion

        #region IDataFlow
        /// <summary>
        /// Source whose columns come from the schema table of a linked DataFlowDestination.
        /// </summary>
        internal class DynamicDataFlowSource : DynamicDbSource
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.DataFlowSource, WelreRio.SSISPlus.2008, Version=1.0.0.0, Culture=neutral, PublicKeyToken=16cf490bb80c34ea";
            public DynamicDataFlowSource(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            #region IDynamicSource Members

            public override void Setup()
            {
                m_newColumns = _GetNewColumns();
            }

            #endregion

            private string[] _GetNewColumns()
            {
                ArrayList newColumns = new ArrayList();

                // The design-time component is instantiated and its connections are acquired. The
                // finally block releases them however discovery ends.
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.CManagedComponentWrapper wrapper = ComponentMetaData.Instantiate();
                InitializeConnections();
                ((Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSDesigntimeComponent100)wrapper).AcquireConnections(null);
                try
                {
                    IDTSOutput100 output = GetOutput();

                    // Capture the names of the old columns
                    int count = 0;
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumnCollection100 enumerator =
                        output.ExternalMetadataColumnCollection;
                    count = enumerator.Count;
                    Hashtable original = new Hashtable();
                    for (int ii = 0; ii < count; ii++)
                    {
                        string id = enumerator[ii].Name;
                        original[id] = null;
                    }

                    // The DataFlowSource object is stored in a custom property, and its paired
                    // destination is read from its m_destination field.
                    DataFlowSource source = (DataFlowSource)ComponentMetaData.CustomPropertyCollection["DataFlowSource"].Value;
                    DataFlowDestination destination = (DataFlowDestination)Utils.GetField(source, "m_destination");
                    // The semaphore will be released upon first buffer is read and available now.
                    System.Threading.ManualResetEvent read = (System.Threading.ManualResetEvent)Utils.GetField(destination, "m_eventRead");
                    // WaitOne has no timeout, so discovery blocks until the destination sets
                    // m_eventRead.
                    read.WaitOne();
                    DataTable columns = destination.GetSchemaTable();

                    // Build new columns.
                    count = columns.Rows.Count;
                    for (int ii = 0; ii < count; ii++)
                    {
                        DataRow column = columns.Rows[ii];

                        string colName = column["ColumnName"] as string;
                        // Every schema row must carry a column name; otherwise discovery fails
                        // with a pipeline HRESULT exception.
                        if (string.IsNullOrEmpty(colName))
                        {
                            // If the componenet doesn't return an name, throw
                            throw new PipelineComponentHResultException(unchecked((int)0xC0207016));
                        }

                        // See if the columns already exist
                        if (original.Contains(colName) == false)
                        {
                            Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dtsType;
                            int length;
                            int precision;
                            int scale;
                            int codePage;
                            // Type, length, precision, scale and code page come from the source's
                            // own non-public conversion method.
                            _GetDtsTypeFromDataRecord(column, out dtsType, out length, out precision, out scale, out codePage);

                            Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 extColumn =
                                output.ExternalMetadataColumnCollection.New();
                            extColumn.Name = colName;
                            extColumn.DataType = dtsType;
                            extColumn.Length = length;
                            extColumn.Precision = precision;
                            extColumn.Scale = scale;
                            extColumn.CodePage = codePage;

                            // Each new name gets an external column and a linked output column
                            // with the same type settings. The output column redirects rows on
                            // error and truncation.
                            Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 col = output.OutputColumnCollection.New();
                            col.Name = colName;
                            col.SetDataTypeProperties(dtsType, length, precision, scale, codePage);
                            col.ExternalMetadataColumnID = extColumn.ID;
                            col.ErrorRowDisposition = DTSRowDisposition.RD_RedirectRow;
                            col.TruncationRowDisposition = DTSRowDisposition.RD_RedirectRow;
                            col.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.ErrorOrTruncationOperationConversion;
                            newColumns.Add(colName);
                        }
                    }
                    // The schema table is disposed only when the loop completes.
                    columns.Dispose();
                }
                finally
                {
                    ((Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSDesigntimeComponent100)wrapper).ReleaseConnections();
                    CloseConnections();
                }
                // Apply all available filters.
                return FilterSource((string[])newColumns.ToArray(typeof(string)));
            }

            private void _GetDtsTypeFromDataRecord(DataRow column, out Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType DtsType, out int Length,
                out int Precision, out int Scale, out int CodePage)
            {
                DataFlowSource source = (DataFlowSource)ComponentMetaData.CustomPropertyCollection["DataFlowSource"].Value;
                object[] args;
                args = new object[] { column, null, null, null, null, null };
                // Reflection passes out parameters through the args array. After the call, slots 1
                // to 5 hold the five outputs in declaration order.
                source.GetType().InvokeMember("_GetDtsTypeFromDataRecord",
                    BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, source, args);
                DtsType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)args[1];
                Length = (int)args[2];
                Precision = (int)args[3];
                Scale = (int)args[4];
                CodePage = (int)args[5];
            }
        }

        // A dynamic destination composed of a conventional destination and a pipeline sync
        // component. The destination will passthru all the input data to the ouput. The output
        // will be specific to the pipeline componenet being synced.
        internal class DynamicDataFlowDestination : DynamicDbDestination
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.DataFlowDestination, WelreRio.SSISPlus.2008, Version=1.0.0.0, Culture=neutral, PublicKeyToken=16cf490bb80c34ea";

            public DynamicDataFlowDestination(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            #region DynamicDestinationComponent Members

            /// <summary>
            /// Like the base destination setup, except that each new source column becomes only an
            /// input column fed through its lineage ID, with no external column and no type
            /// assignment.
            /// </summary>
            public override void Setup()
            {
                if (SourceComponent == null)
                {
                    return;
                }
                int count = SourceComponent.NewColumns.Length;
                IDTSOutput100 output = SourceComponent.GetOutput();
                IDTSInput100 input = ComponentMetaData.InputCollection[0];
                for (int ii = 0; ii < count; ii++)
                {
                    string sourceColumn = SourceComponent.NewColumns[ii];
                    string mappedColumn = GetMappedColumn(sourceColumn);
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 column =
                        input.InputColumnCollection.New();
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 sourceCol =
                        output.OutputColumnCollection[sourceColumn];
                    column.LineageID = sourceCol.ID;
                    column.Name = mappedColumn;
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicCreatedColumn_2P, sourceColumn, ComponentMetaData.Name));
                }
            }

            public override void SetColumnType(string column, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
            {
                // Pass through type of destination.
            }

            #endregion

            protected override void Restore()
            {
                if (SourceComponent == null)
                {
                    return;
                }

                // Removes only input columns, since this Setup created no external columns.
                int count = SourceComponent.NewColumns.Length;
                IDTSInput100 input = ComponentMetaData.InputCollection[0];
                for (int ii = 0; ii < count; ii++)
                {
                    string sourceColumn = GetMappedColumn(SourceComponent.NewColumns[ii]);
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 outputCol =
                        input.InputColumnCollection[sourceColumn];
                    input.InputColumnCollection.RemoveObjectByID(outputCol.ID);
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P, sourceColumn, ComponentMetaData.Name));
                }
                SourceComponent = null;
            }
        }

        #endregion

        #region IADONETNative
        /// <summary>
        /// ADO.NET source whose columns come from running the adapter's command with
        /// CommandBehavior.SchemaOnly.
        /// </summary>
        internal class DynamicAdoNetSource : DynamicDbSource
        {
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.DataReaderSourceAdapter, Microsoft.SqlServer.ADONETSrc, Version=10.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
            PipelineComponent m_sourceAdapter;
            public DynamicAdoNetSource(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
                // The adapter is built the same way as the XML source's: created by name with its
                // parameterless constructor, then bound through Utils.SetField.
                string clsid = Clsid;
                ConstructorInfo ctor = Type.GetType(clsid).GetConstructor(
                    BindingFlags.Public | BindingFlags.Instance, null,
                    new Type[] { }, null);
                m_sourceAdapter = (PipelineComponent)ctor.Invoke(new object[] { });

                Utils.SetField(m_sourceAdapter, "m_ComponentMetaData", ComponentMetaData);
                Utils.SetField(m_sourceAdapter, "m_VariableDispenser",variableDispenser);
                Utils.SetField(m_sourceAdapter, "m_ErrorSupport", ErrorSupport);
            }

            #region IDynamicSource Members

            public override void Setup()
            {
                m_newColumns = _GetNewColumns();
            }

            #endregion

            private string[] _GetNewColumns()
            {
                ArrayList newColumns = new ArrayList();

                // The instance returned by Instantiate is not kept; the connection comes from the
                // connection manager instead.
                ComponentMetaData.Instantiate();
                InitializeConnections();
                System.Data.IDbConnection connection = null;
                try
                {
                    IDTSOutput100 rowsetOut = GetOutput();
                    IDTSOutput100 errorOut = GetErrorOutput();

                    // Capture the names of the old columns
                    int count = 0;
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumnCollection100 enumerator =
                        rowsetOut.ExternalMetadataColumnCollection;
                    count = enumerator.Count;
                    Hashtable original = new Hashtable();
                    for (int ii = 0; ii < count; ii++)
                    {
                        string id = enumerator[ii].Name;
                        original[id] = null;
                    }
                    // The manager must yield an IDbConnection. Anything else fails discovery with
                    // a pipeline HRESULT exception.
                    connection = ConnectionManager.AcquireConnection(null) as System.Data.IDbConnection;
                    if (connection == null)
                    {
                        throw new PipelineComponentHResultException(unchecked((int)0xC020801F));
                    }

                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomProperty100 customProp = null;
                    // The adapter's iDbConn field holds the connection only while its non-public
                    // GetSqlCommand builds the command text, and is cleared straight after.
                    Utils.SetField(m_sourceAdapter, "iDbConn", connection);
                    string sqlCommand = (string)m_sourceAdapter.GetType().InvokeMember("GetSqlCommand",
                        BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, m_sourceAdapter,
                        new object[] { });
                    Utils.SetField(m_sourceAdapter, "iDbConn", null);
                    // The component's CommandTimeout custom property must hold an int.
                    customProp = ComponentMetaData.CustomPropertyCollection["CommandTimeout"];
                    int m_commandTimeOut = (int)customProp.Value;

                    System.Data.IDbCommand dbcmd = connection.CreateCommand();
                    dbcmd.CommandText = sqlCommand;
                    try
                    {
                        // Not all providers support setting the command timeout.
                        dbcmd.CommandTimeout = m_commandTimeOut;
                    }
                    catch( System.NotSupportedException ){}
                    // SchemaOnly returns column information without any rows.
                    System.Data.IDataReader reader = dbcmd.ExecuteReader(System.Data.CommandBehavior.SchemaOnly);
                    // Whether the reader is a SqlDataReader is passed on to the type mapping.
                    bool isSqlClient = reader is System.Data.SqlClient.SqlDataReader;
                    DataTable columns = reader.GetSchemaTable();

                    // Build new columns.
                    count = columns.Rows.Count;
                    for (int ii = 0; ii < count; ii++)
                    {
                        DataRow column = columns.Rows[ii];

                        string colName = column["ColumnName"] as string;
                        if (string.IsNullOrEmpty(colName))
                        {
                            // If the componenet doesn't return an name, throw
                            throw new PipelineComponentHResultException(unchecked((int)0xC0207016));
                        }

                        // See if the columns already exist
                        if (original.Contains(colName) == false)
                        {
                            Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dtsType;
                            int length;
                            int precision;
                            int scale;
                            int codePage;
                            _GetDtsTypeFromDataRecord(column, isSqlClient, out dtsType, out length, out precision, out scale, out codePage);

                            Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 extColumn =
                                rowsetOut.ExternalMetadataColumnCollection.New();
                            extColumn.Name = colName;
                            extColumn.DataType = dtsType;
                            extColumn.Length = length;
                            extColumn.Precision = precision;
                            extColumn.Scale = scale;
                            extColumn.CodePage = codePage;

                            // The error output gets a same-named column of the same type, without
                            // an external column.
                            Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 col = errorOut.OutputColumnCollection.New();
                            col.Name = colName;
                            col.SetDataTypeProperties(dtsType, length, precision, scale, codePage);

                            // The regular output column is linked to the external column and
                            // redirects rows on error and truncation.
                            Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 outCol = rowsetOut.OutputColumnCollection.New();
                            outCol.Name = colName;
                            outCol.SetDataTypeProperties(dtsType, length, precision, scale, codePage);
                            outCol.ExternalMetadataColumnID = extColumn.ID;
                            outCol.ErrorRowDisposition = DTSRowDisposition.RD_RedirectRow;
                            outCol.TruncationRowDisposition = DTSRowDisposition.RD_RedirectRow;
                            outCol.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.ErrorOrTruncationOperationConversion;
                            newColumns.Add(colName);
                        }
                    }
                    // The schema table, reader and command are disposed on the success path. The
                    // finally block releases the connection in every case.
                    columns.Dispose();
                    reader.Close();
                    reader.Dispose();
                    dbcmd.Dispose();
                }
                finally
                {
                    if (connection != null)
                    {
                        ConnectionManager.ReleaseConnection(connection);
                    }
                    CloseConnections();
                }
                // Apply all available filters.
                return FilterSource((string[])newColumns.ToArray(typeof(string)));
            }

            private void _GetDtsTypeFromDataRecord(DataRow column, bool isSqlClient, out Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType DtsType, out int Length,
                out int Precision, out int Scale, out int CodePage)
            {
                object[] args;
                int first;
                // Slots 0 to 2 are inputs, and the five outputs start at index 3, the value held
                // in first.
                args = new object[] { column, isSqlClient, true, null, null, null, null, null };
                first = 3;
                m_sourceAdapter.GetType().InvokeMember("GetDtsTypeFromDataRecord",
                    BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, m_sourceAdapter, args);
                DtsType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)args[first];
                Length = (int)args[first + 1];
                Precision = (int)args[first + 2];
                Scale = (int)args[first + 3];
                CodePage = (int)args[first + 4];
            }
        }

        /// <summary>
        /// The database destinations from here on add nothing to DynamicDbDestination and differ
        /// only in their Clsid.
        /// </summary>
        internal class DynamicAdoNetDestination : DynamicDbDestination
        {
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.ADONETDestination, Microsoft.SqlServer.ADONETDest, Version=10.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
            public DynamicAdoNetDestination(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }
        }

        // Derivates.
        internal class DynamicDataReaderDestination : DynamicDbDestination
        {
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.DataReaderDestinationAdapter, Microsoft.SqlServer.DataReaderDest, Version=10.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
            public DynamicDataReaderDestination(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }
        }

        #endregion

        #region IADONET
        internal class DynamicOracleDestination : DynamicDbDestination
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.OracleDestination, WelreRio.SSISPlus.2008, Version=1.0.0.0, Culture=neutral, PublicKeyToken=16cf490bb80c34ea";
            public DynamicOracleDestination(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }
        }
        #endregion

        #region IINFORMIX
        internal class DynamicDB2Destination : DynamicDbDestination
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.DB2Destination, WelreRio.SSISPlus.2008, Version=1.0.0.0, Culture=neutral, PublicKeyToken=16cf490bb80c34ea";
            public DynamicDB2Destination(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }
        }
        #endregion

        #region IINFORMIX
        internal class DynamicInformixDestination : DynamicDbDestination
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.InformixDestination, WelreRio.SSISPlus.2008, Version=1.0.0.0, Culture=neutral, PublicKeyToken=16cf490bb80c34ea";
            public DynamicInformixDestination(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }
        }
        #endregion

        #region ISQL
        internal class DynamicSQLDestination : DynamicDbDestination
        {
            public const string Clsid = "{E4B61516-847B-4BDF-9CC6-1968A2D43E73}";
            public DynamicSQLDestination(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }
        }
        #endregion

        #region IRS
        internal class DynamicRecordsetDestination : DynamicDbDestination
        {
            public const string Clsid = "{167AF7E9-BA81-425F-B73D-E30C2DCC0F09}";
            public DynamicRecordsetDestination(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }
        }
        #endregion

        #region Flat File
        /// <summary>
        /// Flat-file source that adds columns both to the flat file connection manager and to the
        /// pipeline output.
        /// </summary>
        internal class DynamicFlatFileSource : DynamicSourceComponent
        {
            public const string Clsid = "{5ACD952A-F16A-41D8-A681-713640837664}";
            /// <summary>
            /// Saved type and width of the last connection-manager column when the ragged-right
            /// layout converts it. It stays null otherwise, which tells Restore to leave type and
            /// width alone.
            /// </summary>
            private string m_masterType = null;
            private int m_masterWidth;

            internal static bool IsDelimited(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
            {
                // Reads the flat-file manager's Format case-insensitively. The cast throws for a
                // manager of another kind.
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFile100 cm =
                    (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFile100)manager.InnerObject;
                return cm.Format.Equals("Delimited", StringComparison.OrdinalIgnoreCase);
            }

            internal static bool IsFixedWidth(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
            {
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFile100 cm =
                    (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFile100)manager.InnerObject;
                return cm.Format.Equals("FixedWidth", StringComparison.OrdinalIgnoreCase);
            }

            internal static bool IsRaggedRight(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
            {
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFile100 cm =
                    (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFile100)manager.InnerObject;
                return cm.Format.Equals("RaggedRight", StringComparison.OrdinalIgnoreCase);
            }

            public DynamicFlatFileSource(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            #region DynamicFlatFileSource Members

            public override void Setup()
            {
                // With no new columns nothing is added, neither in the connection manager nor in
                // the output.
                m_newColumns = _GetNewColumns();
                if (m_newColumns == null)
                {
                    return;
                }

                int count = NewColumns.Length;
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumns100 columns = _GetFlatColumns();
                // The connection-manager columns must exist before the base Setup runs. The base
                // Setup calls SetColumnType, and the override here looks the flat-file column up
                // by name.
                if (IsDelimited(ConnectionManager))
                {
                    // Hooking on last column which is reserved for the final delimiter.
                    string delimiter = (string)m_props[Dynamic.ColumnDelimiter];
                    // The last column holds the row delimiter. It gets the column delimiter while
                    // columns are appended, and the new last column then takes the saved row
                    // delimiter. Given A(',') and B(row delimiter) plus a new C: B gets ',', C is
                    // added with ',', and then C gets the row delimiter.
                    string tmp = columns[columns.Count - 1].ColumnDelimiter;
                    columns[columns.Count - 1].ColumnDelimiter = delimiter;
                    for (int ii = 0; ii < count; ii++)
                    {
                        string column = NewColumns[ii];
                        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumn100 newCol = columns.Add();
                        newCol.ColumnType = "Delimited";
                        newCol.ColumnDelimiter = delimiter;
                        ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)newCol).Name = column;
                        newCol.TextQualified = true;
                    }
                    columns[columns.Count - 1].ColumnDelimiter = tmp;
                }
                else if (IsFixedWidth(ConnectionManager))
                {
                    // Hooking on last column which contains the width.
                    int width = columns[columns.Count - 1].ColumnWidth;
                    // New fixed-width columns copy the width of the current last column.
                    for (int ii = 0; ii < count; ii++)
                    {
                        string column = NewColumns[ii];
                        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumn100 newCol = columns.Add();
                        newCol.ColumnType = "FixedWidth";
                        newCol.ColumnWidth = width;
                        ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)newCol).Name = column;
                        newCol.TextQualified = true;
                    }
                }
                // Turn fixed width into ragged-right.
                else if (IsRaggedRight(ConnectionManager))
                {
                    // Hooking on last column which contains the width and delimiter.
                    int width = (int)m_props[Dynamic.ColumnWidth];
                    // The last column, delimited by the row delimiter, becomes fixed width with
                    // the configured width. Its type and width are saved for Restore.
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumn100 master = columns[columns.Count - 1];
                    m_masterType = master.ColumnType;
                    m_masterWidth = master.ColumnWidth;
                    string delimiter = master.ColumnDelimiter;
                    master.ColumnDelimiter = string.Empty;
                    master.ColumnType = "FixedWidth";
                    master.ColumnWidth = width;
                    for (int ii = 0; ii < count; ii++)
                    {
                        string column = NewColumns[ii];
                        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumn100 newCol = columns.Add();
                        newCol.ColumnType = "FixedWidth";
                        newCol.ColumnWidth = width;
                        ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)newCol).Name = column;
                        newCol.TextQualified = true;
                    }
                    // The new last column is made delimited with the saved row delimiter, so rows
                    // still end at it.
                    master = columns[columns.Count - 1];
                    master.ColumnType = "Delimited";
                    master.ColumnDelimiter = delimiter;
                }
                // Adds output and external columns for the new names, typed through SetColumnType.
                base.Setup();

                // Setup properties for flat file adapter.
                IDTSOutput100 output = GetOutput();
                for (int ii = 0; ii < count; ii++)
                {
                    string column = NewColumns[ii];
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 newCol = output.OutputColumnCollection[column];
                    // Each new output column gets FastParse and UseBinaryFormat custom properties,
                    // both set to false.
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomProperty100 prop = newCol.CustomPropertyCollection.New();
                    prop.Name = "FastParse";
                    prop.Value = false;
                    prop = newCol.CustomPropertyCollection.New();
                    prop.Name = "UseBinaryFormat";
                    prop.Value = false;
                }
            }

            public override void SetColumnType(string column, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
            {
                // The flat-file column of the same name also gets the type, the maximum width
                // (taken from the length), the precision and the scale.
                base.SetColumnType(column, eDataType, lLength, lPrecision, lScale, lCodePage);
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumns100 columns = _GetFlatColumns();
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumn100 col = columns[column];
                col.DataType = eDataType;
                col.MaximumWidth = lLength;
                col.DataPrecision = lPrecision;
                col.DataScale = lScale;
            }

            #endregion

            protected override void Restore()
            {
                // Nothing to undo when Setup found no columns.
                if (NewColumns == null)
                {
                    return;
                }

                int count = NewColumns.Length;
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumns100 columns = _GetFlatColumns();
                // The delimiter currently ending the row belongs to a new column, so it is saved
                // before the removal.
                string tmp = columns[columns.Count - 1].ColumnDelimiter;
                for (int ii = 0; ii < count; ii++)
                {
                    string column = NewColumns[ii];
                    columns.Remove(column);
                }
                // After removal the original last column ends the row again. In delimited layout
                // it regains the row delimiter it lent out. In ragged-right layout its type and
                // width are restored as well.
                columns[columns.Count - 1].ColumnDelimiter = tmp;
                if (m_masterType != null)
                {
                    columns[columns.Count - 1].ColumnType = m_masterType;
                    columns[columns.Count - 1].ColumnWidth = m_masterWidth;
                }

                // The base Restore then removes the output columns and clears the list.
                base.Restore();
            }

            private string[] _GetNewColumns()
            {
                string[] newColumns = null;

                // Existing external column names; parsed or generated names already among them are
                // not new.
                IDTSOutput100 output = GetOutput();
                int count = 0;
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumnCollection100 enumerator =
                    output.ExternalMetadataColumnCollection;
                count = enumerator.Count;
                string[] original = new string[count];
                for (int ii = 0; ii < count; ii++)
                {
                    string id = enumerator[ii].Name;
                    original[ii] = id;
                }

                Microsoft.SqlServer.Dts.Runtime.ConnectionManager connection = ConnectionManager;
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumns100 columns = _GetFlatColumns();
                // Delimited mode.
                string[] destinationColumns = null;
                if (IsDelimited(connection))
                {
                    // For delimited files, the first row is parsed using the last column's
                    // delimiter as the row delimiter, together with the configured column
                    // delimiter.
                    string priorDelimiter = columns[columns.Count - 1].ColumnDelimiter;
                    Microsoft.DataTransformationServices.Controls.FlatFileParser columnParser =
                        new Microsoft.DataTransformationServices.Controls.FlatFileParser();
                    columnParser.ConnectionManager = connection;
                    destinationColumns = columnParser.ParseFirstRowColumnsFromDelimitedFile(
                        priorDelimiter, (string)m_props[Dynamic.ColumnDelimiter]);
                }
                // Fixed width and ragged right modes.
                else if (IsFixedWidth(connection) || IsRaggedRight(connection))
                {
                    // The ColumnsCount variable must hold an int. Names are generated for indexes
                    // 0 to count minus 1 with the FixedWidthColumn_1P format, so with a count of
                    // 4, where the names for 0 and 1 are already present, only those for 2 and 3
                    // are new.
                    count = (int)GetVariable((string)m_props[Dynamic.ColumnsCount]);
                    destinationColumns = new string[count];
                    for (int ii = 0; ii < count; ii++)
                    {
                        string columnName = string.Format(Res.DataFlowTaskPlus.FixedWidthColumn_1P, ii);
                        destinationColumns[ii] = columnName;
                    }
                }
                else
                {
                    // Any other format stops Setup with an exception.
                    throw new Exception("Unhandled flat file format.");
                }
                {
                    ArrayList uniqueColumns = new ArrayList();
                    count = destinationColumns.Length;
                    for (int ii = 0; ii < count; ii++)
                    {
                        string parsedCol = destinationColumns[ii];
                        // Exact, case-sensitive comparison against the existing names.
                        if (Array.Exists(original, item => item == parsedCol) == false)
                        {
                            uniqueColumns.Add(parsedCol);
                        }
                    }
                    newColumns = (string[])uniqueColumns.ToArray(typeof(string));
                    // Apply all available filters.
                    newColumns = FilterSource(newColumns);
                    // Return null if no columns to create.
                    return newColumns;
                }
            }

            private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumns100 _GetFlatColumns()
            {
                Microsoft.SqlServer.Dts.Runtime.ConnectionManager connection = ConnectionManager;
                Microsoft.SqlServer.Dts.Runtime.DtsProperty prop = connection.Properties["Columns"];
                // The Columns property is read from the managed connection manager. The 'as' cast
                // gives null for any other value.
                return prop.GetValue(connection) as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumns100;
            }
        }

        /// <summary>
        /// Destination counterpart of the flat-file source. It adds mapped column names to the flat
        /// file connection manager, then adds the external and input columns through the base
        /// Setup.
        /// </summary>
        internal class DynamicFlatFileDestination : DynamicDestinationComponent
        {
            public const string Clsid = "{D658C424-8CF0-441C-B3C4-955E183B7FBA}";
            /// <summary>
            /// Saved for the ragged-right case, the same way as in the source.
            /// </summary>
            private string m_masterType = null;
            private int m_masterWidth;

            internal static bool IsDelimited(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
            {
                // The format checks are shared with the source.
                return DynamicFlatFileSource.IsDelimited(manager);
            }

            internal static bool IsFixedWidth(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
            {
                return DynamicFlatFileSource.IsFixedWidth(manager);
            }

            internal static bool IsRaggedRight(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
            {
                return DynamicFlatFileSource.IsRaggedRight(manager);
            }

            public DynamicFlatFileDestination(DataFlowTaskPlus10 dataFlow, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            #region DynamicFlatFileDestination Members

            public override void Setup()
            {
                // No source component => no dynamic destinations
                if (SourceComponent == null)
                {
                    return;
                }

                int count = SourceComponent.NewColumns.Length;
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumns100 columns = _GetFlatColumns();
                // Same three layouts as the source, using mapped names. The connection-manager
                // columns come first because the SetColumnType call in the base Setup looks them
                // up.
                if (IsDelimited(ConnectionManager))
                {
                    // Hooking on last column which is reserved for the final delimiter.
                    string delimiter = (string)m_props[Dynamic.ColumnDelimiter];
                    string tmp = columns[columns.Count - 1].ColumnDelimiter;
                    columns[columns.Count - 1].ColumnDelimiter = delimiter;
                    for (int ii = 0; ii < count; ii++)
                    {
                        string sourceColumn = GetMappedColumn(SourceComponent.NewColumns[ii]);
                        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumn100 newCol = columns.Add();
                        newCol.ColumnType = "Delimited";
                        newCol.ColumnDelimiter = delimiter;
                        ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)newCol).Name = sourceColumn;
                        newCol.TextQualified = true;
                    }
                    columns[columns.Count - 1].ColumnDelimiter = tmp;
                }
                else if (IsFixedWidth(ConnectionManager))
                {
                    // Hooking on last column which contains the width.
                    int width = columns[columns.Count - 1].ColumnWidth;
                    for (int ii = 0; ii < count; ii++)
                    {
                        string sourceColumn = GetMappedColumn(SourceComponent.NewColumns[ii]);
                        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumn100 newCol = columns.Add();
                        newCol.ColumnType = "FixedWidth";
                        newCol.ColumnWidth = width;
                        ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)newCol).Name = sourceColumn;
                        newCol.TextQualified = true;
                    }
                }
                // Turn fixed width into ragged-right.
                else if (IsRaggedRight(ConnectionManager))
                {
                    // Hooking on last column which contains the width and delimiter.
                    int width = (int)m_props[Dynamic.ColumnWidth];
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumn100 master = columns[columns.Count - 1];
                    m_masterType = master.ColumnType;
                    m_masterWidth = master.ColumnWidth;
                    string delimiter = master.ColumnDelimiter;
                    master.ColumnDelimiter = string.Empty;
                    master.ColumnType = "FixedWidth";
                    master.ColumnWidth = width;
                    for (int ii = 0; ii < count; ii++)
                    {
                        string sourceColumn = GetMappedColumn(SourceComponent.NewColumns[ii]);
                        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumn100 newCol = columns.Add();
                        newCol.ColumnType = "FixedWidth";
                        newCol.ColumnWidth = width;
                        ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)newCol).Name = sourceColumn;
                        newCol.TextQualified = true;
                    }
                    master = columns[columns.Count - 1];
                    master.ColumnType = "Delimited";
                    master.ColumnDelimiter = delimiter;
                }
                else
                {
                    // Unlike the source, this class rejects an unknown format here in Setup.
                    throw new Exception("Unhandled flat file format.");
                }
                base.Setup();
            }

            public override void SetColumnType(string column, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
            {
                base.SetColumnType(column, eDataType, lLength, lPrecision, lScale, lCodePage);
                // The flat-file column is found under the mapped name, matching how Setup named
                // it.
                string mappedColumn = GetMappedColumn(column);
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumns100 columns = _GetFlatColumns();
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumn100 col = columns[mappedColumn];
                col.DataType = eDataType;
                col.MaximumWidth = lLength;
                col.DataPrecision = lPrecision;
                col.DataScale = lScale;
            }

            #endregion

            protected override void Restore()
            {
                if (SourceComponent == null)
                {
                    return;
                }

                int count = SourceComponent.NewColumns.Length;
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumns100 columns = _GetFlatColumns();
                // Same undo as in the source: the row delimiter moves back to the original last
                // column, and the ragged-right type and width are restored.
                string tmp = columns[columns.Count - 1].ColumnDelimiter;
                for (int ii = 0; ii < count; ii++)
                {
                    string sourceColumn = GetMappedColumn(SourceComponent.NewColumns[ii]);
                    columns.Remove(sourceColumn);
                }
                columns[columns.Count - 1].ColumnDelimiter = tmp;
                if (m_masterType != null)
                {
                    columns[columns.Count - 1].ColumnType = m_masterType;
                    columns[columns.Count - 1].ColumnWidth = m_masterWidth;
                }

                // The base Restore then removes the input and external columns and drops the
                // source.
                base.Restore();
            }

            private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumns100 _GetFlatColumns()
            {
                Microsoft.SqlServer.Dts.Runtime.ConnectionManager connection = ConnectionManager;
                Microsoft.SqlServer.Dts.Runtime.DtsProperty prop = connection.Properties["Columns"];
                return prop.GetValue(connection) as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumns100;
            }
        }

        #endregion
        #endregion
        #endregion
    }
}
