/*
 * Provides the design-time editor for the template task: TemplateUI opens a TemplateForm dialog,
 * and StringTemplateView shows a property grid bound to a StringTemplateNode that mirrors the task
 * host's settings. OnInitialize builds the node and calls LoadProps, the grid edits the node,
 * OnValidate checks it, and OnCommit calls StoreProps to write it back to the host and its
 * variables. The node parses the template through NVelocity to find the named macro, and turns
 * each ArgArray entry after the first into a pair of parameter rows built from
 * ParameterPropertyDescriptor. Destination parameters are wrapped in DestinationParameter so that
 * the two halves of their Selection string can be edited separately.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Text;

	using Microsoft.DataTransformationServices.Design;
	using Microsoft.SqlServer.Dts.Design;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Design;
	using NVelocity;
	using NVelocity.Runtime;
	using NVelocity.Runtime.Directive;
	using WelreRio.SqlServer.SSIS.Attributes;

	public class TemplateUI : DtsComponentUI
	{
		public TemplateUI() : base()
		{
		}

		/// <summary>
		/// Shows the dialog modally, with the component's icon, and returns true only when it
		/// closes with OK, so any other result reports no change. The using block disposes the form
		/// whichever way it closes.
		/// </summary>
		protected override bool EditImpl(System.Windows.Forms.IWin32Window parentControl)
		{
			bool bRetVal = false;

			using(TemplateForm dlg = new TemplateForm(this))
			{
				dlg.Icon = PipelineUtils.GetComponentIcon(ComponentObject, ServiceProvider);

				if (DesignUtils.ShowDialog(dlg, parentControl, ServiceProvider) == System.Windows.Forms.DialogResult.OK)
					bRetVal = true;
			}

			return bRetVal;
		}
	}

	[HelpContext("http://www.docs.example/ssis/template-task")]
	internal class StringTemplateView : System.Windows.Forms.UserControl, IDisposable, Microsoft.DataTransformationServices.Controls.IDTSTaskUIView
	{
		#region CLASSES

		/// <summary>
		/// The DestinationConverter attribute makes the grid show this parameter as an expandable
		/// row with Connection and Component children instead of a text value.
		/// </summary>
		[TypeConverter(typeof(DestinationConverter))]
		private class DestinationParameter : TemplateTask.Parameter, ISelectionNode
		{
			#region MEMBERS

			private TemplateTask.Parameter m_parameter;
			private TaskHost m_taskHost;

			#endregion

			#region CONSTRUCTORS

			public DestinationParameter(TemplateTask.Parameter parameter)
			{
				m_parameter = parameter;
			}

			#endregion

			#region PROPERTIES

			[Browsable(false)]
			public TaskHost Host
			{
				get { return m_taskHost; }
				set { m_taskHost = value; }
			}

			#endregion

			#region ISelectionNode
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}
			#endregion

			#region OVERRIDES
			public override TemplateTask.SourceTypes SourceType
			{
				get { return m_parameter.SourceType; }
				set { m_parameter.SourceType = value; }
			}

			public override string Selection
			{
				get { return m_parameter.Selection; }
				set { m_parameter.Selection = value; }
			}
			#endregion

			/// <summary>
			/// ConnectionAttribute names the PackageConnectionType property below, which supplies
			/// the connection types this editor offers.
			/// </summary>
			[TypeConverter(typeof(ConnectionEditor))]
			[ConnectionAttribute("PackageConnectionType")]
			public string Connection
			{
				// Reads the part after the first colon of Selection. The padded array always has
				// two entries, so this returns arr[1], which is null when Selection has no colon.
				get
				{
					string strRetVal = string.Empty;
					string[] arr = _GetSelection();
					if (arr.Length > 1)
						strRetVal = arr[1];
					return strRetVal;
				}

				// Changing the connection clears the component, because a component picked for one
				// connection need not exist in another. Example: Selection "Dest1:ConnA" with
				// Connection set to "ConnB" becomes ":ConnB".
				set
				{
					string[] arr = _GetSelection();
					if (arr[1] != value)
					{
						arr[1] = value;
						arr[0] = string.Empty;
						Selection = string.Join(":", arr);
					}
				}
			}

			[Editor(typeof(DataFlowDestinationEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[DataflowDestinationDialog("Connection", "DataReader")]
			public string Component
			{
				get {
					return _GetSelection()[0];
				}

				// Replaces only the part before the first colon and keeps the connection part.
				// Example: Selection ":ConnB" with Component set to "Dest2" becomes "Dest2:ConnB";
				// if there was no colon, the null second entry joins as empty, giving "Dest2:".
				set {
					string[] arr = _GetSelection();
					arr[0] = value;
					Selection = string.Join(":", arr);
				}
			}

			[Browsable(false)]
			public string[] PackageConnectionType
			{
				get {
					return new string[] { "PACKAGE" };
				}
			}

			#region METHODS

			/// <summary>
			/// Splits Selection at the first colon only and pads the result to exactly two entries.
			/// Example: "a:b:c" gives {"a", "b:c"}; "a" gives {"a", null}. The fixed length lets
			/// the Connection and Component accessors index 0 and 1 without checking.
			/// </summary>
			private string[] _GetSelection()
			{
				string[] arr = new string[2];
				string[] arrSel = Selection.Split(new char[] { ':' }, 2);
				Array.Copy(arrSel, arr, arr.Length > arrSel.Length ? arrSel.Length : arr.Length);
				return arr;
			}

			#endregion
		}

		/// <summary>
		/// Makes the destination row expandable and not typeable: it shows an empty string, refuses
		/// string input, and lists the wrapper's properties as child rows.
		/// </summary>
		private class DestinationConverter : TypeConverter
		{
			public DestinationConverter() : base()
			{
			}

			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				// Returning an empty string leaves the parent row blank, so the values are only
				// edited in the Connection and Component children.
				if (destinationType == typeof(string))
					return string.Empty;

				return base.ConvertTo(context, culture, value, destinationType);
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				// Rejecting strings keeps the user from typing into the parent row; every other
				// source type is accepted.
				if (sourceType == typeof(string))
					return false;

				return true;
			}

			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				return base.ConvertFrom(context, culture, value);
			}

			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				// Get all standard properties
				PropertyDescriptorCollection propDesCollection = TypeDescriptor.GetProperties(typeof(DestinationParameter), attributes);

				// Sort puts Connection before Component, so the connection is chosen first;
				// changing it clears the component.
				return propDesCollection.Sort(new string[] {
					"Connection", "Component"
				});
			}

			public override bool GetPropertiesSupported(ITypeDescriptorContext context)
			{
				return true;
			}
		}

		/// <summary>
		/// SortProperties fixes the grid order of the node's rows; the parameter rows added in
		/// GetProperties carry their own category.
		/// </summary>
		[Microsoft.DataTransformationServices.Controls.SortProperties(new[]
		{
			"Name",
			"Description",
			"IsTemplateFile",
			"Template",
			"TemplateFile",
			"InputEncoding",
			"ResultEncoding",
			"IsResultVariable",
			"Result",
			"ResultVariable"
		})]
		internal class StringTemplateNode : IDisposable, System.ComponentModel.ICustomTypeDescriptor, ISelectionNode
		{
			#region MEMBERS

			private TaskHost m_taskHost;
			private IDtsConnectionService m_connService;
			private IDtsVariableService m_varService;
			// Cached macro from the current template; the Template setter clears it so the next
			// _GetMacro parses again.
			private VelocimacroProxy m_macroObject;
			// Maps encoding display names, shown in the grid, to upper-cased encoding names,
			// stored on the task; ValueToKey gives the reverse lookup.
			private DualHashtable m_encodings;

			#endregion

			#region CONSTRUCTORS

			// Throws ArgumentNullException when either the connection service or the variable
			// service is unavailable, so the rest of the node can use both without null checks.
			// The connections argument must be an IDtsConnectionService, or the cast throws.
			public StringTemplateNode(TaskHost taskHost, object connections)
			{
				// Store host
				m_taskHost = taskHost;

				// Retrieve connection service from passed in connections object
				IDtsConnectionService connSvc = (IDtsConnectionService)connections;
				if (connSvc == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
				m_connService = connSvc;

				// Retrieve variables service
				IDtsVariableService varSvc = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if (varSvc == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
				m_varService = varSvc;

				// Generate Encodings
				m_encodings = _LoadEncodings();
			}

			#endregion

			#region FINALIZER

			~StringTemplateNode()
			{
				Dispose();
			}

			#endregion

			#region METHODS

			// Copies the task settings into the node. MacroName and InputEncoding are set before
			// Template, and IsTemplateFile before Template, because the IsTemplateFile setter
			// clears Template and the Template setter parses the template with the macro name and,
			// for files, the input encoding. The encodings stored on the task are mapped back to
			// display names through ValueToKey, so a name missing from the table yields null.
			public void LoadProps()
			{
				Name = m_taskHost.Name;
				Description = m_taskHost.Description;
				TemplateTask innerObject = (TemplateTask)m_taskHost.InnerObject;
				MacroName = innerObject.MacroName;
				InputEncoding = (string)m_encodings.ValueToKey[innerObject.InputEncoding.ToUpper()];
				IsTemplateFile = innerObject.IsTemplateFile;
				Template = innerObject.Template;
				TemplateFormat = innerObject.TemplateFormat;
				TestData = innerObject.TestData;
				RemoveNewline = innerObject.RemoveNewline;
				IsResultVariable = innerObject.IsResultVariable;
				Result = innerObject.Result;
				ResultEncoding = (string)m_encodings.ValueToKey[innerObject.ResultEncoding.ToUpper()];

				// Load parameters
				try
				{
					Hashtable varHash = UtilsUI.LoadPropsFromVars(Host);
					m_parameters = _LoadParams(varHash);
				}
				catch (Exception)
				{
				}
			}

			// Writes the node back to the host and task. The encodings are mapped from display
			// names to stored names and left unchanged when null. Each parameter is saved as its
			// string form under its key through UtilsUI.StorePropsToVars.
			public void StoreProps()
			{
				m_taskHost.Name = Name;
				m_taskHost.Description = Description;
				TemplateTask innerObject = (TemplateTask)m_taskHost.InnerObject;
				if (InputEncoding != null)
					innerObject.InputEncoding = (string)m_encodings[InputEncoding];
				innerObject.IsTemplateFile = IsTemplateFile;
				innerObject.Template = Template;
				innerObject.TemplateFormat = TemplateFormat;
				innerObject.TestData = TestData;
				innerObject.RemoveNewline = RemoveNewline;
				innerObject.IsResultVariable = IsResultVariable;
				innerObject.Result = Result;
				if (ResultEncoding != null)
					innerObject.ResultEncoding = (string)m_encodings[ResultEncoding];

				// Store parameters
				Hashtable varHash = new Hashtable();
				foreach (DictionaryEntry entry in m_parameters)
				{
					TemplateTask.Parameter parameter = (TemplateTask.Parameter)entry.Value;
					varHash[entry.Key] = parameter.ToString();
				}
				UtilsUI.StorePropsToVars(Host, varHash);
			}

			#endregion

			#region PROPERTIES [file connection]

			// Named by ConnectionAttribute("FileConnectionType") on TemplateFile, Result and file
			// parameters, so those editors offer FILE and FLATFILE connections.
			public string[] FileConnectionType
			{
				get {
					return new string[] { "FILE", "FLATFILE" };
				}
			}

			#endregion

			#region PROPERTIES [parameter]

			private Hashtable m_parameters = new Hashtable();
			public Hashtable Parameters
			{
				get { return m_parameters; }
			}

			#endregion

			#region PROPERTIES [Host]

			public TaskHost Host
			{
				get { return m_taskHost; }
			}

			#endregion

			#region IDISPOSABLE
			public void Dispose()
			{
			}

			#endregion

			#region ICUSTOMTYPEDESCRIPTOR
			public AttributeCollection GetAttributes()
			{
				return TypeDescriptor.GetAttributes(this, true);
			}

			public string GetClassName()
			{
				return TypeDescriptor.GetClassName(this, true);
			}

			public string GetComponentName()
			{
				return TypeDescriptor.GetComponentName(this, true);
			}

			public TypeConverter GetConverter()
			{
				return TypeDescriptor.GetConverter(this, true);
			}

			public EventDescriptor GetDefaultEvent()
			{
				return TypeDescriptor.GetDefaultEvent(this, true);
			}

			public PropertyDescriptor GetDefaultProperty()
			{
				return TypeDescriptor.GetDefaultProperty(this, true);
			}

			public object GetEditor(Type editorBaseType)
			{
				return TypeDescriptor.GetEditor(this, editorBaseType, true);
			}

			public EventDescriptorCollection GetEvents(Attribute[] attributes)
			{
				return TypeDescriptor.GetEvents(this, attributes, true);
			}

			public EventDescriptorCollection GetEvents()
			{
				return TypeDescriptor.GetEvents(this, true);
			}


			// Builds the grid rows for the current state instead of the fixed property list: only
			// one of Template or TemplateFile, and only one of Result or ResultVariable, are
			// added, depending on the flags. The RefreshProperties attributes on the flags make
			// the grid call this again when they change.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				// Get all standard properties
				PropertyDescriptorCollection stdPropColl = TypeDescriptor.GetProperties(this, attributes, true);

				// Add only properties we want
				ArrayList listProp = new ArrayList();
				listProp.Add(stdPropColl.Find("Name", false));
				listProp.Add(stdPropColl.Find("Description", false));
				listProp.Add(stdPropColl.Find("IsTemplateFile", false));
				listProp.Add(stdPropColl.Find((IsTemplateFile ? "TemplateFile": "Template"), false));
				listProp.Add(stdPropColl.Find("IsResultVariable", false));

				// Add result property
				listProp.Add(stdPropColl.Find((IsResultVariable ? "ResultVariable" : "Result"), false));

				// Add encoding settings
				listProp.Add(stdPropColl.Find("InputEncoding", false));
				listProp.Add(stdPropColl.Find("ResultEncoding", false));

				// Add property for each parameter
				foreach(DictionaryEntry entry in m_parameters)
				{
					string key = (string)entry.Key;
					TemplateTask.Parameter parameter = (TemplateTask.Parameter)entry.Value;
					if (parameter.SourceType == TemplateTask.SourceTypes.Destination)
						parameter = new DestinationParameter(parameter) { Host = m_taskHost };
					PropertyDescriptor selSource = null;
					selSource = new ParameterPropertyDescriptor(parameter, "SourceType",
						string.Format(Res.Template.ParamType_1P, key),
						new CategoryAttribute(Res.Template.ParametersCategory),
						new DescriptionAttribute(Res.Template.ParamTypeDescription),
						new NonEssentialAttribute(),
						new RefreshPropertiesAttribute(RefreshProperties.All));
					listProp.Add(selSource);

					switch (parameter.SourceType)
					{
					case TemplateTask.SourceTypes.Direct:
						selSource = new ParameterPropertyDescriptor(parameter, "Selection",
							string.Format(Res.Template.ParamDirect_1P, key),
							new CategoryAttribute(Res.Template.ParametersCategory),
							new DescriptionAttribute(Res.Template.ParamDirectDescription),
							new TextDialogAttribute(Res.Template.ParamDirectDescription),
							new EditorAttribute(typeof(TextDialogEditor), typeof(System.Drawing.Design.UITypeEditor)));
						break;
					case TemplateTask.SourceTypes.File:
						selSource = new ParameterPropertyDescriptor(parameter, "Selection",
							string.Format(Res.Template.ParamFile_1P, key),
							new CategoryAttribute(Res.Template.ParametersCategory),
							new DescriptionAttribute(Res.Template.ParamFileDescription),
							new ConnectionAttribute("FileConnectionType"),
							new TypeConverterAttribute(typeof(ConnectionEditor)));
						break;
					case TemplateTask.SourceTypes.Variable:
						selSource = new ParameterPropertyDescriptor(parameter, "Selection",
							string.Format(Res.Template.ParamVar_1P, key),
							new CategoryAttribute(Res.Template.ParametersCategory),
							new DescriptionAttribute(Res.Template.ParamVarDescription),
							new VariableAttribute(true),
							new TypeConverterAttribute(typeof(VariableEditor)));
						break;
					case TemplateTask.SourceTypes.Destination:
						// A null property name makes the descriptor return the parameter object
						// itself, so the grid uses the DestinationParameter's converter and shows
						// its Connection and Component children.
						selSource = new ParameterPropertyDescriptor(parameter, null,
							string.Format(Res.Template.ParamDest_1P, key),
							new CategoryAttribute(Res.Template.ParametersCategory),
							new DescriptionAttribute(Res.Template.ParamDestDescription));
						break;
					default:
						// An unknown SourceType throws ApplicationException, which aborts building
						// the whole property list.
						throw new ApplicationException("Unhandled parameter type.");
					}
					listProp.Add(selSource);
				}

				// Convert list to array
				PropertyDescriptor[] arrProp = (PropertyDescriptor[])listProp.ToArray(typeof(PropertyDescriptor));

				// Return a new collection
				return new PropertyDescriptorCollection(arrProp);
			}

			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[0]);
			}

			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}

			#endregion

			#region PROPERTIES

			[	LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory"),
				LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "NameDescription")
			]
			public string Name
			{
				get { return m_name; }
				set { m_name = value; }
			}

			[	LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory"),
				LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DescDescription")
			]
			public string Description
			{
				get { return m_description; }
				set { m_description = value; }
			}

			private string m_name;
			private string m_description;

			#endregion

			#region PROPERTIES [template]

			private bool m_isTemplateFile = false;
			private string m_template;
			private string m_templateFormat;
			private string m_macroName;
			private Dictionary<string, string> m_testData;
			private bool m_removeNewline;

			[	LocalizablePropertyCategoryAttribute(typeof(Res.Template), "TemplateCategory"),
				LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "IsTemplateDescription"),
				NonEssential,
				RefreshProperties(RefreshProperties.All)
			]
			public bool IsTemplateFile
			{
				get { return m_isTemplateFile; }
				// Switching between inline and file templates clears Template, because text and a
				// file connection name are not interchangeable. Through the Template setter this
				// drops the cached macro and leaves an empty parameter table.
				set
				{
					if(m_isTemplateFile != value)
					{
						m_isTemplateFile = value;
						Template = string.Empty;
					}
				}
			}

			[	LocalizablePropertyCategoryAttribute(typeof(Res.Template), "TemplateCategory"),
				LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "TemplateDescription"),
				RefreshProperties(RefreshProperties.All),
				Editor(typeof(TemplateEditor), typeof(System.Drawing.Design.UITypeEditor))
			]
			public string Template
			{
				get { return m_template; }
				// A changed value drops the cached macro and rebuilds the parameters, keeping
				// earlier selections for argument names that still exist. If parsing or reading
				// fails, the error is shown and the old parameters stay.
				set
				{
					if (m_template != value)
					{
						m_template = value;
						m_macroObject = null;
						// Update parameters
						try
						{
							m_parameters = _LoadParams(m_parameters);
						}
						catch (Exception ex)
						{
							UtilsUI.ShowException(ex);
						}
					}
				}
			}

			[	LocalizablePropertyCategoryAttribute(typeof(Res.Template), "TemplateCategory"),
				LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "TemplateFileDescription"),
				TypeConverter(typeof(ConnectionEditor)),
				RefreshProperties(RefreshProperties.All),
				Connection("FileConnectionType")
			]
			public string TemplateFile
			{
				// Shares storage with Template; only the grid attributes differ, giving a
				// file-connection editor instead of the text editor.
				get { return Template; }
				set { Template = value; }
			}

			[Browsable(false)]
			public string TemplateFormat
			{
				get { return m_templateFormat; }
				set { m_templateFormat = value; }
			}

			[Browsable(false)]
			public string MacroName
			{
				get { return m_macroName; }
				set { m_macroName = value; }
			}

			[Browsable(false)]
			public Dictionary<string, string> TestData
			{
				get { return m_testData; }
				set { m_testData = value; }
			}

			[Browsable(false)]
			public bool RemoveNewline
			{
				get { return m_removeNewline; }
				set { m_removeNewline = value; }
			}

			#endregion

			#region PROPERTIES [result]

			private bool m_isResultVariable = false;
			private string m_result = string.Empty;

			[	LocalizablePropertyCategoryAttribute(typeof(Res.Template), "ResultCategory"),
				LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "IsResultDescription"),
				NonEssential,
				RefreshProperties(RefreshProperties.All)
			]
			public bool IsResultVariable
			{
				get { return m_isResultVariable; }
				set
				{
					// Switching between file and variable output clears the result, since a
					// connection name and a variable name are not interchangeable.
					if (m_isResultVariable != value)
					{
						m_isResultVariable = value;
						Result = string.Empty;
					}
				}
			}

			[	LocalizablePropertyCategoryAttribute(typeof(Res.Template), "ResultCategory"),
				LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "ResultDescription"),
				TypeConverter(typeof(ConnectionEditor)),
				Connection("FileConnectionType")
			]
			public string Result
			{
				get { return m_result; }
				set { m_result = value; }
			}

			[	LocalizablePropertyCategoryAttribute(typeof(Res.Template), "ResultCategory"),
				LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "ResultVarDescription"),
				TypeConverter(typeof(VariableEditor)),
				Variable()
			]
			public string ResultVariable
			{
				// Shares m_result with Result, so OnValidate's check of Result covers both modes.
				get { return m_result; }
				set { m_result = value; }
			}

			#endregion

			#region PROPERTIES [encodings]

			private string m_inputEncoding = string.Empty;
			private string m_resultEncoding = string.Empty;

			[	LocalizablePropertyCategoryAttribute(typeof(Res.Template), "TemplateCategory"),
				LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "InputEncodeDescription"),
				TypeConverter(typeof(ListConverter)),
				Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor)),
				List("GetEncodings")
			]
			public string InputEncoding
			{
				get { return m_inputEncoding; }
				set { m_inputEncoding = value; }
			}

			[	LocalizablePropertyCategoryAttribute(typeof(Res.Template), "ResultCategory"),
				LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "ResultEncodeDescription"),
				TypeConverter(typeof(ListConverter)),
				Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor)),
				List("GetEncodings")
			]
			public string ResultEncoding
			{
				get { return m_resultEncoding; }
				set { m_resultEncoding = value; }
			}


			// Backs the List("GetEncodings") attribute on both encoding properties; the names are
			// sorted before being returned as an array.
			public object[] GetEncodings()
			{
				ArrayList listEncodings = m_encodings.OrderedList;
				listEncodings.Sort();
				return listEncodings.ToArray();
			}


			#endregion

			#region METHODS

			// Parses at most once per template value: the result is cached until the Template
			// setter clears it. It returns null while Template is null or empty. For file
			// templates, Template holds a connection name, which is resolved to a path and read
			// with the chosen input encoding before parsing.
			private VelocimacroProxy _GetMacro()
			{
				if (m_macroObject == null && !string.IsNullOrEmpty(Template))
				{
					string strTemplate = Template;
					// If it's a file
					if (IsTemplateFile)
					{
						// Read file
						string fileConnection = _GetFileConnection(strTemplate);
						strTemplate = File.ReadAllText(fileConnection, Encoding.GetEncoding((string)m_encodings[InputEncoding]));
					}

					// Parse using Velocity
					TemplateTask taskObject = (TemplateTask)m_taskHost.InnerObject;
					NVelocity.Template template = taskObject.GetTemplate(strTemplate);
					// The macro is looked up by MacroName within the namespace of the parsed
					// template, so a template that does not define that macro gives no parameters.
					m_macroObject = (VelocimacroProxy)RuntimeSingleton.GetVelocimacro(m_macroName, template.Name);
				}
				return m_macroObject;
			}

			// Creates one parameter per ArgArray entry from index 1 on. Example: an ArgArray of
			// length 3 yields parameters for entries 1 and 2. A key found in init is rebuilt from
			// its earlier value; other keys start as new parameters; keys no longer in the macro
			// are dropped.
			private Hashtable _LoadParams(Hashtable init)
			{
				Hashtable varsHash = new Hashtable();
				VelocimacroProxy macroObject = _GetMacro();
				if (macroObject != null)
				{
					for (int ii = macroObject.ArgArray.Length, jj = 1; jj < ii; ++jj)
					{
						string key = macroObject.ArgArray[jj];

						TemplateTask.Parameter parameter = new TemplateTask.Parameter();
						if (init.Contains(key))
							parameter = new TemplateTask.Parameter(init[key]);

						varsHash[key] = parameter;
					}
				}
				return varsHash;
			}

			// Builds the display-name table from every encoding the platform reports, keeping the
			// first entry for each upper-cased name.
			private DualHashtable _LoadEncodings()
			{
				DualHashtable retVal = new DualHashtable();
				EncodingInfo[] arr = Encoding.GetEncodings();
				foreach (EncodingInfo ei in arr)
				{
					// Generate key
					string key = ei.DisplayName;
					// Generate value
					string val = ei.Name.ToUpper();

					// Guarantee unique value
					if (!retVal.ValueToKey.Contains(val))
					{
						// Guarantee unique key
						if (retVal.Contains(key))
						{
							// Get earlier encoding
							Encoding encoding = Encoding.GetEncoding((string)retVal[key]);

							// Move earlier key to be something else (to resolve conflicts)
							retVal.Remove(key);
							key = string.Format("{0} ({1})", encoding.EncodingName, encoding.CodePage);
							// The re-added value is the upper-cased web name, like the others.
							retVal[key] = encoding.WebName.ToUpper();

							// Return this key to original
							key = string.Format("{0} ({1})", ei.DisplayName, ei.CodePage);
						}

						retVal[key] = val;
					}
				}
				return retVal;
			}

			// Resolves a file connection name to its file path with a temporary TaskHelper
			// initialized from the design-time connections. The finally block disposes the helper
			// even when resolution throws, and the exception still reaches the caller.
			private string _GetFileConnection(string fileConnection)
			{
				string retVal = string.Empty;
				TaskHelper taskHelper = new TaskHelper(Res.Template.Task);

				try
				{
					taskHelper.Init(m_connService.GetConnections(), null, new EventSink(null), new LogSink(null));
					retVal = taskHelper.GetConnectionFile(fileConnection);
				}
				finally
				{
					taskHelper.Dispose();
				}

				return retVal;
			}
			#endregion
		}
		#endregion
        #region FIELDS
        private BasePropertyGrid propertyGridGeneral;
        private StringTemplateNode m_stNode;
        private System.ComponentModel.IContainer components;

        #endregion

        #region CTORS/DTOR
        /// <summary>
        /// The view is unusable until OnInitialize has created the node; OnCommit, OnValidate and
        /// IDisposable.Dispose all use m_stNode.
        /// </summary>
        internal StringTemplateView()
        {
            InitializeComponent();
        }

        ~StringTemplateView()
        {
            base.Dispose();
        }
        #endregion

        #region IDISPOSABLE
        /// <summary>
        /// Disposes the control and then the node.
        /// </summary>
        void IDisposable.Dispose()
        {
            base.Dispose();
            m_stNode.Dispose();
        }
        #endregion

        #region IDTSTASKUIVIEW
        /// <summary>
        /// Copies the edited node back to the task host; it relies on OnInitialize having run.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            m_stNode.StoreProps();
        }

        /// <summary>
        /// Rejects a null host or a host whose inner object is not a TemplateTask before building
        /// the node, loading it and binding it to the grid.
        /// </summary>
        public void OnInitialize(Microsoft.DataTransformationServices.Controls.IDTSTaskUIHost treeHost, System.Windows.Forms.TreeNode viewNode, object taskHost, object connections)
        {
            // Validate parameters
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            TaskHost th = (TaskHost)taskHost;
            if (!(th.InnerObject is TemplateTask))
                throw new ArgumentException(Res.Template.MustInitializeToTask, "taskHost");

            m_stNode = new StringTemplateNode(th, connections);
            m_stNode.LoadProps();
            propertyGridGeneral.LocalizableSelectedObject = m_stNode;
        }

        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// Stops at the first failing check among name, template and result. For parameters it
        /// keeps going, so if several have no selection, reason ends up naming the last one in
        /// table order.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            if (string.IsNullOrEmpty(m_stNode.Name.Trim()))
            {
                bViewIsValid = false;
                reason = Res.Common.HostNameCannotBeEmpty;
                return;
            }
            if (string.IsNullOrEmpty(m_stNode.Template))
            {
                bViewIsValid = false;
                reason = Res.Template.TemplateInvalid;
                return;
            }
            if (string.IsNullOrEmpty(m_stNode.Result))
            {
                bViewIsValid = false;
                reason = Res.Template.ResultInvalid;
                return;
            }

            // Validate variables
            foreach (DictionaryEntry entry in m_stNode.Parameters)
            {
                string key = (string)entry.Key;
                TemplateTask.Parameter parameter = (TemplateTask.Parameter)entry.Value;
                if (string.IsNullOrEmpty(parameter.Selection))
                {
                    string strMsg = null;
                    switch (parameter.SourceType)
                    {
                    case TemplateTask.SourceTypes.Direct:
                        strMsg = Res.Template.ParamDirect_1P;
                        break;
                    case TemplateTask.SourceTypes.File:
                        strMsg = Res.Template.ParamFile_1P;
                        break;
                    case TemplateTask.SourceTypes.Variable:
                        strMsg = Res.Template.ParamVar_1P;
                        break;
                    case TemplateTask.SourceTypes.Destination:
                        strMsg = Res.Template.ParamDest_1P;
                        break;
                    default:
                        throw new ApplicationException("Unhandled parameter type.");
                    }
                    bViewIsValid = false;
                    reason = string.Format(Res.Template.ParameterInvalid_1P, string.Format(strMsg, key));
                }
            }
        }
        #endregion

        #region METHODS

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.propertyGridGeneral = new WelreRio.SqlServer.SSIS.BasePropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGridGeneral
            // 
            this.propertyGridGeneral.CommandsVisibleIfAvailable = false;
            this.propertyGridGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridGeneral.LocalizableSelectedObject = null;
            this.propertyGridGeneral.Location = new System.Drawing.Point(0, 0);
            this.propertyGridGeneral.Name = "propertyGridGeneral";
            this.propertyGridGeneral.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridGeneral.Size = new System.Drawing.Size(357, 376);
            this.propertyGridGeneral.TabIndex = 0;
            this.propertyGridGeneral.ToolbarVisible = true;
            // 
            // StringTemplateView
            // 
            this.Controls.Add(this.propertyGridGeneral);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "StringTemplateView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Exposes one property of a parameter as a grid row under a generated name. All reads and
        /// writes go to the bound parameter; the component argument passed in by the grid is
        /// ignored.
        /// </summary>
        private class ParameterPropertyDescriptor : PropertyDescriptor
        {
            #region MEMBERS

            private TemplateTask.Parameter m_parameter;
            private System.Reflection.PropertyInfo m_property;
            private Type m_propertyType;

            #endregion

            #region CONSTRUCTORS

            /// <summary>
            /// Without a property name, the row's type is the parameter's runtime type, so a
            /// DestinationParameter row takes that class's converter. With a name, reflection finds
            /// the property, and its type becomes the row type.
            /// </summary>
            public ParameterPropertyDescriptor(TemplateTask.Parameter parameter, string property, string name, params Attribute[] attributes)
                : base(name, attributes)
            {
                m_parameter = parameter;

                m_propertyType = m_parameter.GetType();
                if (property != null)
                {
                    m_property = m_parameter.GetType().GetProperty(property);
                    m_propertyType = m_property.PropertyType;
                }
            }

            #endregion

            #region OVERRIDES

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override Type ComponentType
            {
                get { return m_parameter.GetType(); }
            }

            public override object GetValue(object component)
            {
                if (m_property == null)
                    return m_parameter;
                return m_property.GetValue(m_parameter, null);
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            public override Type PropertyType
            {
                get { return m_propertyType; }
            }

            public override void ResetValue(object component)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override void SetValue(object component, object value)
            {
                // Rows without a property, the destination rows, ignore writes; their values
                // change through the child rows instead.
                if (m_property != null)
                    m_property.SetValue(m_parameter, value, null);
            }

            /// <summary>
            /// Returning false means no value is marked as changed from its default in the grid.
            /// </summary>
            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }

            #endregion
        }
        #endregion
    }
}
