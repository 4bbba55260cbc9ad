using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.SqlServer.Dts.Runtime;
using System.Xml;
using System.Security;
using System.Globalization;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Class for storing and operating on user properties
	/// </summary>
	public class JavaScriptPropertiesStorage
	{
		private bool isChainLinkPresent;
		private JavaScriptPropertyError propertyError;
		private string propertyErrorText;
		private Hashtable parametersValues = new Hashtable();
		private string javaScriptCode;
		private string expression;
		private string validation;
		private string packageConnectionId = string.Empty;
		private string javaScriptLinkedTask = string.Empty;

		private List<JavaScriptBreakpoint> breakpoints;
		private JavaScriptTask parentTask;
		private Connections connections;

		internal JavaScriptPropertiesStorage(JavaScriptTask parentTask, Connections connections)
		{
			this.parentTask = parentTask;
			this.connections = connections;
		}

		/// <summary>
		/// public copy constructor
		/// </summary>
		/// <param name="storage"></param>
		public JavaScriptPropertiesStorage(JavaScriptPropertiesStorage storage)
		{
			parentTask = storage.parentTask;
			connections = storage.connections;
			// The new Hashtable copies the entries, but the parameter values themselves are shared
			// with the source.
			parametersValues = new Hashtable(storage.parametersValues);
			javaScriptCode = storage.javaScriptCode;
			expression = storage.expression;
			validation = storage.validation;
			packageConnectionId = storage.packageConnectionId;
			javaScriptLinkedTask = storage.javaScriptLinkedTask;
			// Gets a new list, but the JavaScriptBreakpoint objects are shared with the source. A
			// source with null breakpoints keeps the copy null.
			if (storage.breakpoints != null) breakpoints = new List<JavaScriptBreakpoint>(storage.breakpoints);
			IsChainLinkPresent = storage.IsChainLinkPresent;
			PropertyError = storage.PropertyError;
			PropertyErrorText = storage.PropertyErrorText;
		}

		/// <summary>
		/// First takes read locks on every parameter variable that exists, then fetches them all
		/// with one GetVariables call. The finally block releases the locks even if a read fails.
		/// Parameters with no matching variable are skipped, and any earlier value for them is left
		/// in place.
		/// </summary>
		internal void LoadParametersValues(List<string> parameterNames, VariableDispenser vars)
		{
			foreach (string parameterName in parameterNames)
			{
				string varName = string.Format(af.S.A.bme(1616390616), parameterName);

				if (vars.Contains(varName))
				{
					vars.LockForRead(varName);
				}
			}

			Variables variables = null;

			vars.GetVariables(ref variables);

			try
			{
				foreach (string parameterName in parameterNames)
				{
					string varName = string.Format(af.S.A.bme(1616390616), parameterName);

					if (vars.Contains(varName))
					{
						Variable variable = variables[varName];
						parametersValues[parameterName] = variable.Value;
					}
				}
			}
			finally
			{
				variables.Unlock();
			}
		}

		internal void LoadUnlinkedProperties(string JavaScriptCode)
		{
			PropertyError = JavaScriptPropertyError.None;

			this.JavaScriptCode = JavaScriptCode;
		}

		/// <summary>
		/// Does nothing for unlinked tasks. Each later step runs only while PropertyError is still
		/// None, so the first failure stops the chain and its message is the one kept.
		/// </summary>
		internal void LoadLinkedProperties(Connections connections, TaskHelper helper, bool inSub = false)
		{
			if (string.IsNullOrEmpty(JavaScriptLinkedTask)) return;

			PropertyError = JavaScriptPropertyError.None;

			ConnectionManager cm = null;
			bool found = GetPackageConnection(connections, PackageConnection, out cm);

			if (!found)
			{
				setPropErr(string.Format(Res.JavaScript.CantFindConnection_1P, PackageConnection), JavaScriptPropertyError.CannotFindPackageConnectionById);
			}

			// Get the package that has the original task
			IPackageConnection pconn = null;

			if (PropertyError == JavaScriptPropertyError.None)
			{
				// AcquireConnection is called only when the lookup succeeded, so cm is not null
				// here.
				pconn = cm.AcquireConnection(null) as IPackageConnection;
				if (pconn == null)
				{
					setPropErr(string.Format(Res.JavaScript.CantAcquireConnection_1P, PackageConnection), JavaScriptPropertyError.CannotFindPackageConnection);
				}
			}

			JavaScriptTask originalJavaScriptTask = null;

			if (PropertyError == JavaScriptPropertyError.None)
			{
				// Find the task
				TaskHost th = pconn.GetObjectFromPackage(JavaScriptLinkedTask) as TaskHost;
				originalJavaScriptTask = th?.InnerObject as JavaScriptTask;
				if (originalJavaScriptTask == null)
				{
					setPropErr(string.Format(Res.JavaScript.CannotFindLinkedTaskWithName_1P, JavaScriptLinkedTask), JavaScriptPropertyError.CannotFindLinkedTask);
				}
			}

			if (PropertyError == JavaScriptPropertyError.None)
			{
				// Linking is allowed only one level deep. A task linked to a task that is itself
				// linked is rejected.
				IsChainLinkPresent = originalJavaScriptTask.SavedProperties.IsLinkedToTask;

				if (IsChainLinkPresent)
				{
					setPropErr(Res.JavaScript.OriginalTaskShouldBeDirect, JavaScriptPropertyError.ChainLink);
				}
			}

			if (PropertyError == JavaScriptPropertyError.None)
			{
				// Copy the properties
				JavaScriptCode = originalJavaScriptTask.SavedProperties.JavaScriptCode;
			}
		}

		/// <summary>
		/// Records the error and clears the code, so a failed link never runs stale code. The chain
		/// flag survives only for the ChainLink error itself.
		/// </summary>
		private void setPropErr(string msg, JavaScriptPropertyError err)
		{
			PropertyError = err;
			PropertyErrorText = msg;
			if (err != JavaScriptPropertyError.ChainLink) IsChainLinkPresent = false;

			JavaScriptCode = string.Empty;
		}

		/// <summary>
		/// Loads properties values from the given xml element
		/// </summary>
		/// <param name="rootElement">The xml element from wich the properties will be loaded.</param>
		/// <param name="events">Events used for logging errors and other informational messages.</param>
		public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
		{
			// Throws if the root element is not the expected node. The attributes are read only
			// after that check passes.
			TaskHelper.ValidateRootNode(rootElement, af.S.A.bme(1616390597));

			expression = rootElement.GetAttribute(af.S.A.bme(1616397828));
			validation = rootElement.GetAttribute(af.S.A.bme(1616390584));
			packageConnectionId = rootElement.GetAttribute(af.S.A.bme(1616398747));
			javaScriptLinkedTask = rootElement.GetAttribute(af.S.A.bme(1616390575));

			// Java script code
			System.Xml.XmlNode codeNode = rootElement.SelectSingleNode(af.S.A.bme(1616410872));
			// codeNode is assumed to exist. A document without it throws a NullReferenceException
			// here.
			javaScriptCode = Utils.ConvertCDATAToStringwCRLF(codeNode.InnerXml);

			List<JavaScriptBreakpoint> breakpoints = new List<JavaScriptBreakpoint>();

			System.Xml.XmlElement breakpointsNode = (System.Xml.XmlElement) rootElement.SelectSingleNode(af.S.A.bme(1616392521));
			if (breakpointsNode != null)
			{
				foreach (System.Xml.XmlElement childNode in breakpointsNode.ChildNodes)
				{
					JavaScriptBreakpoint bp = new JavaScriptBreakpoint();

					bp.GUID = childNode.GetAttribute(af.S.A.bme(1616453374));
					bp.FileName = childNode.GetAttribute(af.S.A.bme(1616390534));
					// These attributes are written with the invariant culture. A missing or
					// malformed attribute makes Parse throw, and loading is aborted.
					bp.LineNumber = int.Parse(childNode.GetAttribute(af.S.A.bme(1616390775)));
					bp.ColumnNumber = int.Parse(childNode.GetAttribute(af.S.A.bme(1616390758)));
					bp.Enabled = bool.Parse(childNode.GetAttribute(af.S.A.bme(1616475708)));

					breakpoints.Add(bp);
				}
			}

			// An empty list is stored as null, so SaveToXML omits the breakpoints element
			// entirely.
			this.breakpoints = breakpoints.Count > 0 ? breakpoints : null;

			// Inform UI about new associated breakpoints
			parentTask.ReportBreakpointChanges();

		}

		/// <summary>
		/// Saves the properties
		/// </summary>
		/// <param name="doc">The xml document to which the properties will be saved</param>
		/// <param name="events">Events used for logging errors and other informational messages.</param>
		public void SaveToXML(System.Xml.XmlDocument doc, IDTSInfoEvents events)
		{
			System.Xml.XmlElement rootElement = parentTask.Helper.CreateRootElement(doc, af.S.A.bme(1616390597));
			// Save the whole state always, regardless of [IsLinkedToTask]
			rootElement.SetAttribute(af.S.A.bme(1616397828), expression);
			rootElement.SetAttribute(af.S.A.bme(1616390584), validation);
			rootElement.SetAttribute(af.S.A.bme(1616398747), packageConnectionId);
			rootElement.SetAttribute(af.S.A.bme(1616390575), javaScriptLinkedTask);

			// Guarantees that the code is never written as null. A task with no code saves the
			// default template instead.
			EnsureJSContent();

			// Java script code as CDATA
			System.Xml.XmlElement codeNode = doc.CreateElement(af.S.A.bme(1616410872));
			codeNode.InnerXml = Utils.ConvertStringToCDATAwCRLF(javaScriptCode);
			rootElement.AppendChild(codeNode);

			// Breakpoints

			if (Breakpoints != null)
			{
				System.Xml.XmlElement breakpointsNode = doc.CreateElement(af.S.A.bme(1616392521));

				foreach (JavaScriptBreakpoint breakpoint in Breakpoints)
				{
					System.Xml.XmlElement breakpointNode = doc.CreateElement(af.S.A.bme(1616390747));

					breakpointNode.SetAttribute(af.S.A.bme(1616453374), breakpoint.GUID);
					breakpointNode.SetAttribute(af.S.A.bme(1616390534), breakpoint.FileName);
					breakpointNode.SetAttribute(af.S.A.bme(1616390775), breakpoint.LineNumber.ToString(CultureInfo.InvariantCulture));
					breakpointNode.SetAttribute(af.S.A.bme(1616390758), breakpoint.ColumnNumber.ToString(CultureInfo.InvariantCulture));
					breakpointNode.SetAttribute(af.S.A.bme(1616475708), breakpoint.Enabled.ToString(CultureInfo.InvariantCulture));

					breakpointsNode.AppendChild(breakpointNode);
				}

				rootElement.AppendChild(breakpointsNode);
			}
		}

		/// <summary>
		/// Validates that javascript properties are not null.
		/// Having some non null property is important when editing js expressions,
		/// otherwise, the hosting editor controls will not be displayed.
		/// </summary>
		public void EnsureJSContent()
		{
			// Only null triggers the template. An empty string is kept as it is.
			if (JavaScriptCode == null)
			{
				// Default template
				JavaScriptCode = Res.JavaScript.Template;
			}
		}

		/// <summary>
		/// Returns the expression with which properties should be executed.
		/// </summary>
		/// <param name="javaScriptParametersStorage">
		/// Reference to the javascript parameters storage
		/// </param>
		public string GetExpressionToExecute(JavaScriptParametersStorage javaScriptParametersStorage)
		{
			// An explicit expression always wins. The default entry expression is used only when
			// the script's root object defines the corresponding member.
			string expression = Expression;

			if (string.IsNullOrEmpty(expression))
			{
				if (javaScriptParametersStorage.ExecutionHelper?.RootObject[af.S.A.bme(1616393173)] != null)
				{
					expression = JavaScriptConst.DefaultExecuteExpressionFullName;
				}
			}

			return expression;
		}

		/// <summary>
		/// True if the current edited task uses code from another task
		/// </summary>
		public bool IsLinkedToTask
		{
			get
			{
				return !string.IsNullOrEmpty(JavaScriptLinkedTask);
			}
		}

		/// <summary>
		/// True if the current task uses code from another task which also linked to some other task
		/// </summary>
		public bool IsChainLinkPresent
		{
			get
			{
				return isChainLinkPresent;
			}
			set
			{
				isChainLinkPresent = value;
			}
		}

		/// <summary>
		/// The property error, if any
		/// </summary>
		internal JavaScriptPropertyError PropertyError
		{
			get
			{
				return propertyError;
			}
			set
			{
				propertyError = value;
			}
		}

		/// <summary>
		/// The property error text, if any
		/// </summary>
		internal string PropertyErrorText
		{
			get
			{
				return propertyErrorText;
			}
			set
			{
				propertyErrorText = value;
			}
		}

		private bool GetPackageConnection(Connections connections, string connectionName, out ConnectionManager connectionManager)
		{
			bool result = false;
			connectionManager = null;

			try
			{
				// The collection indexer throws for an unknown name. That exception is swallowed
				// and reported as false.
				connectionManager = connections[connectionName];
				result = true;
			}
			catch (Exception)
			{
			}

			return result;
		}

		/// <summary>
		/// Collection of parameters and their values
		/// </summary>
		public Hashtable ParametersValues
		{
			get
			{
				return parametersValues;
			}
			set
			{
				parametersValues = value;
			}
		}

		/// <summary>
		/// JavaScript code
		/// </summary>
		public string JavaScriptCode
		{
			get
			{
				return javaScriptCode;
			}
			set
			{
				javaScriptCode = value;
			}
		}

		/// <summary>
		/// Expression that will be executed
		/// </summary>
		public string Expression
		{
			get
			{
				return expression;
			}
			set
			{
				expression = value;
			}
		}

		/// <summary>
		/// Expression that will be executed during validation
		/// </summary>
		public string Validation
		{
			get
			{
				return validation;
			}
			set
			{
				validation = value;
			}
		}

		/// <summary>
		/// The package connection used to find the linked task
		/// </summary>
		public string PackageConnection
		{
			get
			{
				// The ID is what is stored and saved. The name is resolved against the current
				// connections on every read, and assigning a name stores its ID.
				return parentTask.GetConnectionName(connections, packageConnectionId);
			}
			set
			{
				packageConnectionId = parentTask.GetConnectionID(connections, value);
			}
		}

		/// <summary>
		/// If IsLinkedToTask=true - the name of the task that contains the code which should be executed
		/// </summary>
		public string JavaScriptLinkedTask
		{
			get
			{
				return javaScriptLinkedTask;
			}
			set
			{
				javaScriptLinkedTask = value;
			}
		}

		/// <summary>
		/// Collection of breakpoints
		/// </summary>
		internal List<JavaScriptBreakpoint> Breakpoints
		{
			get
			{
				return breakpoints;
			}
			set
			{
				breakpoints = value;
			}
		}
	}
}
