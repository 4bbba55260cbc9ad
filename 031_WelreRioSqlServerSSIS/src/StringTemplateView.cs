/*
 * Hosts a property grid in the SSIS designer for editing a TemplateTask. OnInitialize wraps the
 * TaskHost in a StringTemplateNode, which copies the task's settings into its own fields through
 * LoadProps; the grid edits that node, and OnCommit writes the values back through StoreProps. The
 * node supplies its own row list through ICustomTypeDescriptor: fixed rows chosen by the
 * IsTemplateFile and IsResultVariable switches, then two rows for each template parameter.
 * Parameter names come from the arguments of an NVelocity velocimacro found in the template, and
 * changing Template drops the cached macro and rebuilds the parameter table. Destination
 * parameters are wrapped so that their selection text, split at its first colon, can be edited as
 * a component and a connection.
 */
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using NVelocity;
using NVelocity.Runtime;
using NVelocity.Runtime.Directive;

using static WelreRio.SqlServer.SSIS.TemplateTask;
using Res = WelreRio.SqlServer.SSIS.Res;
using static i.S.A;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Implements IDTSTaskUIView, so the designer drives it through OnInitialize, OnValidate and
    /// OnCommit; the whole UI is one docked property grid.
    /// </summary>
    [HelpContext("http://help.example/ssis/template-task")]
    internal sealed class StringTemplateView : UserControl, IDisposable, IDTSTaskUIView
    {
        /// <summary>
        /// Created in InitializeComponent; it gets the node as its selected object only in
        /// OnInitialize.
        /// </summary>
        private BasePropertyGrid propertyGrid;
        /// <summary>
        /// Null until OnInitialize runs; OnCommit, OnValidate and the explicit Dispose all
        /// dereference it, so they depend on OnInitialize having been called first.
        /// </summary>
        private StringTemplateNode root;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Makes a destination parameter row expandable: the row itself shows no text, and its
        /// children are the properties of DestinationParameter.
        /// </summary>
        private class DestinationConverter : TypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    // The collapsed row shows an empty string, so the values are visible only
                    // after the row is expanded.
                    return string.Empty;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
            {
                // Refusing conversion from string means the collapsed row's text cannot be typed
                // into; edits go through the child rows.
                if (sourceType == typeof(string))
                {
                    return false;
                }
                return true;
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                return base.ConvertFrom(context, culture, value);
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                // Child rows are read from the DestinationParameter type rather than from the
                // value, so every destination row shows the same set, with the two named
                // properties sorted first.
                return TypeDescriptor.GetProperties(typeof(DestinationParameter), attributes).Sort(new string[] { ha(-1439892654), ha(-1439871210) });
            }

            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }

        /// <summary>
        /// Wraps a Parameter and forwards SourceType and Selection to it, so edits made through
        /// Connection and Component land in the parameter held in the node's table.
        /// StringTemplateNode.GetProperties builds a new wrapper on every call.
        /// </summary>
        [TypeConverter(typeof(DestinationConverter))]
        private sealed class DestinationParameter : Parameter, ISelectionNode
        {
            /// <summary>
            /// Every read and write of SourceType and Selection goes to this object, not to the
            /// wrapper's inherited state.
            /// </summary>
            private Parameter parameter;
            /// <summary>
            /// Set by StringTemplateNode.GetProperties when the wrapper is built; hidden from the
            /// grid.
            /// </summary>
            private TaskHost th;

            public DestinationParameter(Parameter p)
            {
                parameter = p;
            }

            [Browsable(false)]
            public TaskHost Host
            {
                get
                {
                    return th;
                }
                set
                {
                    th = value;
                }
            }

            /// <summary>
            /// Returns the wrapper itself, so editors that ask for the owner of a child row work on
            /// this object.
            /// </summary>
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            public override SourceTypes SourceType
            {
                get
                {
                    return parameter.SourceType;
                }
                set
                {
                    parameter.SourceType = value;
                }
            }

            public override string Selection
            {
                get
                {
                    return parameter.Selection;
                }
                set
                {
                    parameter.Selection = value;
                }
            }

            /// <summary>
            /// The second part of the selection. For Selection "Comp:Conn", getParts gives ["Comp",
            /// "Conn"] and this returns "Conn".
            /// </summary>
            [Connection("PackageConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string Connection
            {
                get
                {
                    string result = string.Empty;
                    var parts = getParts();
                    // getParts always returns two slots, so this branch is always taken; the
                    // result is null when the selection has no colon.
                    if (parts.Length > 1)
                    {
                        result = parts[1];
                    }
                    return result;
                }
                set
                {
                    var parts = getParts();
                    // Picking a different connection clears the component part, so a component
                    // must be picked again for the new connection; assigning the same value leaves
                    // Selection untouched.
                    if (parts[1] != value)
                    {
                        parts[1] = value;
                        parts[0] = string.Empty;
                        // Rebuilds the selection text from both parts with the separator and
                        // writes it through to the wrapped parameter.
                        Selection = string.Join(ha(-1439840337), parts);
                    }
                }
            }

            /// <summary>
            /// The first part of the selection. The dialog attribute names the Connection property,
            /// so the component editor works from the connection chosen in the sibling row.
            /// </summary>
            [DataflowDestinationDialog("Connection", "DataReader")]
            [Editor(typeof(DataFlowDestinationEditor), typeof(UITypeEditor))]
            public string Component
            {
                get
                {
                    // For a selection with no colon, such as "Comp", the whole text is the
                    // component.
                    return getParts()[0];
                }
                set
                {
                    var parts = getParts();
                    parts[0] = value;
                    Selection = string.Join(ha(-1439840337), parts);
                }
            }

            /// <summary>
            /// Found by name through the Connection attribute on the Connection property; it limits
            /// the connections offered to the single type listed. Hidden from the grid.
            /// </summary>
            [Browsable(false)]
            public string[] PackageConnectionType
            {
                get
                {
                    return new string[] { ha(-1439954839) };
                }
            }

            /// <summary>
            /// Splits Selection at its first colon into at most two pieces and copies them into a
            /// fixed two-slot array, leaving any missing slot null. "A:B:C" gives ["A", "B:C"], and
            /// "A" gives ["A", null].
            /// </summary>
            private string[] getParts()
            {
                var parts = new string[2];
                var sites = Selection.Split(new char[] { ':' }, 2);
                // Copies the smaller of the two lengths, which is at most 2, because Split is
                // capped at two pieces.
                Array.Copy(sites, parts, parts.Length > sites.Length ? sites.Length : parts.Length);
                return parts;
            }
        }

        /// <summary>
        /// Presents one property of a Parameter as a grid row under a display name, reading it
        /// through reflection, or presents the whole parameter object when no property name is
        /// given.
        /// </summary>
        private sealed class ParameterPropertyDescriptor : PropertyDescriptor
        {
            private Parameter parameter;
            private PropertyInfo property;
            private Type propertyType;

            public ParameterPropertyDescriptor(Parameter p, string name, string displayName, params Attribute[] attrs)
                : base(displayName, attrs)
            {
                parameter = p;
                // With no property name the row's type is the parameter's runtime type, which for
                // a DestinationParameter brings in DestinationConverter.
                propertyType = parameter.GetType();
                if (name != null)
                {
                    // name must be a public property of the parameter's runtime type; otherwise
                    // GetProperty returns null and the next line throws.
                    property = parameter.GetType().GetProperty(name);
                    propertyType = property.PropertyType;
                }
            }

            /// <summary>
            /// Resetting is never offered; ResetValue throws if it is called anyway.
            /// </summary>
            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override System.Type ComponentType
            {
                get
                {
                    return parameter.GetType();
                }
            }

            /// <summary>
            /// The component argument is ignored; the value is always read from the parameter
            /// captured in the constructor.
            /// </summary>
            public override object GetValue(object component)
            {
                if (property == null)
                {
                    // A whole-object row returns the parameter itself, and the grid expands it
                    // through its converter.
                    return parameter;
                }
                return property.GetValue(parameter, null);
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public override System.Type PropertyType
            {
                get
                {
                    return propertyType;
                }
            }

            public override void ResetValue(object component)
            {
                throw new Exception(ha(-1439908404));
            }

            /// <summary>
            /// A whole-object row ignores assignment; its child rows edit the wrapper directly.
            /// </summary>
            public override void SetValue(object component, object value)
            {
                if (property != null)
                {
                    property.SetValue(parameter, value, null);
                }
            }

            public override bool ShouldSerializeValue(object component)
            {
                // Returning false means the grid never marks a value as changed from its default.
                return false;
            }
        }

        /// <summary>
        /// The object the grid edits. It holds copies of the task's settings between LoadProps and
        /// StoreProps, plus a table that maps each parameter name to its Parameter.
        /// </summary>
        [Microsoft.DataTransformationServices.Controls.SortProperties("Name", "Description", "IsTemplateFile", "Template", "TemplateFile", "InputEncoding", "ResultEncoding", "IsResultVariable", "Result", "ResultVariable")]
        internal sealed class StringTemplateNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            /// <summary>
            /// Keys are macro argument names and values are Parameter objects. loadParameters
            /// replaces the table as a whole, while the grid changes the entries in place.
            /// </summary>
            private Hashtable parameters = new Hashtable();
            private TaskHost th;
            private IDtsConnectionService cs;
            private IDtsVariableService vs;
            /// <summary>
            /// Cleared whenever Template changes and rebuilt lazily by getMacro.
            /// </summary>
            private VelocimacroProxy cachedMacro;
            /// <summary>
            /// Two-way table: indexing by the grid's key gives the encoding name the task stores,
            /// and ValueToKey maps an upper-case encoding name back to that key.
            /// </summary>
            private DualHashtable encodings;
            private string name;
            private string description;
            private bool isTemplateFile;
            private string template;
            private string templateFormat;
            private string macroName;
            private Dictionary<string, string> testData;
            private bool removeNewline;
            /// <summary>
            /// One field backs both Result and ResultVariable, so switching between them only
            /// changes which editor the grid shows.
            /// </summary>
            private string result = string.Empty;
            private bool isResultVariable;
            private string inputEncoding = string.Empty;
            private string resultEncoding = string.Empty;

            /// <summary>
            /// serviceProvider is cast straight to IDtsConnectionService, while the variable
            /// service is taken from the task host's site; a null for either throws
            /// ArgumentNullException. Encodings are loaded last.
            /// </summary>
            public StringTemplateNode(TaskHost th, object serviceProvider)
            {
                this.th = th;
                var cs = (IDtsConnectionService)serviceProvider;
                if (cs == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, ha(-1439906822)));
                }
                this.cs = cs;
                // The as-cast yields null when the site has no variable service, and the next
                // check then throws.
                vs = th.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (vs == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, ha(-1439906858)));
                }
                encodings = UtilsUI.LoadEncodings();
            }

            ~StringTemplateNode()
            {
                Dispose();
            }

            /// <summary>
            /// The order of these assignments matters. MacroName and InputEncoding come before
            /// Template, because the Template setter calls getMacro, which reads both.
            /// IsTemplateFile comes before Template and IsResultVariable comes before Result,
            /// because changing either flag clears the value that follows it.
            /// </summary>
            public void LoadProps()
            {
                Name = th.Name;
                Description = th.Description;
                var tt = (TemplateTask)th.InnerObject;
                MacroName = tt.MacroName;
                // The stored name is upper-cased before the lookup; a name that is not listed
                // gives a null key.
                InputEncoding = (string)encodings.ValueToKey[tt.InputEncoding.ToUpper()];
                IsTemplateFile = tt.IsTemplateFile;
                Template = tt.Template;
                TemplateFormat = tt.TemplateFormat;
                TestData = tt.TestData;
                RemoveNewline = tt.RemoveNewline;
                IsResultVariable = tt.IsResultVariable;
                Result = tt.Result;
                ResultEncoding = (string)encodings.ValueToKey[tt.ResultEncoding.ToUpper()];
                // Any exception here is swallowed, so the parameters keep the default values built
                // by the Template setter.
                try
                {
                    var vars = UtilsUI.LoadPropsFromVars(Host);
                    // loadParameters keeps only names that are current macro arguments; stored
                    // values under any other name are dropped.
                    parameters = loadParameters(vars);
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Copies the node back onto the TaskHost and the inner TemplateTask, mirroring
            /// LoadProps.
            /// </summary>
            public void StoreProps()
            {
                th.Name = Name;
                th.Description = Description;
                var tt = (TemplateTask)th.InnerObject;
                // Turns the grid's encoding key back into the encoding name the task stores; a
                // stored name that is not listed has no key and stays as it is.
                if (InputEncoding != null)
                    tt.InputEncoding = (string)encodings[InputEncoding];
                tt.IsTemplateFile = IsTemplateFile;
                tt.Template = Template;
                tt.TemplateFormat = TemplateFormat;
                tt.TestData = TestData;
                tt.RemoveNewline = RemoveNewline;
                tt.IsResultVariable = IsResultVariable;
                tt.Result = Result;
                if (ResultEncoding != null)
                    tt.ResultEncoding = (string)encodings[ResultEncoding];
                // Each parameter is turned into text with ToString, keyed by its name, and the
                // whole set is written through UtilsUI.StorePropsToVars.
                var vars = new Hashtable();
                foreach (DictionaryEntry p in parameters)
                {
                    var parameter = (Parameter)p.Value;
                    vars[p.Key] = parameter.ToString();
                }
                UtilsUI.StorePropsToVars(Host, vars);
            }

            /// <summary>
            /// Found by name through the Connection attributes on TemplateFile and Result; it lists
            /// the connection types offered for them.
            /// </summary>
            public string[] FileConnectionType
            {
                get
                {
                    return new string[] { ha(-1439904092), ha(-1439907529) };
                }
            }

            public Hashtable Parameters
            {
                get
                {
                    return parameters;
                }
            }

            public TaskHost Host
            {
                get
                {
                    return th;
                }
            }

            public void Dispose()
            {
            }

            #region ICustomTypeDescriptor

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

            /// <summary>
            /// Builds the row list by hand: eight fixed rows found by name, then two rows for each
            /// parameter. Only one of the two template rows and one of the two result rows is
            /// included, chosen by IsTemplateFile and IsResultVariable.
            /// </summary>
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                var propertyDescriptorCollection = TypeDescriptor.GetProperties(this, attributes, true);

                var props = new ArrayList();

                props.Add(propertyDescriptorCollection.Find(ha(-1439907024), false));
                props.Add(propertyDescriptorCollection.Find(ha(-1439907013), false));
                props.Add(propertyDescriptorCollection.Find(ha(-1439871130), false));
                // IsTemplateFile carries RefreshProperties.All, so flipping it makes the grid call
                // this method again and swap the row that is shown.
                props.Add(propertyDescriptorCollection.Find(IsTemplateFile ? ha(-1439871109) : ha(-1439931739), false));
                props.Add(propertyDescriptorCollection.Find(ha(-1439871154), false));
                props.Add(propertyDescriptorCollection.Find(IsResultVariable ? ha(-1439907750) : ha(-1439953787), false));
                props.Add(propertyDescriptorCollection.Find(ha(-1439871835), false));
                props.Add(propertyDescriptorCollection.Find(ha(-1439871815), false));
                // parameters
                foreach (DictionaryEntry p in parameters)
                {
                    var name = (string)p.Key;
                    var parameter = (Parameter)p.Value;
                    // A destination parameter is wrapped in a new DestinationParameter; the
                    // wrapper forwards to the table's entry, so the table itself is not changed.
                    if (parameter.SourceType == SourceTypes.Destination)
                    {
                        parameter = new DestinationParameter(parameter) { Host = th };
                    }

                    PropertyDescriptor pd = null;
                    // The first row for each parameter selects its source type;
                    // RefreshProperties.All rebuilds the rows, so the second row switches to the
                    // matching editor.
                    pd = new ParameterPropertyDescriptor(parameter, ha(-1439901255), string.Format(Res.Template.ParamType_1P, name),
                        new CategoryAttribute(Res.Template.ParametersCategory),
                        new DescriptionAttribute(Res.Template.ParamTypeDescription),
                        new NonEssentialAttribute(),
                        new RefreshPropertiesAttribute(RefreshProperties.All)
                    );
                    props.Add(pd);

                    // The second row edits the parameter's value with an editor that depends on
                    // the source type: a text dialog, a file connection picker, a variable picker,
                    // or an expandable destination row.
                    switch (parameter.SourceType)
                    {
                        case SourceTypes.DirectInput:
                            pd = new ParameterPropertyDescriptor(parameter, ha(-1439871858), string.Format(Res.Template.ParamDirect_1P, name),
                                new CategoryAttribute(Res.Template.ParametersCategory),
                                new DescriptionAttribute(Res.Template.ParamDirectDescription),
                                new TextDialogAttribute(Res.Template.ParamDirectDescription),
                                new EditorAttribute(typeof(TextDialogEditor), typeof(UITypeEditor)));
                            break;
                        case SourceTypes.FileConnection:
                            pd = new ParameterPropertyDescriptor(parameter, ha(-1439871858), string.Format(Res.Template.ParamFile_1P, name),
                                new CategoryAttribute(Res.Template.ParametersCategory),
                                new DescriptionAttribute(Res.Template.ParamFileDescription),
                                new ConnectionAttribute(ha(-1439871842)),
                                new TypeConverterAttribute(typeof(ConnectionEditor)));
                            break;
                        case SourceTypes.Variable:
                            pd = new ParameterPropertyDescriptor(parameter, ha(-1439871858), string.Format(Res.Template.ParamVar_1P, name),
                                new CategoryAttribute(Res.Template.ParametersCategory),
                                new DescriptionAttribute(Res.Template.ParamVarDescription),
                                new VariableAttribute(true),
                                new TypeConverterAttribute(typeof(VariableEditor)));
                            break;
                        case SourceTypes.Destination:
                            // A null property name makes the row's value the whole wrapper, which
                            // DestinationConverter expands into Connection and Component.
                            pd = new ParameterPropertyDescriptor(parameter, null, string.Format(Res.Template.ParamDest_1P, name),
                                new CategoryAttribute(Res.Template.ParametersCategory),
                                new DescriptionAttribute(Res.Template.ParamDestDescription));
                            break;
                        // Any other source type throws, and the grid then gets no rows.
                        default:
                            throw new ApplicationException(ha(-1439871753));
                    }
                    props.Add(pd);
                }

                return new PropertyDescriptorCollection((PropertyDescriptor[])props.ToArray(typeof(PropertyDescriptor)));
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

            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "NameDescription")]
            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DescDescription")]
            public string Description
            {
                get
                {
                    return description;
                }
                set
                {
                    description = value;
                }
            }

            [NonEssential]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "IsTemplateDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Template), "TemplateCategory")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsTemplateFile
            {
                get
                {
                    return isTemplateFile;
                }
                set
                {
                    // Only a real change clears Template, which also drops the cached macro and
                    // the parameter list; assigning the same value keeps everything.
                    if (isTemplateFile != value)
                    {
                        isTemplateFile = value;
                        Template = string.Empty;
                    }
                }
            }

            [Editor(typeof(TemplateEditor), typeof(UITypeEditor))]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "TemplateDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Template), "TemplateCategory")]
            [RefreshProperties(RefreshProperties.All)]
            public string Template
            {
                get
                {
                    return template;
                }
                set
                {
                    // Assigning an unchanged value skips the rebuild. On a change the current
                    // table is passed in, so values for names that remain macro arguments carry
                    // over.
                    if (template != value)
                    {
                        template = value;
                        cachedMacro = null;
                        try
                        {
                            parameters = loadParameters(parameters);
                        }
                        catch (Exception e)
                        {
                            UtilsUI.ShowException(e);
                        }
                    }
                }
            }

            [LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "TemplateFileDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Template), "TemplateCategory")]
            [RefreshProperties(RefreshProperties.All)]
            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string TemplateFile
            {
                get
                {
                    return Template;
                }
                set
                {
                    Template = value;
                }
            }

            [Browsable(false)]
            public string TemplateFormat
            {
                get
                {
                    return templateFormat;
                }
                set
                {
                    templateFormat = value;
                }
            }

            [Browsable(false)]
            public string MacroName
            {
                get
                {
                    return macroName;
                }
                set
                {
                    macroName = value;
                }
            }

            [Browsable(false)]
            public Dictionary<string, string> TestData
            {
                get
                {
                    return testData;
                }
                set
                {
                    testData = value;
                }
            }

            [Browsable(false)]
            public bool RemoveNewline
            {
                get
                {
                    return removeNewline;
                }
                set
                {
                    removeNewline = value;
                }
            }

            [NonEssential]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "IsResultDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Template), "ResultCategory")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsResultVariable
            {
                get
                {
                    return isResultVariable;
                }
                set
                {
                    if (isResultVariable != value)
                    {
                        isResultVariable = value;
                        Result = string.Empty;
                    }
                }
            }

            [LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "ResultDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Template), "ResultCategory")]
            [TypeConverter(typeof(ConnectionEditor))]
            [Connection("FileConnectionType")]
            public string Result
            {
                get
                {
                    return result;
                }
                set
                {
                    result = value;
                }
            }

            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "ResultVarDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Template), "ResultCategory")]
            [Variable]
            public string ResultVariable
            {
                get
                {
                    return result;
                }
                set
                {
                    result = value;
                }
            }

            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "InputEncodeDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Template), "TemplateCategory")]
            [List("GetEncodings")]
            public string InputEncoding
            {
                get
                {
                    return inputEncoding;
                }
                set
                {
                    inputEncoding = value;
                }
            }

            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Template), "ResultEncodeDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Template), "ResultCategory")]
            [List("GetEncodings")]
            public string ResultEncoding
            {
                get
                {
                    return resultEncoding;
                }
                set
                {
                    resultEncoding = value;
                }
            }

            /// <summary>
            /// Named by the List attribute on both encoding properties; it returns the table's
            /// ordered list after sorting it.
            /// </summary>
            public object[] GetEncodings()
            {
                var ed = encodings.OrderedList;
                ed.Sort();
                return ed.ToArray();
            }

            /// <summary>
            /// Built lazily and returns null while Template is empty. In file mode the connection
            /// is resolved to a path and the file is read with the encoding chosen in
            /// InputEncoding. The task parses the text, and the macro named macroName is looked up
            /// within that template's name.
            /// </summary>
            private VelocimacroProxy getMacro()
            {
                if (cachedMacro == null && !string.IsNullOrEmpty(Template))
                {
                    var template = Template;
                    if (IsTemplateFile)
                    {
                        var fn = getFile(template);
                        // InputEncoding holds the grid's key, so it is mapped to the encoding name
                        // before Encoding.GetEncoding.
                        template = File.ReadAllText(fn, Encoding.GetEncoding((string)encodings[InputEncoding]));
                    }
                    var t = ((TemplateTask)th.InnerObject).GetTemplate(template);
                    cachedMacro = (VelocimacroProxy)RuntimeSingleton.GetVelocimacro(macroName, (t.Name));
                }
                return cachedMacro;
            }

            private Hashtable loadParameters(Hashtable vars)
            {
                var result = new Hashtable();
                var macro = getMacro();
                if (macro != null)
                {
                    // Index 0 is skipped and entries from 1 on become parameter names, so an
                    // ArgArray of length 3 gives two parameters.
                    int n = macro.ArgArray.Length;
                    for (int i = 1; i < n; i++)
                    {
                        var name = macro.ArgArray[i];
                        var tb = new Parameter();
                        // A name with a value in vars is rebuilt from that value; any other name
                        // starts as a new Parameter.
                        if (vars.Contains(name))
                        {
                            tb = new Parameter(vars[name]);
                        }
                        result[name] = tb;
                    }
                }
                return result;
            }

            /// <summary>
            /// Resolves a connection name to a file path with a temporary TaskHelper set up over
            /// the designer's connections; the helper is disposed even when resolution throws.
            /// </summary>
            private string getFile(string path)
            {
                var result = string.Empty;
                var h = new TaskHelper(Res.Template.Task);
                try
                {
                    h.Init(cs.GetConnections(), null, new EventSink(null), new LogSink(null), false);
                    result = h.GetConnectionFile(path);
                }
                finally
                {
                    h.Dispose();
                }
                return result;
            }
        }

        internal StringTemplateView()
        {
            InitializeComponent();

        }

        ~StringTemplateView()
        {
            Dispose();
        }

        /// <summary>
        /// Disposes the control first, then the node.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
            root.Dispose();
        }

        /// <summary>
        /// Called when the designer commits; it writes every edited value back to the task.
        /// </summary>
        public void OnCommit(object o)
        {
            root.StoreProps();
        }

        /// <summary>
        /// packageSite must be a TaskHost whose inner object is a TemplateTask. LoadProps runs
        /// before the node is handed to the grid, so the grid first shows the task's stored values.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost treeNodeSite, TreeNode node, object packageSite, object serviceProvider)
        {
            if (packageSite == null)
            {
                throw new ArgumentNullException(ha(-1439871785), Res.Common.CantInitializeToNull);
            }
            var th = (TaskHost)packageSite;
            if (!(th.InnerObject is TemplateTask))
            {
                throw new ArgumentException(Res.Template.MustInitializeToTask, ha(-1439871966));
            }
            root = new StringTemplateNode(th, serviceProvider);
            root.LoadProps();
            propertyGrid.LocalizableSelectedObject = root;
        }

        public void OnLoseSelection(ref bool bCanLoseSelection, ref string reasonForVeto)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// Checks the name, the template and the result in that order and stops at the first
        /// failure. The parameter loop does not stop, so the reason reported is from the last
        /// parameter with an empty selection in the table's enumeration order.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reasonForInvalid)
        {
            // Trim makes a name of only spaces count as empty.
            if (string.IsNullOrEmpty(root.Name.Trim()))
            {
                bViewIsValid = false;
                reasonForInvalid = Res.Common.HostNameCannotBeEmpty;
                return;
            }

            if (string.IsNullOrEmpty(root.Template))
            {
                bViewIsValid = false;
                reasonForInvalid = Res.Template.TemplateInvalid;
                return;
            }

            // Result is shared with ResultVariable, so this one check covers both the file and the
            // variable modes.
            if (string.IsNullOrEmpty(root.Result))
            {
                bViewIsValid = false;
                reasonForInvalid = Res.Template.ResultInvalid;
                return;
            }

            // should validate all parameters
            foreach (DictionaryEntry p in root.Parameters)
            {
                var name = (string)p.Key;
                var parameter = (Parameter)p.Value;
                if (string.IsNullOrEmpty(parameter.Selection))
                {
                    // Picks the row label format for the source type, so the message names the row
                    // the user sees.
                    string s = null;
                    switch (parameter.SourceType)
                    {
                        case SourceTypes.DirectInput:
                            s = Res.Template.ParamDirect_1P;
                            break;
                        case SourceTypes.FileConnection:
                            s = Res.Template.ParamFile_1P;
                            break;
                        case SourceTypes.Variable:
                            s = Res.Template.ParamVar_1P;
                            break;
                        case SourceTypes.Destination:
                            s = Res.Template.ParamDest_1P;
                            break;
                        default:
                            throw new ApplicationException(ha(-1439871753));
                    }

                    bViewIsValid = false;
                    // For a variable parameter named x, ParamVar_1P is formatted with x, and that
                    // label is formatted into ParameterInvalid_1P.
                    reasonForInvalid = string.Format(Res.Template.ParameterInvalid_1P, string.Format(s, name));
                }
            }
        }

        /// <summary>
        /// Disposes the designer's component container and then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the grid fills the control, shows its toolbar and groups rows by
        /// category, which the Category attributes on the node's rows rely on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.propertyGrid = new BasePropertyGrid();
            this.SuspendLayout();
            this.propertyGrid.CommandsVisibleIfAvailable = false;
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.LocalizableSelectedObject = null;
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Name = ha(-1439907556);
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid.Size = new System.Drawing.Size(357, 376);
            this.propertyGrid.TabIndex = 0;
            this.propertyGrid.ToolbarVisible = true;
            this.Controls.Add(this.propertyGrid);
            this.Font = new System.Drawing.Font(ha(-1439904081), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = ha(-1439871955);
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }
    }
}
