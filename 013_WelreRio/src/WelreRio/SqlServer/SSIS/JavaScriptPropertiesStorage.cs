/*
 * Holds a JavaScript task's settings: script code, execute expression, validation, package
 * connection, linked task name, breakpoints and parameter values. LoadFromXML and SaveToXML
 * round-trip these through a "Properties" element. LoadLinkedProperties replaces the code with
 * that of another JavaScript task found through a package connection, and records any failure in
 * PropertyError and PropertyErrorText. LoadParametersValues copies SSIS user variable values into
 * ParametersValues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
   public class JavaScriptPropertiesStorage
   {
      /// <summary>
      /// The owning task, used to convert connection IDs and names, to create the XML root element
      /// and to report breakpoint changes.
      /// </summary>
      private JavaScriptTask _javaScriptTask;
      private Connections _connections;

      /// <summary>
      /// Parameter values keyed by variable name without the "User::" prefix.
      /// </summary>
      private Hashtable _parametersValues = new Hashtable();
      private String _javaScriptCode;
      private String _expression;
      private String _validation;
      /// <summary>
      /// Stores the connection ID; the PackageConnection property converts to and from the
      /// connection name.
      /// </summary>
      private String _packageConnection = String.Empty;
      private String _javaScriptLinkedTask = String.Empty;
      private List<JavaScriptBreakpoint> _breakpoints;

      internal JavaScriptPropertiesStorage(JavaScriptTask javaScriptTask, Connections connections)
      {
         _javaScriptTask = javaScriptTask;
         _connections = connections;
      }

      /// <summary>
      /// Creates new containers for parameters and breakpoints, but the parameter values and
      /// breakpoint objects themselves are shared with the source.
      /// </summary>
      public JavaScriptPropertiesStorage(JavaScriptPropertiesStorage storage)
      {
         _javaScriptTask = storage._javaScriptTask;
         _connections = storage._connections;

         _parametersValues = new Hashtable(storage._parametersValues);
         _javaScriptCode = storage._javaScriptCode;
         _expression = storage._expression;
         _validation = storage._validation;
         _packageConnection = storage._packageConnection;
         _javaScriptLinkedTask = storage._javaScriptLinkedTask;
         if (storage._breakpoints != null)
            _breakpoints = new List<JavaScriptBreakpoint>(storage._breakpoints);

         IsChainLinkPresent = storage.IsChainLinkPresent;
         PropertyError = storage.PropertyError;
         PropertyErrorText = storage.PropertyErrorText;
      }

      /// <summary>
      /// All variables are locked first, then fetched with a single GetVariables call, and the
      /// locks are released in finally even if reading fails.
      /// </summary>
      internal void LoadParametersValues(List<string> valueNames, VariableDispenser varDispenser)
      {
         // first lock all variables
         foreach (var valueName in valueNames)
         {
            // Only User namespace variables are looked up; names the dispenser does not contain
            // are skipped.
            string name = $"User::{valueName}";

            if (varDispenser.Contains(name))
               varDispenser.LockForRead(name);
         }

         // then get the value of the locked variables
         Variables vars = null;
         varDispenser.GetVariables(ref vars);

         try
         {
            // access the values
            foreach (var valueName in valueNames)
            {
               string name = $"User::{valueName}";

               // A variable that is absent leaves any earlier value for that name in
               // _parametersValues unchanged.
               if (varDispenser.Contains(name))
               {
                  Variable var = vars[name];
                  _parametersValues[valueName] = var.Value;
               }
            }
         }
         finally
         {
            // finally, release all the locks
            vars.Unlock();
         }
      }

      internal void LoadUnlinkedProperties(string javaScriptCode)
      {
         // Clears any error left by an earlier linked load, because this task now uses its own
         // code.
         PropertyError = JavaScriptPropertyError.None;
         JavaScriptCode = javaScriptCode;
      }

      internal void LoadLinkedProperties(Connections connections, TaskHelper helper, bool forceDoubleLink = false)
      {
         // With no linked task name this returns at once, leaving the error state and the current
         // code unchanged.
         if (string.IsNullOrEmpty(JavaScriptLinkedTask))
            return;
         PropertyError = JavaScriptPropertyError.None;
         ConnectionManager cm = null;
         IPackageConnection connection = null;
         JavaScriptTask linkedTask = null;

         // The steps run in order, each only while PropertyError is still None, so the first
         // failure records its error, clears the code and skips the rest.
         if (!TryGetConnection(connections, PackageConnection, out cm))
            SetupError(string.Format(Res.JavaScript.CantFindConnection_1P, PackageConnection), JavaScriptPropertyError.CannotFindPackageConnectionById);
         if (PropertyError == JavaScriptPropertyError.None)
         {
            // The acquired connection must implement IPackageConnection, or the load fails.
            connection = cm.AcquireConnection(null) as IPackageConnection;
            if (connection == null)
               SetupError(string.Format(Res.JavaScript.CantAcquireConnection_1P, PackageConnection), JavaScriptPropertyError.CannotFindPackageConnection);
         }
         if (PropertyError == JavaScriptPropertyError.None)
         {
            // The named object must be a TaskHost whose inner object is a JavaScriptTask.
            linkedTask = (connection.GetObjectFromPackage(JavaScriptLinkedTask) as TaskHost)?.InnerObject as JavaScriptTask;
            if (linkedTask == null)
               SetupError(string.Format(Res.JavaScript.CannotFindLinkedTaskWithName_1P, JavaScriptLinkedTask), JavaScriptPropertyError.CannotFindLinkedTask);
         }
         if (PropertyError == JavaScriptPropertyError.None)
         {
            // Only direct links are allowed: if A links to B and B has its own code, A gets B's
            // code; if B links on to C, A gets a ChainLink error.
            IsChainLinkPresent = linkedTask.SavedProperties.IsLinkedToTask;
            if (IsChainLinkPresent)
               SetupError(
                  Res.JavaScript.OriginalTaskShouldBeDirect,
                  JavaScriptPropertyError.ChainLink);
         }
         if (PropertyError == JavaScriptPropertyError.None)
         {
            JavaScriptCode = linkedTask.SavedProperties.JavaScriptCode;
         }
      }

      /// <summary>
      /// Sets the code to an empty string rather than null, so EnsureJSContent does not swap in the
      /// template. IsChainLinkPresent is kept only for the ChainLink error.
      /// </summary>
      private void SetupError(String errorText, JavaScriptPropertyError error)
      {
         PropertyError = error;
         PropertyErrorText = errorText;
         if (error != JavaScriptPropertyError.ChainLink)
         {
            IsChainLinkPresent = false;
         }
         JavaScriptCode = String.Empty;
      }

      public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
      {
         // The root must be a "Properties" element, and a "Code" child is expected because its
         // InnerXml is read without a null check.
         TaskHelper.ValidateRootNode(rootElement, "Properties");

         _expression = rootElement.GetAttribute("Expression");
         _validation = rootElement.GetAttribute("Validation");
         # pragma warning disable CS0618 // (04.05.2020) // intentional for backward compatibility
         _packageConnection = rootElement.GetAttribute("ConnectionId");
         # pragma warning restore CS0618 // (04.05.2020) // intentional for backward compatibility
         _javaScriptLinkedTask = rootElement.GetAttribute("JavaScriptLinkedTask");

         var codeElement = (XmlElement)rootElement.SelectSingleNode("Code");
         _javaScriptCode = Utils.ConvertCDATAToStringwCRLF(codeElement.InnerXml);

         var breakpointList = new List<JavaScriptBreakpoint>();
         var breakpointsElement = (XmlElement)rootElement.SelectSingleNode("Breakpoints");
         if(breakpointsElement != null)
         {
            foreach(XmlElement breakpointElement in breakpointsElement.ChildNodes)
            {
               var breakpoint = new JavaScriptBreakpoint
               {
                  GUID = breakpointElement.GetAttribute("GUID"),
                  FileName = breakpointElement.GetAttribute("FileName"),
                  LineNumber = int.Parse(breakpointElement.GetAttribute("LineNumber")),
                  ColumnNumber = int.Parse(breakpointElement.GetAttribute("ColumnNumber")),
                  Enabled = bool.Parse(breakpointElement.GetAttribute("Enabled"))
               };

               breakpointList.Add(breakpoint);
            }
         }

         // An empty list is stored as null, so SaveToXML writes no Breakpoints element.
         _breakpoints = breakpointList.Count > 0 ? breakpointList : null;

         // Notifies the task only after the breakpoints have been replaced.
         _javaScriptTask.ReportBreakpointChanges();
      }

      public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
      {
         var rootElement = _javaScriptTask.Helper.CreateRootElement(doc, "Properties");
         rootElement.SetAttribute("Expression", _expression);
         rootElement.SetAttribute("Validation", _validation);
         # pragma warning disable CS0618 // (04.05.2020) // intentional for backward compatibility
         rootElement.SetAttribute("ConnectionId", _packageConnection);
         # pragma warning restore CS0618 // (04.05.2020) // intentional for backward compatibility
         rootElement.SetAttribute("JavaScriptLinkedTask", _javaScriptLinkedTask);

         // Null code is replaced by the template before writing, so a new task saves the template
         // code.
         EnsureJSContent();

         var codeElement = doc.CreateElement("Code");
         codeElement.InnerXml = Utils.ConvertStringToCDATAwCRLF(_javaScriptCode);
         rootElement.AppendChild(codeElement);

         if (Breakpoints != null)
         {
            var breakpointsElement = doc.CreateElement("Breakpoints");
            foreach (var breakpoint in Breakpoints)
            {
               var breakpointElement = doc.CreateElement("Breakpoint");
               breakpointElement.SetAttribute("GUID", breakpoint.GUID);
               breakpointElement.SetAttribute("FileName", breakpoint.FileName);
               // Invariant culture keeps the numbers readable by the int.Parse and bool.Parse
               // calls in LoadFromXML.
               breakpointElement.SetAttribute("LineNumber", breakpoint.LineNumber.ToString(CultureInfo.InvariantCulture));
               breakpointElement.SetAttribute("ColumnNumber", breakpoint.ColumnNumber.ToString(CultureInfo.InvariantCulture));
               breakpointElement.SetAttribute("Enabled", breakpoint.Enabled.ToString(CultureInfo.InvariantCulture));

               breakpointsElement.AppendChild(breakpointElement);
            }
            rootElement.AppendChild(breakpointsElement);
         }
      }

      public void EnsureJSContent()
      {
         if (_javaScriptCode == null)
            _javaScriptCode = Res.JavaScript.Template;
      }
      
      /// <summary>
      /// Returns Expression as is unless it is empty. When it is empty and the root object's
      /// "execute" lookup is non-null, the default execute expression name is returned instead.
      /// </summary>
      public string GetExpressionToExecute(JavaScriptParametersStorage javaScriptParametersStorage)
      {
         string execExp = Expression;

         if(string.IsNullOrEmpty(execExp))
         {
            // if there is an execute function with no parameters - use it as a default
            if (javaScriptParametersStorage.ExecutionHelper?.RootObject.GetPropertyValue("execute") != null)
               return JavaScriptConst.DefaultExecuteExpressionFullName;
         }

         return execExp;
      }

      /// <summary>
      /// LoadLinkedProperties reads this on the linked task to detect chains.
      /// </summary>
      public bool IsLinkedToTask => !string.IsNullOrEmpty(JavaScriptLinkedTask);

      public Boolean IsChainLinkPresent {get; set;}
      internal JavaScriptPropertyError PropertyError {get; set;}
      internal String PropertyErrorText {get; set;}

      /// <summary>
      /// The Connections indexer throws for an unknown ID or name; that is turned into a false
      /// result.
      /// </summary>
      private bool TryGetConnection(Connections connections, string idOrName, out ConnectionManager connection)
      {
         var found = false;
         connection = null;
         try
         {
            connection = connections[idOrName];
            found = true;
         }
         catch (Exception)
         {
         }

         return found;
      }

      public Hashtable ParametersValues
      {
         get { return _parametersValues; }
         set { _parametersValues = value; }
      }

      public string JavaScriptCode
      {
         get
         {
            return _javaScriptCode;
         }
         set
         {
            _javaScriptCode = value;
         }
      }

      public string Expression
      {
         get { return _expression; }
         set { _expression = value; }
      }

      public string Validation
      {
         get { return _validation; }
         set { _validation = value; }
      }

      /// <summary>
      /// The getter turns the stored ID into a name and the setter turns a name into an ID, both
      /// through the task.
      /// </summary>
      public string PackageConnection
      {
         get { return _javaScriptTask.GetConnectionName(_connections, _packageConnection); }
         set { _packageConnection = _javaScriptTask.GetConnectionID(_connections, value); }
      }

      public string JavaScriptLinkedTask
      {
         get { return _javaScriptLinkedTask; }
         set { _javaScriptLinkedTask = value; }
      }

      internal List<JavaScriptBreakpoint> Breakpoints
      {
         get
         {
            return _breakpoints;
         }
         set
         {
            _breakpoints = value;
         }
      }
   }
}
