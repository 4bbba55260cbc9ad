/*
 * Holds the settings of one PowerShell task: the script text, six per-stream log settings, how the
 * execution value is formed, a parameters string, and an optional link to another task whose
 * script is used instead. LoadFromXML and SaveToXML move these settings to and from a
 * "PowerShellTask" XML element, with the script kept in a child "PowerShellCode" element.
 * LoadLinkedCode resolves the linked task through a package connection in guarded steps. The first
 * step that fails records an error kind and message and empties the script, and every later step
 * is skipped. Callers read the outcome from PropertyError, PropertyErrorText and
 * IsChainLinkPresent.
 */
using System;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// PowerShellTask keeps a saved instance and an edited instance of this class, both built in
    /// its InitializeTask around the same task and connection collection.
    /// </summary>
    public class PowerShellPropertiesStorage
    {
        private PowerShellTask task;
        private Connections connections;

        private bool isChainLinkPresent = false;
        private PowerShellPropertyError propertyError = PowerShellPropertyError.None;
        private string propertyErrorText;

        /// <summary>
        /// Error and warning settings start as "True", so a fresh storage raises those two streams
        /// as package events; the other four start null, which leaves their streams off.
        /// </summary>
        private string errorStreamLog = Boolean.TrueString;
        private string warningStreamLog = Boolean.TrueString;
        private string progressStreamLog;
        private string verboseStreamLog;
        private string debugStreamLog;
        private string informationStreamLog;

        private string powerShellCode;
        /// <summary>
        /// An empty name means no link; IsLinkedToTask and the early return in LoadLinkedCode both
        /// test this.
        /// </summary>
        private string powerShellCodeLinkedTaskName = string.Empty;
        /// <summary>
        /// Holds what task.GetConnectionID returned for the assigned value; the PackageConnection
        /// getter converts it back through task.GetConnectionName.
        /// </summary>
        private string packageConnection = string.Empty;

        private string executionValueType = Res.PowerShell.ExecutionValueFull;
        private string parametersString;

        internal PowerShellPropertiesStorage(PowerShellTask task, Connections connections)
        {
            this.task = task;
            this.connections = connections;
        }

        /// <summary>
        /// Copies the task, the connection collection and every configuration field; PropertyError,
        /// PropertyErrorText and IsChainLinkPresent start at their defaults in the copy.
        /// </summary>
        public PowerShellPropertiesStorage(PowerShellPropertiesStorage storage)
        {
            task = storage.task;
            connections = storage.connections;

            powerShellCode = storage.powerShellCode;
            errorStreamLog = storage.errorStreamLog;
            progressStreamLog = storage.progressStreamLog;
            verboseStreamLog = storage.verboseStreamLog;
            debugStreamLog = storage.debugStreamLog;
            warningStreamLog = storage.warningStreamLog;
            informationStreamLog = storage.informationStreamLog;
            executionValueType = storage.executionValueType;
            parametersString = storage.parametersString;

            packageConnection = storage.packageConnection;
            powerShellCodeLinkedTaskName = storage.powerShellCodeLinkedTaskName;
        }

        /// <summary>
        /// Clears any error left from an earlier link attempt before taking the directly supplied
        /// script.
        /// </summary>
        internal void LoadCode(string code)
        {
            PropertyError = PowerShellPropertyError.None;
            PowerShellCode = code;
        }

        /// <summary>
        /// Returns at once when no linked task name is set. Otherwise it finds the connection,
        /// acquires it, finds the task, rejects a task that is itself linked, and copies its
        /// script. Each step runs only while PropertyError is still None.
        /// </summary>
        internal void LoadLinkedCode(Connections connections, TaskHelper helper, bool loadFromClone = false)
        {
            if (string.IsNullOrEmpty(PowerShellLinkedTask))
                return;
            PropertyError = PowerShellPropertyError.None;

            // find connection
            ConnectionManager conman;
            IPackageConnection cptr = null;
            PowerShellTask originalTask = null;
            // On failure conman is left null, but the PropertyError check on the next block keeps
            // it from being used.
            if (!ConnectionManagerFound(connections, PackageConnection, out conman))
                SetParsePowerShellCodeError(string.Format(Res.PowerShell.CantFindConnection_1P, PackageConnection), PowerShellPropertyError.CannotFindPackageConnectionById);

            // acquire package connection
            if (PropertyError == PowerShellPropertyError.None)
            {
                cptr = conman.AcquireConnection(null) as IPackageConnection;
                if (cptr == null)
                    SetParsePowerShellCodeError(string.Format(Res.PowerShell.CantAcquireConnection_1P, PackageConnection), PowerShellPropertyError.CannotFindPackageConnection);
            }

            // find task
            if (PropertyError == PowerShellPropertyError.None)
            {
                // The found object is cast to TaskHost and its inner object to PowerShellTask; the
                // null-conditional gives null when nothing is found, which is reported as
                // CannotFindLinkedTask.
                originalTask = (PowerShellTask)(((TaskHost)cptr.GetObjectFromPackage(PowerShellLinkedTask))?.InnerObject);
                if (originalTask == null)
                    SetParsePowerShellCodeError(string.Format(Res.PowerShell.CannotFindLinkedTaskWithName_1P, PowerShellLinkedTask), PowerShellPropertyError.CannotFindLinkedTask);
            }

            //check for chain link

            if (PropertyError == PowerShellPropertyError.None)
            {
                // Only one level of linking is allowed. If the source task links elsewhere, the
                // error kind is ChainLink and the flag stays true for callers to inspect.
                IsChainLinkPresent = originalTask.SavedProperties.IsLinkedToTask;
                if (IsChainLinkPresent)
                    SetParsePowerShellCodeError(Res.PowerShell.OriginalTaskShouldBeDirect, PowerShellPropertyError.ChainLink);
            }

            if (PropertyError == PowerShellPropertyError.None)
            {
                // Copies the script text as it is now; changes made later to the source task are
                // seen only after this method runs again.
                PowerShellCode = originalTask.SavedProperties.PowerShellCode;
            }
        }

        /// <summary>
        /// Needs an element named "PowerShellTask": null throws ArgumentException and any other
        /// name throws Exception. GetAttribute returns an empty string for a missing attribute, so
        /// an absent ErrorStreamLog becomes "" rather than keeping the "True" default.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement == null)
                throw new ArgumentException(Res.Common.DTS_E_TASK_INITIALIZATION_WITH_NULL_XML_ELEMENT);

            if (rootElement.Name != "PowerShellTask")
                throw new Exception(Res.PowerShell.InvalidDataNode);

            errorStreamLog = rootElement.GetAttribute("ErrorStreamLog");
            progressStreamLog = rootElement.GetAttribute("ProgressStreamLog");
            verboseStreamLog = rootElement.GetAttribute("VerboseStreamLog");
            debugStreamLog = rootElement.GetAttribute("DebugStreamLog");
            warningStreamLog = rootElement.GetAttribute("WarningStreamLog");
            informationStreamLog = rootElement.GetAttribute("InformationStreamLog");
            executionValueType = rootElement.GetAttribute("ExecutionValueType");
            parametersString = rootElement.GetAttribute("ParametersString");

            XmlNode powerShellCode = rootElement.SelectSingleNode("PowerShellCode");
            // The child node's inner XML is turned back from CDATA into a string with CRLF line
            // endings, the reverse of the conversion in SaveToXML.
            PowerShellCode = Utils.ConvertCDATAToStringwCRLF(powerShellCode.InnerXml);
        }

        /// <summary>
        /// Writes the same eight attributes that LoadFromXML reads, then the script as a CDATA
        /// child.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement rootElement = task.Helper.CreateRootElement(doc, "PowerShellTask");
            rootElement.SetAttribute("ErrorStreamLog", null, errorStreamLog);
            rootElement.SetAttribute("ProgressStreamLog", null, progressStreamLog);
            rootElement.SetAttribute("VerboseStreamLog", null, verboseStreamLog);
            rootElement.SetAttribute("DebugStreamLog", null, debugStreamLog);
            rootElement.SetAttribute("WarningStreamLog", null, warningStreamLog);
            rootElement.SetAttribute("InformationStreamLog", null, informationStreamLog);
            rootElement.SetAttribute("ExecutionValueType", null, executionValueType);
            rootElement.SetAttribute("ParametersString", null, parametersString);

            // A null script is replaced by the resource template first, so the saved element
            // always carries script content.
            EnsurePSContent();
            XmlElement psCode = doc.CreateElement("PowerShellCode");
            psCode.InnerXml = Utils.ConvertStringToCDATAwCRLF(powerShellCode);

            rootElement.AppendChild(psCode);
        }

        public void EnsurePSContent()
        {
            if (powerShellCode == null)
                powerShellCode = Res.PowerShell.Template;
        }

        /// <summary>
        /// True whenever a linked task name is set, whether or not that link has been resolved
        /// successfully.
        /// </summary>
        public bool IsLinkedToTask { get { return !string.IsNullOrEmpty(PowerShellLinkedTask); } }
        public bool IsChainLinkPresent { get => isChainLinkPresent; set => isChainLinkPresent = value; }
        internal PowerShellPropertyError PropertyError { get => propertyError; set => propertyError = value; }
        internal string PropertyErrorText { get => propertyErrorText; set => propertyErrorText = value; }

        public string PowerShellCode { get => powerShellCode; set => powerShellCode = value; }
        public string ErrorStreamLog { get => errorStreamLog; set => errorStreamLog = value; }
        public string ProgressStreamLog { get => progressStreamLog; set => progressStreamLog = value; }
        public string VerboseStreamLog { get => verboseStreamLog; set => verboseStreamLog = value; }
        public string DebugStreamLog { get => debugStreamLog; set => debugStreamLog = value; }
        public string WarningStreamLog { get => warningStreamLog; set => warningStreamLog = value; }
        public string InformationStreamLog { get => informationStreamLog; set => informationStreamLog = value; }
        public string PackageConnection { get => task.GetConnectionName(connections, packageConnection); set => packageConnection = task.GetConnectionID(connections, value); }
        public string PowerShellLinkedTask { get => powerShellCodeLinkedTaskName; set => powerShellCodeLinkedTaskName = value; }
        public string ExecutionValueType { get => executionValueType; set => executionValueType = value; }
        public string ParametersString { get => parametersString; set => parametersString = value; }

        /// <summary>
        /// Records the error kind and message and empties the script so a failed link leaves no
        /// earlier code to run. IsChainLinkPresent is kept only for ChainLink and is cleared for
        /// every other kind.
        /// </summary>
        private void SetParsePowerShellCodeError(string message, PowerShellPropertyError propertyError)
        {
            PropertyError = propertyError;
            PropertyErrorText = message;
            if (propertyError != PowerShellPropertyError.ChainLink)
                IsChainLinkPresent = false;
            powerShellCode = string.Empty;
        }

        /// <summary>
        /// Any exception from the connection indexer, such as an unknown name, counts as not found:
        /// it returns false with cm null.
        /// </summary>
        private bool ConnectionManagerFound(Connections connections, string connectionName, out ConnectionManager cm)
        {
            bool cmFound = false;
            cm = null;
            try
            {
                cm = connections[connectionName];
                cmFound = true;
            }
            catch (Exception)
            {
            }
            return cmFound;
        }
    }
}
