using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.SqlServer.VSTAHosting;

namespace WelreRio.SqlServer.SSIS
{
    #region VSTAScriptDebuggingUtils

    /// <summary> 
    /// This class provides utility functions to enable/disable
    /// debugging of the JavaScript code in Script Component and Script Task.
    /// </summary>
    public abstract class VSTAScriptDebuggingUtils
    {
        #region Private members

        private string m_projectName;
        private string m_projectBreakpointsFile;
        private string m_jsFileName;
        private string m_jsCode;
        private string m_tempJavaScriptFile;
        private List<JavaScriptBreakpoint> m_breakpoints;
        private string m_hostId;

        #endregion

        #region Protected members

        protected VSTAScriptProjectStorage m_projectStorage;
        protected VSTAScriptingEngine m_scriptingEngine;

        #endregion

        #region Constructor

        public VSTAScriptDebuggingUtils(string projectName, string projectBreakpointsFile, 
               string jsFileName, string hostId, string jsCode,
               List<JavaScriptBreakpoint> breakpoints, string tempJavaScriptFile)
        {
            // initialize the data
            this.m_projectName = projectName;
            this.m_projectBreakpointsFile = projectBreakpointsFile;
            this.m_jsFileName = jsFileName;
            this.m_jsCode = jsCode;
            this.m_tempJavaScriptFile = tempJavaScriptFile;
            this.m_breakpoints = breakpoints;
            this.m_hostId = hostId;
        }

        #endregion

        #region Abstract methods

        /// <summary>
        /// Creates a instance of ScriptingEngine from Microsoft.SqlServer.Dts.Pipeline and stores it into m_scriptingEngine
        /// </summary>
        protected abstract void _CreateScriptingEngine();

        /// <summary>
        /// Fires error. ScriptComponent and ScriptTask are different so components are not common and need to be specified.
        /// </summary>
        /// <param name="message">Text of the error message.</param>
        protected abstract void FireError(string message);

        /// <summary>
        /// Fires warning. ScriptComponent and ScriptTask are different so components are not common and need to be specified.
        /// </summary>
        /// <param name="message">Text of the warning message.</param>
        protected abstract void FireWarning(string message);

        /// <summary>
        /// Fires information. ScriptComponent and ScriptTask are different so components are not common and need to be specified.
        /// </summary>
        /// <param name="message">Text of the information message.</param>
        protected abstract void FireInformation(string message);

        #endregion

        #region Initialize/Stop debugger methods

