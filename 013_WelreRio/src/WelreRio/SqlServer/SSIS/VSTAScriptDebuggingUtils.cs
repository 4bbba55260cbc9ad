using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.SqlServer.VSTAHosting;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Script Debugging Utilities.
	/// </summary>
	public abstract class VSTAScriptDebuggingUtils
    {
        #region Properties

        // Project name.
        private string ProjectName;
        /// <summary>
        /// This file name holds both the kept project file and the breakpoint XML.
        /// </summary>
        private string ProjectBreakpointsFile;

        // Java script file name.
        private string JsFileName;

        // Java script code.
        private string JsCode;

        // Temporary file from script.
        private string TempJavaScriptFile;

        // Host ID.
        /// <summary>
        /// Return JavaScriptHost
        /// </summary>
        private string HostId = null;

        /// <summary>
        /// breakpoints collection
        /// </summary>
        private List<JavaScriptBreakpoint> m_breakpoints;

        #endregion

		#region Fields

		/// <summary>
		/// ScriptProjectStorage.
		/// </summary>
		protected VSTAScriptProjectStorage m_projectStorage;

		/// <summary>
		/// ScriptingEngine
		/// </summary>
		protected VSTAScriptingEngine m_scriptingEngine;

		#endregion

        /// <summary>
        /// Create Scripting Engine.
        /// </summary>
        protected abstract void _CreateScriptingEngine();

		#region Abstract Methods

		/// <summary>
		/// Write an error message.
		/// </summary>
		/// <param name="message">Message</param>
		protected abstract void FireError(string message);

		/// <summary>
		/// Write an warning message.
		/// </summary>
		/// <param name="message">Message</param>
		protected abstract void FireWarning(string message);

		/// <summary>
		/// Write an information message.
		/// </summary>
		/// <param name="message">Message</param>
		protected abstract void FireInformation(string message);

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="projectName">Project Name</param>
		/// <param name="projectBreakpointsFile">Project Breakpoints File Name</param>
		/// <param name="jsFileName">JavaScript File Name</param>
		/// <param name="hostId">Script Host Id</param>
		/// <param name="jsCode">Java Script code</param>
		/// <param name="breakpoints">Breakpoits</param>
		/// <param name="tempJavaScriptFile">Absolute temporary javascript file path</param>
		public VSTAScriptDebuggingUtils(
			string projectName,
			string projectBreakpointsFile,
			string jsFileName,
			string hostId,
			string jsCode,
			List<JavaScriptBreakpoint> breakpoints,
			string tempJavaScriptFile)
		{
			ProjectName = projectName;
			ProjectBreakpointsFile = projectBreakpointsFile;
			JsFileName = jsFileName;
			JsCode = jsCode;
			TempJavaScriptFile = tempJavaScriptFile;
			m_breakpoints = breakpoints;
			HostId = hostId;
		}

		#endregion

		/// <summary>
		/// Initialize Debugger.
		/// </summary>
		/// <returns>Status</returns>
		public bool InitDebugger()
		{
			// Any exception releases the VSTA helper and is reported as an error, so callers only
			// see false.
			try
			{
				// Create storage
				m_projectStorage = new VSTAScriptProjectStorage();

				// Create engine instance
				_CreateScriptingEngine();

				// Check if debugger is already in use
				if (m_scriptingEngine.CheckDebuggerInUsed(true))
				{
					FireError(Res.JavaScript.DebuggerInUse);
					return false;
				}

				// Get template path
				string templatePath = new Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask()
				{
					ScriptLanguage = VSTAScriptLanguages.GetDisplayName("JScript")
				}.ProjectTemplatePath;

				// Make sure debugger helper instantiated
				if (m_scriptingEngine.VstaHelper == null)
				{
					FireError(Res.JavaScript.CannotCreateVSTAHelper);
					return false;
				}

                // With a null template name, the template found at templatePath is loaded.
                string projectTemplateName = null;

				// Load template
				if (!m_scriptingEngine.VstaHelper.LoadNewProject(templatePath, projectTemplateName, ProjectName))
				{
					FireError(Res.JavaScript.CannotCreateVSTAProject);
					return false;
				}

				// JS file should be created
				if (!m_scriptingEngine.VstaHelper.AddFileToProject(JsFileName, JsCode))
				{
					FireError(Res.JavaScript.CannotAddJSFile);
					return false;
				}

				if (!m_scriptingEngine.VstaHelper.SaveProjectToStorage(m_projectStorage))
				{
					FireError(Res.JavaScript.CannotSaveVSTAProject);
					return false;
				}

				// Prepare storage
				if (!PrepareProjectStorage())
					return false;

				// Create new helper
				IVstaHelper debuggerVstaHelper = CreateDebuggerVSTAHelper();
				// The debugger helper is a separate instance from VstaHelper and is read only
				// after the storage is prepared.
				if (debuggerVstaHelper == null)
				{
					FireError(Res.JavaScript.CannotCreateDebuggerVSTAHelper);
					return false;
				}

				// Load project into debugger helper
				if (!debuggerVstaHelper.LoadProjectFromStorage(m_projectStorage))
				{
					FireError(Res.JavaScript.CannotLoadVSTAProject);
					return false;
				}

				// Start debugging
				debuggerVstaHelper.StartDebugging();

				// Wait for attaching debugger
				if (!debuggerVstaHelper.WaitForDebuggerAttached())
				{
					// A debugger that fails to attach is only a warning; initialisation still
					// returns true.
					FireWarning(Res.JavaScript.CannotAttachDebugger);
				}

				FireInformation(Res.JavaScript.DebuggerInitialized);

				return true;
			}
			catch (System.Exception ex)
			{
				if (m_scriptingEngine != null)
					m_scriptingEngine.DisposeVstaHelper();

				FireError(ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Stop Script Debugger.
		/// </summary>
		public void StopDebugger()
		{
			// Make sure helper instantiated
			IVstaHelper helper = CreateDebuggerVSTAHelper();

			// Stop debugging
			helper.StopDebugging();

			// Dispose helper
			m_scriptingEngine.DisposeVstaHelper();

			// After this, InitDebugger must run again before the engine is used.
			m_scriptingEngine = null;

			FireInformation(Res.JavaScript.DebuggerStopped);
		}

		#region Private Methods

		/// <summary>
		/// Remove unneeded files from storage.
		/// </summary>
		private bool PrepareProjectStorage()
		{
			// Store file names that need to be delete
			string csFileName = ProjectName + ".cs";

			// List of files to be keeped
			List<string> fnList = new List<string>(new string[] { JsFileName, csFileName, ProjectBreakpointsFile });
			// Every file that is not the script, the .cs project or the breakpoint file is removed
			// from the storage and from both project files.
			List<string> deleteFileNames = new List<string>();

			// Collect file names to delete
			foreach (string fileName in m_projectStorage.ScriptFiles.Keys)
			{
				if (!fnList.Contains(fileName))
					deleteFileNames.Add(fileName);
			}

			// Delete  file names
			foreach (string fileName in deleteFileNames)
			{
				m_projectStorage.ScriptFiles.Remove(fileName);
			}

			// Change project file contents
			return
				ModifyProjectFile(m_projectStorage, deleteFileNames)
				&& ModifyCSProjectFile(m_projectStorage, csFileName, JsFileName, deleteFileNames);

		}

		/// <summary>
		/// Modify Project File.
		/// </summary>
		/// <param name="storage">VSTAScriptProjectStorage</param>
		/// <param name="deleteFileNames">Delete File Names</param>
		/// <returns>Status</returns>
		private bool ModifyProjectFile(VSTAScriptProjectStorage storage, List<string> deleteFileNames)
		{
			// The cast throws if the breakpoint file is not in storage; InitDebugger catches that.
			VSTAScriptProjectStorage.VSTAScriptFile scriptProjFile = (VSTAScriptProjectStorage.VSTAScriptFile)storage.ScriptFiles[ProjectBreakpointsFile];
			XmlDocument doc = Utils.LoadXmlDocSafe(scriptProjFile.Data); // Load project xml document
			string nsUri = "urn:ZoomGrid.Debugging";
			XmlNamespaceManager nsMgr = new XmlNamespaceManager(new NameTable());
			nsMgr.AddNamespace("zg_proj", nsUri);
			nsMgr.AddNamespace("msbuild", "http://schemas.microsoft.com/developer/msbuild/2003");

			/**
			 *  Find Files XmlNode
			 */

			// Find project node
			XmlElement projectElement = (XmlElement)doc.SelectSingleNode("//zg_proj:Project", nsMgr);

			// If SelectSingleNode() returns null, the XPath expression could 
			// not be evaluated. This may occur because the document doesn't use 
			// the project namespace.
			if (projectElement == null)
			{
				FireError(Res.JavaScript.CannotFindProjectNodeFromProjectFile);
				return false;
			}

			// Find ItemGroup node
			XmlElement itemGroup = (XmlElement)projectElement.SelectSingleNode("zg_proj:ItemGroup", nsMgr);

			if (itemGroup == null)
			{
				FireError(Res.JavaScript.CannotFindItemGroupNodeFromProjectFile);
				return false;
			}

			// Find all file nodes
			List<XmlElement> noneNodes = new List<XmlElement>();

			// Casting each child to XmlElement throws on comment or text nodes in the ItemGroup.
			foreach (XmlElement noneNode in itemGroup.ChildNodes)
			{
				string include = noneNode.GetAttribute("Include");
				// Items are gathered first and removed afterwards, because removing children while
				// enumerating ChildNodes would skip nodes.
				if (deleteFileNames.Contains(include))
					noneNodes.Add(noneNode);
			}

			// Remove none nodes
			foreach (XmlElement noneNode in noneNodes)
			{
				itemGroup.RemoveChild(noneNode);
			}

			/**
			 *  Add breakpoint info
			 */

			if (m_breakpoints != null)
			{
				foreach (JavaScriptBreakpoint breakpoint in m_breakpoints)
				{

					// Create Breakpoint node
					XmlElement bpElem = doc.CreateElement("zg_proj", "Breakpoint", nsUri);
					// The breakpoint GUID identifies the node; every breakpoint points at the one
					// temporary script file.
					bpElem.SetAttribute("Include", breakpoint.GUID);

					XmlElement elem = doc.CreateElement("zg_proj", "AbsoluteFileName", nsUri);
					elem.InnerText = TempJavaScriptFile;
					bpElem.AppendChild(elem);

					elem = doc.CreateElement("zg_proj", "LineNumber", nsUri);
					// Invariant culture keeps the numbers free of locale-specific formatting.
					elem.InnerText = breakpoint.LineNumber.ToString(CultureInfo.InvariantCulture);
					bpElem.AppendChild(elem);

					elem = doc.CreateElement("zg_proj", "ColumnNumber", nsUri);
					elem.InnerText = breakpoint.ColumnNumber.ToString(CultureInfo.InvariantCulture);
					bpElem.AppendChild(elem);

					elem = doc.CreateElement("zg_proj", "Enabled", nsUri);
					// Boolean text from ToString is "True" or "False".
					elem.InnerText = breakpoint.Enabled.ToString(CultureInfo.InvariantCulture);
					bpElem.AppendChild(elem);

					elem = doc.CreateElement("zg_proj", "Condition", nsUri);
					bpElem.AppendChild(elem);

					elem = doc.CreateElement("zg_proj", "HitCount", nsUri);
					elem.InnerText = "0";
					bpElem.AppendChild(elem);

					elem = doc.CreateElement("zg_proj", "CurrentHitCount", nsUri);
					elem.InnerText = (0).ToString(CultureInfo.InvariantCulture);
					bpElem.AppendChild(elem);

					elem = doc.CreateElement("zg_proj", "ErrorNumber", nsUri);
					elem.InnerText = "0";
					bpElem.AppendChild(elem);

					elem = doc.CreateElement("zg_proj", "ErrorDescription", nsUri);
					elem.InnerText = "0";
					bpElem.AppendChild(elem);

					// Add bp to item group node
					itemGroup.AppendChild(bpElem);
				}
			}

			// Apply changes
			scriptProjFile.Data = doc.InnerXml;

			return true;
		}

		/// <summary>
		/// Modify CS Project File.
		/// </summary>
		/// <param name="storage">VSTAScriptProjectStorage</param>
		/// <param name="csFileName">CS File Name</param>
		/// <param name="jsFileName">JS File Name</param>
		/// <param name="deleteFileNames">Delete file names</param>
		/// <returns>Status</returns>
		private bool ModifyCSProjectFile(VSTAScriptProjectStorage storage, string csFileName, string jsFileName, List<string> deleteFileNames)
		{
			// The project is located by ProjectName plus ".cs", the same name
			// PrepareProjectStorage keeps.
			VSTAScriptProjectStorage.VSTAScriptFile csProjFile = (VSTAScriptProjectStorage.VSTAScriptFile)storage.ScriptFiles[csFileName];
			XmlDocument doc = Utils.LoadXmlDocSafe(csProjFile.Data); // Load project xml document
			XmlNamespaceManager nsMgr = new XmlNamespaceManager(new NameTable());
			nsMgr.AddNamespace("msbuild", "http://schemas.microsoft.com/developer/msbuild/2003");

			/**
			 *  Find PropertyGroup node and set it up
			 */

			XmlElement projectElement = (XmlElement)doc.SelectSingleNode("/msbuild:Project", nsMgr);
			if (projectElement == null)
			{
				FireError(Res.JavaScript.CannotFindProjectNodeFromCSProjectFile);
				return false;
			}

			// Find ProjectPropertyGroup node
			XmlElement propertyGroup = (XmlElement)projectElement.SelectSingleNode("msbuild:PropertyGroup", nsMgr);
			if (propertyGroup == null)
			{
				FireError(Res.JavaScript.CannotFindProjectPropertiesNodeFromCSProjectFile);
				return false;
			}

			// These values are set as child elements of the property groups.
			SetChildElement(propertyGroup, "RootNamespace", ProjectName);

			/**
			 *  Find HostPropertyGroup node and set it up
			 */

			XmlElement hostPropertyGroup = (XmlElement)projectElement.SelectSingleNode("msbuild:HostPropertyGroup", nsMgr);
			if (hostPropertyGroup == null)
			{
				FireError(Res.JavaScript.CannotFindHostNodeFromCSProjectFile);
				return false;
			}

			SetChildElement(hostPropertyGroup, "FriendlyName", ProjectName);

			// Find Host identifier
			XmlElement hostIdNode = (XmlElement)hostPropertyGroup.SelectSingleNode("msbuild:HostIdentifier", nsMgr);
			if (hostIdNode == null)
			{
				FireError(Res.JavaScript.CannotFindHostIdentifierNodeFromCSProjectFile);
				return false;
			}

			hostIdNode.InnerText = HostId;

			/**
			 *  Find all item group nodes and remove the Compile and other nodes
			 */

			XmlNodeList itemGroupNodes = projectElement.SelectNodes("msbuild:ItemGroup", nsMgr);
			foreach (XmlElement itemGroup in itemGroupNodes)
			{
				// Flag that indicates if there are something to be deleted
				bool needModify = false;

				// Find all nodes that is Compile or files about to be removed
				List<XmlElement> nodes = new List<XmlElement>();
				foreach (XmlElement child in itemGroup.ChildNodes)
				{
					// Every Compile item is removed, except the script file's, which is noted below.
					if (child.Name == "Compile" && child.GetAttribute("Include") != jsFileName)
						nodes.Add(child);
					// Remove Compile node because it might contains other nodes of files
					else
					{
						string include = child.GetAttribute("Include");

						// If it contains node of removable file then remove it and note to insert file later
						if (deleteFileNames.Contains(include))
							nodes.Add(child);
						// Note to insert CS file
						else if (include == jsFileName)
						{
							nodes.Add(child);
							needModify = true;
						}
					}
				}

				// Remove nodes
				foreach (XmlElement child in nodes)
				{
					itemGroup.RemoveChild(child);
				}

				// Create CS file node
				if (needModify)
				{
					// The new node takes the document's root namespace so MSBuild reads it as part
					// of the project.
					XmlElement compileElem = doc.CreateElement("Compile", doc.DocumentElement.NamespaceURI);
					compileElem.SetAttribute("Include", TempJavaScriptFile);
					compileElem.RemoveAttribute("CopyToOutputDirectory");

					// Insert the new node to item group node
					itemGroup.AppendChild(compileElem);
				}
			}

			// Apply changes
			csProjFile.Data = doc.InnerXml;

			return true;
		}

		/// <summary>
		/// Create Debugger VSTA Helper
		/// </summary>
		private IVstaHelper CreateDebuggerVSTAHelper()
		{
			return m_scriptingEngine.DebuggerVstaHelper;
		}

		/// <summary>
		/// Set the text of a child element, creating it when absent.
		/// </summary>
		private static void SetChildElement(XmlElement parent, string name, string value)
		{
			XmlElement child = parent[name, parent.NamespaceURI];
			if (child == null)
			{
				child = parent.OwnerDocument.CreateElement(name, parent.NamespaceURI);
				parent.AppendChild(child);
			}
			child.InnerText = value;
		}
        #endregion
    }
}
