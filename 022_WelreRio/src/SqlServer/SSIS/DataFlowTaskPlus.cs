/*
 * Wraps an SSIS data flow pipeline (MainPipe) as a task, adding a ScriptTaskPlus, an optional link
 * to an external data flow file and a list of dynamic component settings. Most interface members
 * forward to one inner MainPipeClass, cast to each interface in the constructor. Loading reads
 * either the linked file or the embedded XML. Saving writes the pipeline first, then merges in the
 * script task and the serialized dynamic components. The script part runs in Execute only after a
 * successful Validate has captured a script object, and Validate reads the connections stored by
 * InitializeTask.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Xml;
using System.Drawing.Design;
using Microsoft.Win32;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.MSXML6;
using DTSExecResult = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult;
using DTSTargetServerVersion = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSTargetServerVersion;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("E8C897B3-8B02-4AA3-A8AA-1202C7137310")]
	[System.Runtime.InteropServices.ComVisible(true)]
	[ProgId("WelreRio.SqlServer.SSIS.DataFlowTaskPlus15")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class DataFlowTaskPlus 
		: IDataFlowTaskPlus
		, IDTSTaskInit100
		, IDTSComponentPersist100
		, IDTSTask100
		, MainPipe
		, IDTSPipeline100
		, IDTSObjectModel100
		, IDTSHasInternalProperties100
		, ISupportErrorInfo
		, IDTSPipeline130
		, IDTSComponentPersist130
		, IDTSSupportTargetServerVersion130
	{
		/// <summary>
		/// Computed once per process when the type is first used; when true, Validate skips the
		/// dynamic-component thunk setup.
		/// </summary>
		static readonly bool _isRunningInDesignMode = Utils.IsRunningInDesignMode();

		/// <summary>
		/// Set by Validate when script validation succeeds and a script is loaded; a non-null value
		/// makes Execute run the script task. Execute clears it in its finally block, so each
		/// Execute that should run the script needs a fresh Validate first.
		/// </summary>
		private object _scriptInstance;
		/// <summary>
		/// Stored by InitializeTask and read by Validate, so Validate depends on InitializeTask
		/// having run first.
		/// </summary>
		private IDTSConnections100 _connections;
		private IDTSVariableDispenser100 _variableDispenser;
		/// <summary>
		/// Every interface field below holds the same inner object; an `as` cast gives null if that
		/// object lacks the interface.
		/// </summary>
		private MainPipe _mainPipe;
		private IDTSTaskInit100 _dtsTaskInit100;
		private IDTSComponentPersist100 _dtsComponentPersist100;
		private IDTSTask100 _dtsTask100;
		private IDTSHasInternalProperties100 _internalProperties100;
		private ISupportErrorInfo _isei;

		/// <summary>
		/// Persisted under the "SendMailTasks.SendMailTask" node and driven through a
		/// ManagedWrapper in initialize, validate and execute.
		/// </summary>
		public ScriptTaskPlus ScriptTask = new ScriptTaskPlus();
		private string dataFlowLink = string.Empty;
		/// <summary>
		/// Never null: the DynamicComponents setter swaps null for an empty array, and Execute,
		/// Validate and TrackEvent rely on Length and enumeration.
		/// </summary>
		private DynamicComponentProperties[] dynamicComponents = new DynamicComponentProperties[0];

		#region Construction

		static DataFlowTaskPlus()
		{
			// Runs once before the first instance or static member use; the return value is
			// discarded, so only the call's side effects matter.
			DynamicComponent.GetClsidType(String.Empty);
		}

		public DataFlowTaskPlus()
		{
			// Creates the single inner pipeline that every forwarding member and persistence call
			// works on.
			_mainPipe = new MainPipeClass();
			_dtsTaskInit100 = _mainPipe as IDTSTaskInit100;
			_dtsComponentPersist100 = _mainPipe as IDTSComponentPersist100;
			_dtsTask100 = _mainPipe as IDTSTask100;
			_internalProperties100 = _mainPipe as IDTSHasInternalProperties100;
			_isei = _mainPipe as ISupportErrorInfo;
		}

		#endregion

		#region Registration

		[ComRegisterFunction]
		internal static void RegisterServer(Type t)
		{
			// Indexing [0] throws if the type carries no GuidAttribute.
			var guidAttribute = (GuidAttribute)t.GetCustomAttributes(typeof(GuidAttribute), true)[0];

			RegistryKey regKey = null;
			RegistryKey tcReg = Registry.ClassesRoot.OpenSubKey(string.Format(@"CLSID\{0}", guidAttribute.Value), true);

			try
			{
				// Sets the default (unnamed) value of the CLSID key.
				tcReg.SetValue(null, Res.DataFlowTaskPlus.Task);
				tcReg.CreateSubKey("Programmable").Close();
				regKey = tcReg.OpenSubKey("Properties", true);
				regKey.CreateSubKey(string.Format(@"{0}", ObjectType)).Close();
				regKey.Close();
				regKey = null;

				regKey = tcReg.CreateSubKey("InprocServer32");
				regKey.SetValue(null, string.Format(@"{0}\PipelineTask2.dll", t.Assembly.Location));
				regKey.Close();
				regKey = null;

				regKey = tcReg.CreateSubKey("DTSRegistrationInfo");
				regKey.SetValue("Description", Res.DataFlowTaskPlus.ShortDescription);
				regKey.SetValue("ManagedCustomClass", string.Format("{0}, {1}",
					t.FullName, t.Assembly.GetName().Name));
				regKey.SetValue("HelpLocation", Res.DataFlowTaskPlus.Task + @".HTM" + 0);
				regKey.SetValue("IconLocation", @"$TaskSDKPath$\SamTask.ico");
				regKey.SetValue("AssemblyPath", @"DtsPipelineTask.dll");
				regKey.Close();
				regKey = null;
			}
			finally
			{
				// Closes the CLSID key in every case; regKey is closed here only when a step threw
				// before it was set back to null.
				tcReg.Close();

				if (regKey != null)
				{
					regKey.Close();
				}
			}
		}

		[ComUnregisterFunction]
		internal static void UnregisterServer(Type t)
		{
			var guidAttribute = (GuidAttribute)t.GetCustomAttributes(typeof(GuidAttribute), true)[0];

			// Removes the four subkeys RegisterServer writes; the CLSID key itself and its default
			// value stay in place.
			var subkeybase = String.Format(@"CLSID\{0}", guidAttribute.Value);
			Registry.ClassesRoot.DeleteSubKey(String.Format(@"{0}\{1}", subkeybase, "Programmable"));
			Registry.ClassesRoot.DeleteSubKey(String.Format(@"{0}\{1}", subkeybase, "Properties"));
			Registry.ClassesRoot.DeleteSubKey(String.Format(@"{0}\{1}", subkeybase, "InprocServer32"));
			Registry.ClassesRoot.DeleteSubKey(String.Format(@"{0}\{1}", subkeybase, "DTSRegistrationInfo"));
		}

		#endregion

		#region DataFlowTaskPlus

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
			// Only an array of DynamicComponentProperties or null is accepted; any other type
			// fails the cast with InvalidCastException.
			set
			{
				if (value == null)
				{
					value = new DynamicComponentProperties[0];
				}

				// Keeps the caller's array instance itself, so later changes to that array are
				// seen here.
				dynamicComponents = (DynamicComponentProperties[])value;
			}
		}

		#endregion

		#region IDTSTaskInit100

		public void InitializeTask(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSInfoEvents100 events, IDTSLogging100 log, IDTSEventInfos100 eventInfos, IDTSLogEntryInfos100 logEntryInfos, IDTSObjectReferenceTracker100 refTracker)
		{
			// Telemetry is set up before the inner pipeline and script task are initialized.
			Telemetry.LoadLicenseeInfo(variableDispenser);
			Telemetry.TrackEvent("DataFlowTaskPlus task loaded", GetTelemetryProperties(), null);

			_connections = connections;
			_variableDispenser = variableDispenser;

			// The inner pipeline is initialized before the script task.
			_dtsTaskInit100.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

			var tm = new ManagedWrapper
			{
				WrappedTask = ScriptTask
			};
			// The breakpoint manager is handed over before InitializeTask, so the wrapped script
			// task has one during initialization.
			IDTSBreakpointManager100 bm = new DummyBreakpointManager();
			tm.AcceptBreakpointManager(bm);
			tm.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
		}

		#endregion

		#region IDTSComponentPersist100

		public void LoadFromXML(object pRootElement, IDTSInfoEvents100 pEvents)
		{
			try
			{
				// Reset first so a link from an earlier load never survives into this one.
				DataFlowLink = string.Empty;

				var root = (IXMLDOMElement)pRootElement;

				var xmlAttr = root.getAttribute("DataFlowLink");

				// An absent attribute comes back as DBNull rather than null.
				if (!(xmlAttr is DBNull))
				{
					DataFlowLink = (string)xmlAttr;

					// A link is kept only if the file exists on this machine; otherwise loading
					// falls back to the embedded XML.
					if (!File.Exists(DataFlowLink))
					{
						DataFlowLink = string.Empty;
					}
				}

				if (!string.IsNullOrEmpty(DataFlowLink))
				{
					// With a link, only the pipeline and script task come from the file;
					// DynamicComponents is not read, so it keeps its current value.
					LoadFromXMLFile(root, pEvents);
				}
				else
				{
					ComponentPersist.LoadFromXML(pRootElement, pEvents);

					XmlDocument xmlDoc = null;

					// The script task is stored under this node name; if the node is missing, the
					// script task is left as it was.
					IXMLDOMNode scriptTaskRoot = root.selectSingleNode("SendMailTasks.SendMailTask");
					if (scriptTaskRoot != null)
					{
						var sink = new ReverseInfoEventSink(pEvents);
						xmlDoc = Utils.LoadXmlDocSafe(scriptTaskRoot.xml);
						ScriptTask.LoadFromXML(xmlDoc.DocumentElement, sink);
					}

					IXMLDOMNode dynamicComponentsRoot = root.selectSingleNode("DataFlowTaskPlus.DynamicComponents");
					if (dynamicComponentsRoot != null)
					{
						xmlDoc = Utils.LoadXmlDocSafe(dynamicComponentsRoot.xml);
						// Replaces the whole dynamic component array with the deserialized one.
						DynamicComponents = (DynamicComponentProperties[])Utils.DeserializeObject(xmlDoc, typeof(DynamicComponentProperties[]));
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure is reported as error code 6 and swallowed, so whatever had loaded
				// before the exception remains; with null pEvents the failure goes unreported.
				if (pEvents != null)
				{
					bool pbCancel = false;
					pEvents.FireError(6, null, string.Format(Res.DataFlowTaskPlus.LoadFromXMLException_1P, ex.Message), string.Empty, 0, out pbCancel);
				}
			}
		}

		public void SaveToXML(object pDoc, IDTSInfoEvents100 pEvents)
		{
			// A null version selects the plain save, without a target-version update.
			SaveToXML(pDoc, null, pEvents);
		}

		#endregion

		#region IDTSTask100

		public DTSExecResult Execute(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, object transaction)
		{
			TrackEvent();

			var result = DTSExecResult.Success;

			DynamicSetup ds = null;

			try
			{
				// Non-null only after a successful Validate that found a loaded script.
				if (_scriptInstance != null)
				{
					var dv = (IDTSVariableDispenser100)Marshal.GetObjectForIUnknown(Marshal.GetIUnknownForObject(variableDispenser));
					var tm = new ManagedWrapper
					{
						WrappedTask = ScriptTask
					};
					tm.Execute(connections, dv, events, log, transaction);
					_scriptInstance = ScriptTask.ScriptingEngine.ScriptMacro;
				}

				// Dynamic setup runs only when at least one dynamic component is configured,
				// before the license check and the pipeline run.
				if (dynamicComponents.Length > 0)
				{
					ds = new DynamicSetup(this, connections, variableDispenser, events, log);
					ds.Setup();
				}

				License.Check(
					Res.DataFlowTaskPlus.Task,
					() =>
					{
						License.LoadExternalIdFromAzure(variableDispenser);
					});

				// The task result is the inner pipeline's result unless an exception or a disposal
				// failure overrides it.
				result = _dtsTask100.Execute(connections, variableDispenser, events, log, transaction);
			}
			catch (Exception ex)
			{
				// Any exception from the script, setup, license check or pipeline becomes error
				// code 5 and a Failure result.
				FireError(events, Utils.GetExceptionMessage(ex, null));
				result = DTSExecResult.Failure;
			}
			finally
			{
				// A failure while disposing the setup turns the result into Failure even when the
				// pipeline succeeded.
				if (ds != null)
				{
					try
					{
						ds.Dispose();
					}
					catch (Exception ex)
					{
						FireError(events, Utils.GetExceptionMessage(ex, null));
						result = DTSExecResult.Failure;
					}
				}

				// Cleared in every case, so the next run needs another Validate to execute the
				// script part.
				_scriptInstance = null;
			}

			return result;
		}

		private void TrackEvent()
		{
			var uniqueCreationNames = new List<string>();
			var srcCount = 0;
			var trgCount = 0;
			var tfCount = 0;
			// Each stored "CreationName" value is unboxed to int and used as an object ID in the
			// pipeline metadata; IDs with no matching component are skipped. Example: two sources
			// and one destination give SrcCount 2, TrgCount 1, TfCount 0.
			foreach (DynamicComponentProperties dynamicComponent in dynamicComponents)
			{
				var state = (IDTSComponentMetaData100)Utils.GetObjectByID(this.ComponentMetaDataCollection, (int)dynamicComponent["CreationName"]);
				if (state != null)
				{
					// Masking with CategoryMask keeps only the category bits, so any flavour of
					// source, destination or transform lands in its case; other categories count
					// toward no total but still add their name.
					switch (state.ObjectType & DTSObjectType.CategoryMask)
					{
						case DTSObjectType.Src:
							srcCount++;
							break;
						case DTSObjectType.Dest:
							trgCount++;
							break;
						case DTSObjectType.Trans:
							tfCount++;
							break;
					}

					// Identification strings are added as found, so the comma-joined list can
					// repeat a name.
					uniqueCreationNames.Add(state.IdentificationString);
				}
			}

			var telemetryProperties = GetTelemetryProperties();
			telemetryProperties.Add(
				nameof(this.dynamicComponents),
				string.Join(",", (IEnumerable<string>) uniqueCreationNames));

			Telemetry.TrackEvent(
				"DataFlowTaskPlus task executed",
				telemetryProperties,
				new Dictionary<string, double>
				{
					{"SrcCount", srcCount},
					{"TrgCount", trgCount},
					{"TfCount", tfCount},
				});
		}

		private IDictionary<string, string> GetTelemetryProperties()
		{
			// A new dictionary on each call, so callers can add keys without affecting other
			// events.
			return new Dictionary<string, string>
			{
				{ "Product", Res.DataFlowTaskPlus.Task }
			};
		}
		public object ExecutionValue
		{
			get
			{
				return _dtsTask100.ExecutionValue;
			}
		}

		public DTSExecResult Validate(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log)
		{
			var result = DTSExecResult.Success;

			try
			{
				// Thunk setup is skipped in the designer; the DynamicSetup created here is not
				// kept or disposed.
				if (!_isRunningInDesignMode)
				{
					if (dynamicComponents.Length > 0)
					{
						var ds = new DynamicSetup(this, connections, variableDispenser, events, log);
						ds.SetupThunks();
					}
				}
				var dv = (IDTSVariableDispenser100)Marshal.GetObjectForIUnknown(Marshal.GetIUnknownForObject(variableDispenser));
				var tm = new ManagedWrapper
				{
					WrappedTask = ScriptTask
				};
				// Script validation comes first; the inner pipeline is validated only if this and
				// the script hookup succeed.
				result = tm.Validate(connections, dv, events, log);

				if (result == DTSExecResult.Success && ScriptTask.ScriptLoaded)
				{
					// Captures the script object and gives it this data flow and the stored
					// connections, wrapped for managed use; Execute later checks this field.
					_scriptInstance = ScriptTask.GetScriptObject(null);
					var dataFlowSetup = new DataFlowSetup();
					dataFlowSetup.DataFlow = this;
					dataFlowSetup.Connections = DtsConvert.GetWrapper(_connections);
					dataFlowSetup.Set(_scriptInstance);
				}
			}
			catch (Exception ex)
			{
				// Exceptions become error code 5 and Failure, which also skips the pipeline
				// validation below.
				FireError(events, Utils.GetExceptionMessage(ex, null));
				result = DTSExecResult.Failure;
			}

			if (result == DTSExecResult.Success)
			{
				result = _dtsTask100.Validate(connections, variableDispenser, events, log);
			}

			return result;
		}

		#endregion

		#region IDTSPipeline100

		/// <summary>
		/// Members from here through AutoAdjustBufferSize forward to the inner pipeline unchanged;
		/// this class adds no state to them.
		/// </summary>
		public string BLOBTempStoragePath
		{
			get
			{
				return ((IDTSPipeline100)_mainPipe).BLOBTempStoragePath;
			}
			set
			{
				((IDTSPipeline100)_mainPipe).BLOBTempStoragePath = value;
			}
		}

		public IDTSBufferManager100 BufferManager
		{
			get
			{
				return ((IDTSPipeline100)_mainPipe).BufferManager;
			}
		}

		public string BufferTempStoragePath
		{
			get
			{
				return ((IDTSPipeline100)_mainPipe).BufferTempStoragePath;
			}
			set
			{
				((IDTSPipeline100)_mainPipe).BufferTempStoragePath = value;
			}
		}

		public int DefaultBufferMaxRows
		{
			get
			{
				return ((IDTSPipeline100)_mainPipe).DefaultBufferMaxRows;
			}
			set
			{
				((IDTSPipeline100)_mainPipe).DefaultBufferMaxRows = value;
			}
		}

		public int DefaultBufferSize
		{
			get
			{
				return ((IDTSPipeline100)_mainPipe).DefaultBufferSize;
			}
			set
			{
				((IDTSPipeline100)_mainPipe).DefaultBufferSize = value;
			}
		}

		public int EngineThreads
		{
			get
			{
				return ((IDTSPipeline100)_mainPipe).EngineThreads;
			}
			set
			{
				((IDTSPipeline100)_mainPipe).EngineThreads = value;
			}
		}

		/// <summary>
		/// Write-only: the inner pipeline receives the sink, but no getter is exposed.
		/// </summary>
		public IDTSComponentEvents100 Events
		{
			set
			{
				((IDTSPipeline100)_mainPipe).Events = value;
			}
		}

		public int GetNextPasteID()
		{
			return ((IDTSPipeline100)_mainPipe).GetNextPasteID();
		}

		public bool RunInOptimizedMode
		{
			get
			{
				return ((IDTSPipeline100)_mainPipe).RunInOptimizedMode;
			}
			set
			{
				((IDTSPipeline100)_mainPipe).RunInOptimizedMode = value;
			}
		}

		public IDTSVariableDispenser100 VariableDispenser
		{
			set
			{
				((IDTSPipeline100)_mainPipe).VariableDispenser = value;
			}
		}
		
		public IDTSCustomPropertyCollection100 get_PersistenceCustomPropertyCollection(DTSPersistenceFormat Format)
		{
			return ((IDTSPipeline100)_mainPipe).get_PersistenceCustomPropertyCollection(Format);
		}

		#endregion

		#region IDTSObjectModel100

		public bool AutoGenerateIDForNewObjects
		{
			get
			{
				return ((IDTSPipeline100)_mainPipe).AutoGenerateIDForNewObjects;
			}
			set
			{
				((IDTSPipeline100)_mainPipe).AutoGenerateIDForNewObjects = value;
			}
		}

		public IDTSComponentMetaDataCollection100 ComponentMetaDataCollection
		{
			get
			{
				return ((IDTSPipeline100)_mainPipe).ComponentMetaDataCollection;
			}
		}

		public IDTSObject100 GetObjectByID(int lID)
		{
			return ((IDTSPipeline100)_mainPipe).GetObjectByID(lID);
		}

		public void New()
		{
			((IDTSPipeline100)_mainPipe).New();
		}

		public IDTSPathCollection100 PathCollection
		{
			get
			{
				return ((IDTSPipeline100)_mainPipe).PathCollection;
			}
		}

		public bool EnableCacheUpdate
		{
			get
			{
				return ((IDTSPipeline100)_mainPipe).EnableCacheUpdate;
			}
			set
			{
				((IDTSPipeline100)_mainPipe).EnableCacheUpdate = value;
			}
		}

		public bool EnableDisconnectedColumns
		{
			get
			{
				return ((IDTSPipeline100)_mainPipe).EnableDisconnectedColumns;
			}
			set
			{
				((IDTSPipeline100)_mainPipe).EnableDisconnectedColumns = value;
			}
		}

		public bool IsSavingXml
		{
			get
			{
				return ((IDTSPipeline100)_mainPipe).IsSavingXml;
			}
			set
			{
				((IDTSPipeline100)_mainPipe).IsSavingXml = value;
			}
		}

		public void UpdateCacheOnInputColumns()
		{
			((IDTSPipeline100)_mainPipe).UpdateCacheOnInputColumns();
		}

		#endregion

		#region IDTSHasInternalProperties100 Members

		public void GetInternalProperties(IDTSProperties100 props)
		{
			_internalProperties100.GetInternalProperties(props);
		}

		public int GetInternalPropertiesVersion()
		{
			return _internalProperties100.GetInternalPropertiesVersion();
		}

		#endregion
		
		#region ISupportErrorInfo Members

		public int InterfaceSupportsErrorInfo(ref Guid riid)
		{
			return _isei.InterfaceSupportsErrorInfo(ref riid);
		}

		#endregion

		#region IDTSPipeline130

		public bool AutoAdjustBufferSize
		{
			get
			{
				return ((IDTSPipeline130)_mainPipe).AutoAdjustBufferSize;
			}
			set
			{
				((IDTSPipeline130)_mainPipe).AutoAdjustBufferSize = value;
			}
		}
		#endregion


		#region IDTSSupportTargetServerVersion130


		/// <summary>
		/// Saves with a new target server version; the script task also gets that version while it
		/// saves.
		/// </summary>
		public void SaveAndUpdateVersionToXML(object pDoc, DTSTargetServerVersion NewVersion, IDTSInfoEvents100 pEvents)
		{
			SaveToXML(pDoc, NewVersion, pEvents);
		}

		public DTSTargetServerVersion TargetServerVersion
		{
			get
			{
				return ((IDTSSupportTargetServerVersion130)_mainPipe).TargetServerVersion;
			}
			set
			{
				((IDTSSupportTargetServerVersion130)_mainPipe).TargetServerVersion = value;
			}
		}
		#endregion


		#region Support


		private void LoadFromXMLFile(IXMLDOMElement root, IDTSInfoEvents100 pEvents)
		{
			var xmlDoc = new XmlDocument();
			using (var rdr = new XmlTextReader(DataFlowLink))
			{
				// A null resolver stops the reader from fetching external DTDs or entities named
				// in the linked file.
				rdr.XmlResolver = null;
				// Whitespace handling keeps only significant whitespace from the file.
				rdr.WhitespaceHandling = WhitespaceHandling.Significant;
				xmlDoc.Load(rdr);
			}

			var dflTaskDoc = new DOMDocumentClass();
			try
			{
				// The file is copied into an MSXML DOM because the inner pipeline's persistence
				// takes a COM element, while the script task reads the managed XmlDocument.
				dflTaskDoc.loadXML(xmlDoc.InnerXml);

				ComponentPersist.LoadFromXML(dflTaskDoc.documentElement, pEvents);

				ReverseInfoEventSink sink = null;
				if (pEvents != null)
				{
					// The sink stays null when no events object was supplied.
					sink = new ReverseInfoEventSink(pEvents);
				}

				var scriptTaskRoot = xmlDoc.DocumentElement.SelectSingleNode("SendMailTasks.SendMailTask");
				// If the node is absent, SelectSingleNode returns null and null is passed as the
				// element.
				ScriptTask.LoadFromXML((XmlElement)scriptTaskRoot, sink);
			}
			finally
			{
				// Releases the temporary COM document right away instead of waiting for garbage
				// collection.
				Marshal.ReleaseComObject(dflTaskDoc);
			}
		}

		private IDTSComponentPersist100 ComponentPersist
		{
			get
			{
				// GetUniqueObjectForIUnknown creates a separate runtime wrapper on each access,
				// all around the same inner persistence object.
				return (IDTSComponentPersist100)Marshal.GetUniqueObjectForIUnknown(Marshal.GetIUnknownForObject(_dtsComponentPersist100));
			}
		}

		private void FireError(IDTSComponentEvents100 events, string description)
		{
			if (events != null)
			{
				bool pbCancel = false;
				// Code 5 marks execution and validation errors; no help file or context is
				// supplied.
				events.FireError(5, null, description, string.Empty, 0, out pbCancel);
			}
		}

		private void SaveToXML(object pDoc, object newVersion, IDTSInfoEvents100 pEvents)
		{
			if (newVersion != null)
			{
				((IDTSComponentPersist130)ComponentPersist).SaveAndUpdateVersionToXML(pDoc, (DTSTargetServerVersion)newVersion, pEvents);
			}
			else
			{
				ComponentPersist.SaveToXML(pDoc, pEvents);
			}

			// pDoc must be an MSXML document; after the pipeline save its documentElement holds
			// the pipeline XML.
			var root = (IXMLDOMDocument)pDoc;

			if (!string.IsNullOrEmpty(DataFlowLink))
			{
				// The link attribute is written only when a link is set, so an empty link leaves
				// no attribute.
				root.documentElement.setAttribute("DataFlowLink", DataFlowLink);
			}

			var sink = new ReverseInfoEventSink(pEvents);
			var doc = new DataFlowScriptDocument();
			// Copied into a managed document so the script task and the dynamic components can be
			// added with System.Xml.
			doc.LoadXml(root.documentElement.xml);

			if (newVersion != null)
			{
				ScriptTask.TargetServerVersion = (Microsoft.SqlServer.Dts.Runtime.DTSTargetServerVersion)newVersion;
			}

			// The VSTA version numbers are saved here and restored after the save, so saving never
			// leaves them changed.
			var origVstaMajor = ScriptTask.VSTAMajorVersion;
			var origVstaMinor = ScriptTask.VSTAMinorVersion;

			try
			{
				ScriptTask.SaveToXML(doc, sink);
			}
			finally
			{
				ScriptTask.VSTAMajorVersion = origVstaMajor;
				ScriptTask.VSTAMinorVersion = origVstaMinor;
				// The target version is reset to one fixed value, whatever it was before this
				// save.
				ScriptTask.TargetServerVersion = Microsoft.SqlServer.Dts.Runtime.DTSTargetServerVersion.SQLServer2019;
			}

			XmlElement dynamicComponentsRoot = doc.CreateElement("DataFlowTaskPlus.DynamicComponents");

			// The wrapper element only parses the serialized text into nodes owned by doc; its
			// first child, not the wrapper, is appended.
			dynamicComponentsRoot.InnerXml = Utils.SerializeObject(
				DynamicComponents,
				null);

			doc.AppendChild(dynamicComponentsRoot.FirstChild);

			// Replaces the caller's document contents with the merged XML, so pDoc ends up holding
			// pipeline, link, script and dynamic components.
			root.loadXML(doc.OuterXml);
		}


		#endregion

		#region Dynamic Adapters

		[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Invoked by reflection.")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Lot's of disparate functionality needed to support this wrapper.")]
		sealed internal class DynamicAdoNetDestination : DynamicDbDestination
		{
			/// <summary>
			/// The assembly-qualified type name of the destination this wrapper stands for; the
			/// class adds no behavior beyond its base.
			/// </summary>
			public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.ADONETDestination, Microsoft.SqlServer.ADONETDest";

			public DynamicAdoNetDestination(
				MainPipe instance,
				IDTSConnections100 connections,
				IDTSVariableDispenser100 variableDispenser,
				IDTSComponentEvents100 events,
				IDTSLogging100 log,
				DynamicComponentProperties dcProps)
				: base(instance, connections, variableDispenser, events, log, dcProps)
			{
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Invoked by reflection.")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Lot's of disparate functionality needed to support this wrapper.")]
		sealed internal partial class DynamicAdoNetSource : DynamicDbSource
		{
			/// <summary>
			/// The assembly-qualified type name of the source adapter this wrapper stands for.
			/// </summary>
			public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.DataReaderSourceAdapter, Microsoft.SqlServer.ADONETSrc";

			/// <summary>
			/// A reflected instance of the data reader source adapter, set up to share this
			/// wrapper's metadata, variables and error support.
			/// </summary>
			PipelineComponent _dataReaderSrcAdapter;

			public DynamicAdoNetSource(
				MainPipe instance,
				IDTSConnections100 connections,
				IDTSVariableDispenser100 variableDispenser,
				IDTSComponentEvents100 events,
				IDTSLogging100 log,
				DynamicComponentProperties dcProps)
				: base(instance, connections, variableDispenser, events, log, dcProps)
			{
				// Creates the adapter through its public parameterless constructor, found by
				// reflection.
				var dataReaderSrcAdapterType = Utils.GetSsisType("Microsoft.SqlServer.Dts.Pipeline.DataReaderSourceAdapter");
				var dataReaderSrcAdapter = dataReaderSrcAdapterType.GetConstructor(
					BindingFlags.Public | BindingFlags.Instance,
					null,
					new Type[] { },
					null)
					.Invoke(new object[] { });

				_dataReaderSrcAdapter = (PipelineComponent)dataReaderSrcAdapter;

				// Private fields are set by string name, so these names must match the adapter's
				// own fields.
				Utils.SetField(_dataReaderSrcAdapter, "_metaData", ComponentMetaData);
				Utils.SetField(_dataReaderSrcAdapter, "_variableDispenser", variableDispenser);
				Utils.SetField(_dataReaderSrcAdapter, "_errorSupport", ErrorSupport);
			}
		}

		#endregion
	}
}