        /// <summary>
        /// The order of steps matters. The engine is created from a fresh storage, the project is
        /// built and saved into that storage and then trimmed, and only then does the debugger
        /// helper load it. Returns false after reporting an error; a failure to attach only raises
        /// a warning.
        /// </summary>
        public Boolean InitDebugger()
        {
            try
            {
                /*
                 * VSTA part is mostly same for Script Task and Script Component. Major differences are in way how 
                 * the ScriptingEngine is created and ways how errors, warnings and informations are fired in SSIS.
                 */

                // get new fresh project
                m_projectStorage = new VSTAScriptProjectStorage();

                // create our own scripting engine
                _CreateScriptingEngine();

                // check if the debugger is already in use
                if (m_scriptingEngine.CheckDebuggerInUsed(true))
                {
                    FireError(Res.JavaScript.DebuggerInUse);
                    return false;
                }

                // get the new project file path
                string projectFile =
                    (new ScriptTask {ScriptLanguage = VSTAScriptLanguages.GetDisplayName("JScript")})
                    .ProjectTemplatePath;

                // check if the VSTA helper could be created
                if (m_scriptingEngine.VstaHelper == null)
                {
                    FireError(
                        Res.JavaScript.CannotCreateVSTAHelper);
                    return false;
                }

                // load the project
                if (!m_scriptingEngine.VstaHelper.LoadNewProject(projectFile, null, m_projectName))
                {
                    FireError(Res.JavaScript.CannotCreateVSTAProject);
                    return false;
                }

                // add JavaScript file 
                if (!m_scriptingEngine.VstaHelper.AddFileToProject(m_jsFileName, m_jsCode))
                {
                    FireError(Res.JavaScript.CannotAddJSFile);
                    return false;
                }

                // save the project to storage
                if (!m_scriptingEngine.VstaHelper.SaveProjectToStorage(m_projectStorage))
                {
                    FireError(Res.JavaScript.CannotSaveVSTAProject);
                    return false;
                }

                // remove unnecessary script files
                if (!AdjustStorageFiles())
                    return false;

                // get the debugger VSTA helper
                var debuggerVstaHelper = GetDebuggerVSTAHelper();
                if (debuggerVstaHelper == null)
                {
                    FireError(Res.JavaScript.CannotCreateDebuggerVSTAHelper);
                    return false;
                }

                // initialize the debugger helper
                if (!debuggerVstaHelper.LoadProjectFromStorage(m_projectStorage))
                {
                    FireError(Res.JavaScript.CannotLoadVSTAProject);
                    return false;
                }

                // start debugging
                debuggerVstaHelper.StartDebugging();

                // check if the debugger is attached to the running process
                if (!debuggerVstaHelper.WaitForDebuggerAttached())
                {
                    FireWarning(Res.JavaScript.CannotAttachDebugger);
                }

                FireInformation(Res.JavaScript.DebuggerInitialized);
                return true;
            }
            catch (Exception ex)
            {
                // Disposes the helper on any exception so that a later InitDebugger is not blocked
                // by a session left in use.
                m_scriptingEngine?.DisposeVstaHelper();
                FireError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Must follow a successful InitDebugger. After this call m_scriptingEngine is null, so
        /// calling it a second time fails.
        /// </summary>
        public void StopDebugger()
        {
            // tell the scripting engine to stop the debugging
            var debuggerVstaHelper = GetDebuggerVSTAHelper();
            debuggerVstaHelper.StopDebugging();

            // dispose the VSTA helper
            m_scriptingEngine.DisposeVstaHelper();

            // set the scripting engine to null in order to be garbage collected
            m_scriptingEngine = null;

            FireInformation(Res.JavaScript.DebuggerStopped);
        }

        #endregion

        #region Adjust project files

        /// <summary>
        /// Keeps only the script file, the project file and the breakpoints file in storage. The
        /// names of the removed files are passed on, so that breakpoints and project items that
        /// point to them are removed as well.
        /// </summary>
        private bool AdjustStorageFiles()
        {
            string projFile = m_projectName + ".vsta"; // project file for the script task
            var expectedFiles = new List<string>
            {
                m_jsFileName, // script file
                projFile,     // project file
                m_projectBreakpointsFile // project breakpoints file
            };

            // remove all unnecessary files
            List<string> filesToRemove = new List<string>();

            foreach (string scriptFile in m_projectStorage.ScriptFiles.Keys)
            {
                if (!expectedFiles.Contains(scriptFile))
                {
                    filesToRemove.Add(scriptFile);
                }
            }

            // The removals are collected first and applied after the loop, because removing keys
            // while enumerating them would break the enumeration.
            foreach (var fileToRemove in filesToRemove)
            {
                m_projectStorage.ScriptFiles.Remove(fileToRemove);
            }

            // modify breakpoint file with expected breakpoints
            if (!AdjustBreakpointsFile(m_projectStorage, filesToRemove))
                return false;

            // modify project file with host data
            if (!AdjustProjecFile(m_projectStorage, projFile, m_jsFileName, filesToRemove))
                return false;

            return true;
        }

        /// <summary>
        /// Rewrites the breakpoints document in storage. It drops the breakpoints of removed files
        /// and adds each breakpoint from m_breakpoints, pointing it at the temporary JavaScript
        /// file.
        /// </summary>
        private bool AdjustBreakpointsFile(VSTAScriptProjectStorage projectStorage, List<string> scriptFilesToRemove)
        {
            // load breakpoints file
            var breakpointsFile =
                (VSTAScriptProjectStorage.VSTAScriptFile)
                projectStorage.ScriptFiles[m_projectBreakpointsFile];

            XmlDocument docProj = Utils.LoadXmlDocSafe(breakpointsFile.Data);

            // get VSTAProject namespace defined in the document and create an XmlNamespaceManager
            const string nsProj = "http://schemas.microsoft.com/vsta/project";
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(new NameTable());
            nsmgr.AddNamespace("ns", "http://schemas.microsoft.com/vsta/2005/breakpoints");
            nsmgr.AddNamespace("ns2", nsProj);

            // get breakpoints node
            XmlElement elBreakpoints =
                (XmlElement)
                docProj.SelectSingleNode("ns:Breakpoints", nsmgr);

            if (elBreakpoints == null)
            {
                FireError(Res.JavaScript.CannotFindProjectNodeFromProjectFile);
                return false;
            }

            // get item group node
            XmlElement elItemGroup =
                (XmlElement)
                elBreakpoints.SelectSingleNode("ns:Breakpoints", nsmgr);

            if (elItemGroup == null)
            {
                FireError(Res.JavaScript.CannotFindItemGroupNodeFromProjectFile);
                return false;
            }

            // remove breakpoint nodes whose files are already removed
            List<XmlElement> breakpointsToRemove = new List<XmlElement>();

            foreach (XmlNode breakpointNode in elItemGroup.ChildNodes)
            {
                var elBreakpoint = (XmlElement)breakpointNode;
                var fileGuid = elBreakpoint.GetAttribute("filename");
                if (scriptFilesToRemove.Contains(fileGuid))
                {
                    breakpointsToRemove.Add(elBreakpoint);
                }
            }

            foreach (XmlElement breakpointToRemove in breakpointsToRemove)
            {
                elItemGroup.RemoveChild(breakpointToRemove);
            }

            // add the expected breakpoints
            if (m_breakpoints != null)
            {
                foreach (var bp in m_breakpoints)
                {
                    XmlElement elBp = docProj.CreateElement("ns2", "Breakpoint", nsProj);
                    elBp.SetAttribute("filename", bp.GUID);

                    XmlElement elFilename = docProj.CreateElement("ns2", "FileName", nsProj);
                    elFilename.InnerText = m_tempJavaScriptFile;
                    elBp.AppendChild(elFilename);

                    XmlElement elLineNo = docProj.CreateElement("ns2", "LineNumber", nsProj);
                    // The invariant culture keeps the numbers free of culture-specific digits or
                    // separators inside the XML.
                    elLineNo.InnerText = bp.LineNumber.ToString(CultureInfo.InvariantCulture);
                    elBp.AppendChild(elLineNo);

                    XmlElement elColumnNo = docProj.CreateElement("ns2", "ColumnNumber", nsProj);
                    elColumnNo.InnerText = bp.ColumnNumber.ToString(CultureInfo.InvariantCulture);
                    elBp.AppendChild(elColumnNo);

                    XmlElement elEnabled = docProj.CreateElement("ns2", "Enabled", nsProj);
                    elEnabled.InnerText = bp.Enabled.ToString(CultureInfo.InvariantCulture);
                    elBp.AppendChild(elEnabled);

                    XmlElement elLocType = docProj.CreateElement("ns2", "LocationType", nsProj);
                    elBp.AppendChild(elLocType);
                    XmlElement elLocClrId = docProj.CreateElement("ns2", "LongClrId", nsProj);
                    elLocClrId.InnerText = "{786473EF-B92C-447F-98EF-EBFFC3BF7F52}";
                    elBp.AppendChild(elLocClrId);
                    XmlElement elLocGuid = docProj.CreateElement("ns2", "Guid", nsProj);
                    elLocGuid.InnerText = "876FF2B2-B72E-4e6a-BA4A-D8F5C225262E";
                    elBp.AppendChild(elLocGuid);
                    XmlElement elLocId = docProj.CreateElement("ns2", "Id", nsProj);
                    elLocId.InnerText = "{786473EF-B92C-447F-98EF-EBFFC3BF7F52}";
                    elBp.AppendChild(elLocId);
                    XmlElement elLocName = docProj.CreateElement("ns2", "Name", nsProj);
                    elLocName.InnerText = "{786473EF-B92C-447F-98EF-EBFFC3BF7F52}";
                    elBp.AppendChild(elLocName);

                    // New breakpoints use the project namespace with the ns2 prefix, not the
                    // breakpoints namespace that was used for the lookup.
                    elItemGroup.AppendChild(elBp);
                }
            }
            // save
            breakpointsFile.Data = docProj.InnerXml;
            return true;
        }

        /// <summary>
        /// Renames the project and host class to m_projectName, sets the host identifier, and
        /// removes Reference items and items for removed files. Where the JS file was listed, it is
        /// replaced by a Code item that points to the temporary file.
        /// </summary>
        private bool AdjustProjecFile(VSTAScriptProjectStorage projectStorage, string projFile, string jsFileName, List<string> scriptFilesToRemove)
        {
            // load project file
            var docProjFiles = (VSTAScriptProjectStorage.VSTAScriptFile)projectStorage.ScriptFiles[projFile];
            XmlDocument docProj = Utils.LoadXmlDocSafe(docProjFiles.Data);

            // get VSTAProject namespace defined in the document and create an XmlNamespaceManager
            const string nsProj = "http://schemas.microsoft.com/vsta/project";
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(new NameTable());
            nsmgr.AddNamespace("ns2", nsProj);

            // get properties node
            XmlElement elRoot =
                (XmlElement)
                    docProj.SelectSingleNode("ns2:VSTAProject", nsmgr);

            if (elRoot == null)
            {
                FireError(Res.JavaScript.CannotFindProjectNodeFromCSProjectFile);
                return false;
            }

            // get element with project properties
            XmlElement elProperties =
                (XmlElement)
                    elRoot.SelectSingleNode("ns2:Properties", nsmgr);

            if (elProperties == null)
            {
                FireError(Res.JavaScript.CannotFindProjectPropertiesNodeFromCSProjectFile);
                return false;
            }

            // replace values
            elProperties.SetAttribute("projectName", m_projectName);

            // get element with host class properties
            XmlElement elHostClass =
                (XmlElement)
                    elRoot.SelectSingleNode("ns2:HostClass", nsmgr);

            if (elHostClass == null)
            {
                FireError(Res.JavaScript.CannotFindHostNodeFromCSProjectFile);
                return false;
            }

            // replace values
            elHostClass.SetAttribute("class", m_projectName);

            // get element with host ID
            XmlElement elhostId =
                (XmlElement)
                    elRoot.SelectSingleNode("ns2:HostIdentifier", nsmgr);

            if (elhostId == null)
            {
                FireError(Res.JavaScript.CannotFindHostIdentifierNodeFromCSProjectFile);
                return false;
            }

            // replace values
            elhostId.InnerText = m_hostId;

            // adjust the existing and add missing script source files among Items node
            foreach (XmlElement elItem2 in elRoot.SelectNodes("ns2:Items", nsmgr))
            {
                // store if we have the JS file here
                bool hasJSFile = false;

                // go thru files
                List<XmlElement> childrenToRemove = new List<XmlElement>();

                foreach (XmlElement elChild in elItem2.ChildNodes)
                {
                    if (elChild.Name == "Reference")
                    {
                        childrenToRemove.Add(elChild);
                    }
                    else
                    {
                        var fileGuid = elChild.GetAttribute("filename");

                        if (scriptFilesToRemove.Contains(fileGuid)) // remove references to the removed files
                        {
                            childrenToRemove.Add(elChild);
                        }
                        else if (fileGuid == jsFileName) // is our JS file
                        {
                            // The JS item is removed here and added again after the loop, so its
                            // filename points to the temporary file.
                            childrenToRemove.Add(elChild);
                            hasJSFile = true;
                        }
                    }
                }

                // remove children
                foreach (XmlElement childToRemove in childrenToRemove)
                {
                    elItem2.RemoveChild(childToRemove);
                }

                // add the JS file back pointing to the temporary file
                if (hasJSFile)
                {
                    XmlElement codeElement = docProj.CreateElement("Code",
                        docProj.DocumentElement.NamespaceURI);
                    codeElement.SetAttribute("filename", m_tempJavaScriptFile);
                    codeElement.RemoveAttribute("subtype");
                    elItem2.AppendChild(codeElement);
                }
            }

            // save
            docProjFiles.Data = docProj.InnerXml;
            return true;
        }

        #endregion

        #region VSTA

        IVstaHelper GetDebuggerVSTAHelper()
        {
            return m_scriptingEngine.DebuggerVstaHelper;
        }

        #endregion
    }

    #endregion
}
