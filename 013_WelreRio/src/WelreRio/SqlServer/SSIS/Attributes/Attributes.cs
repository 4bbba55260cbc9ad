/*
 * Declares the attributes that component classes and their properties carry to tell a designer how
 * to edit them: which editor opens, which connection, input, output, column or variable property
 * feeds it, and which named methods supply lists, validation or results. Each attribute stores its
 * constructor arguments and exposes them through properties, to be read back by reflection. Types
 * implementing IEditor return a public static TheEditor array from Editor, so all instances of one
 * attribute type share the same editor types, and Editor is null until that field is assigned. The
 * column attributes derive from ListAttribute and hide its Editor with their own.
 */
using System;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS.Attributes
{
    /// <summary>
    /// Marker attribute with no data; only its presence on a class can be tested.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ColumnMappingsAttribute : Attribute
    {
        public ColumnMappingsAttribute()
        { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ConnectionAttribute : Attribute, IEditor
    {
        /// <summary>
        /// Shared by every ConnectionAttribute instance, so assigning it changes Editor for all of
        /// them at once.
        /// </summary>
        public static Type[] TheEditor;

        private string connectionTypeProperty;


        public ConnectionAttribute(string connectionTypeProperty)
        {
            this.connectionTypeProperty = connectionTypeProperty;
        }

        /// <summary>
        /// The isConnectionID argument is discarded, so this overload behaves exactly like the
        /// single-argument one.
        /// </summary>
        [Obsolete("No longer used. Connection will always be identified by ID.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ConnectionAttribute(string connectionTypeProperty, bool isConnectionID)
        {
            this.connectionTypeProperty = connectionTypeProperty;
        }

        public Type[] Editor
        {
            get { return TheEditor; }
        }

        public string ConnectionTypeProperty
        {
            get { return connectionTypeProperty; }
        }

        [Obsolete("No longer used. Connection will always be identified by ID.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsConnectionID
        {
            // Always true, whatever was passed to the constructor.
            get { return true; }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DataFlowColumnAddedAttribute : Attribute
    {
        private string method;


        /// <summary>
        /// Stores a method name as given; nothing here checks that such a method exists or what
        /// signature it has.
        /// </summary>
        public DataFlowColumnAddedAttribute(string method)
        {
            this.method = method;
        }

        public string Method
        {
            get { return method; }
        }
    }

    /// <summary>
    /// Marker attribute with no data, like ColumnMappingsAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataFlowDynamicAttribute : Attribute
    {
        public DataFlowDynamicAttribute()
        { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DataFlowSettingAttribute : Attribute
    {
        private string[] list;


        /// <summary>
        /// The array is kept by reference, so changes made to it after construction show through
        /// List.
        /// </summary>
        public DataFlowSettingAttribute(string[] list)
        {
            this.list = list;
        }

        public string[] List
        {
            get { return list; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DataflowDestinationDialogAttribute : LinkedComponentDialogAttribute
    {
        /// <summary>
        /// These five arguments bind to the base constructor that takes a resource Type, because
        /// the title overload would need a default for checkMethod and this one needs none.
        /// Resource type, skip property and check method end up null, and Title and SubTitle stay
        /// null.
        /// </summary>
        public DataflowDestinationDialogAttribute(string connectionProperty)
            : base(connectionProperty, "Microsoft.SQLServer.Dts.Pipeline.DestinationAdapter", null, null, null)
        { }

        public DataflowDestinationDialogAttribute(string connectionProperty, string destinationType)
            : base(connectionProperty, destinationType, null, null, null)
        { }

        /// <summary>
        /// Returns LinkedComponentDialogAttribute.TheEditor, the same array the base Editor reads;
        /// this type has no editor field of its own.
        /// </summary>
        public override Type[] Editor
        {
            get { return LinkedComponentDialogAttribute.TheEditor; }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class FilterPropertiesAttribute : Attribute
    {
        private string method;


        public FilterPropertiesAttribute(string method)
        {
            this.method = method;
        }

        public string Method
        {
            get { return method; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FleeDialogAttribute : Attribute, IEditor
    {
        public static Type[] TheEditor;

        private readonly FleeFilterContext context;
        private readonly bool showVariables;

        /// <summary>
        /// showVariables is true when the attribute leaves it out.
        /// </summary>
        public FleeDialogAttribute(FleeFilterContext context, bool showVariables = true)
        {
            this.context = context;
            this.showVariables = showVariables;
        }

        public Type[] Editor
        {
            get { return TheEditor; }
        }

        public FleeFilterContext Context
        {
            get { return context; }
        }

        public bool ShowVariables
        {
            get { return showVariables; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FtpRemoteBrowserDialogAttribute : Attribute, IEditor
    {
        public static Type[] TheEditor;

        private string connectionProperty;
        private FtpBrowseMode mode;
        private string modeProperty;
        private string warnForNonWindowsPathsPropertyProperty;

        /// <summary>
        /// Fixed-mode form: modeProperty and the warning property stay null.
        /// </summary>
        public FtpRemoteBrowserDialogAttribute(string connectionProperty, FtpBrowseMode mode)
        {
            this.connectionProperty = connectionProperty;
            this.mode = mode;
        }

        /// <summary>
        /// Property-driven form: mode stays at FtpBrowseMode's default value, and only ModeProperty
        /// names where the mode comes from.
        /// </summary>
        public FtpRemoteBrowserDialogAttribute(string connectionProperty, string modeProperty, string warnForNonWindowsPathsProperty = null)
        {
            this.connectionProperty = connectionProperty;
            this.modeProperty = modeProperty;
            this.warnForNonWindowsPathsPropertyProperty = warnForNonWindowsPathsProperty;
        }

        public Type[] Editor
        {
            get { return TheEditor; }
        }

        public string ConnectionProperty
        {
            get { return connectionProperty; }
        }

        public FtpBrowseMode Mode
        {
            get { return mode; }
        }

        public string ModeProperty
        {
            get { return modeProperty; }
        }

        public string WarnForNonWindowsPathsPropertyProperty
        {
            get { return warnForNonWindowsPathsPropertyProperty; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class InputAttribute : Attribute, IEditor
    {
        public static Type[] TheEditor;


        public InputAttribute()
        { }

        public Type[] Editor
        {
            get { return TheEditor; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class InputColumnAttribute : ListAttribute, IEditor
    {
        /// <summary>
        /// Separate from ListAttribute.TheEditor, so input-column properties can open different
        /// editor types than plain list properties.
        /// </summary>
        public static Type[] TheEditor;

        private string inputProperty;


        /// <summary>
        /// Chains to the two-argument form with an empty input property and single set to true.
        /// </summary>
        public InputColumnAttribute()
            : this(string.Empty, true)
        { }

        /// <summary>
        /// Passes string.Empty to ListAttribute's method-name constructor with exclusive set to
        /// true, so the base List and MethodInfo stay null.
        /// </summary>
        public InputColumnAttribute(string inputProperty, bool single)
            : base(string.Empty, true, single)
        {
            this.inputProperty = inputProperty;
        }

        /// <summary>
        /// The new keyword hides ListAttribute.Editor. A reference typed as InputColumnAttribute,
        /// or an IEditor reference (the class lists IEditor again), gets this type's TheEditor,
        /// while a reference typed as ListAttribute gets ListAttribute.TheEditor.
        /// </summary>
        public new Type[] Editor
        {
            get { return TheEditor; }
        }

        public string InputProperty
        {
            get { return inputProperty; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class InputExternalColumnAttribute : ListAttribute, IEditor
    {
        public static Type[] TheEditor;
        private string inputProperty;

        public InputExternalColumnAttribute() : this(string.Empty, true)
        { }

        public InputExternalColumnAttribute(string inputProperty, bool single)
            : base(string.Empty, true, single)
        {
            this.inputProperty = inputProperty;
        }

        /// <summary>
        /// Hides ListAttribute.Editor just as the new-marked properties of the other column
        /// attributes do, even without the keyword.
        /// </summary>
        public Type[] Editor
        {
            get { return TheEditor; }
        }

        public string InputProperty
        {
            get { return inputProperty; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class InputVirtualColumnAttribute : ListAttribute, IEditor
    {
        public static Type[] TheEditor;

        private string inputProperty;


        public InputVirtualColumnAttribute()
            : this(string.Empty, true)
        { }

        public InputVirtualColumnAttribute(string inputProperty, bool single)
            : base(string.Empty, true, single)
        {
            this.inputProperty = inputProperty;
        }

        public new Type[] Editor
        {
            get { return TheEditor; }
        }

        public string InputProperty
        {
            get { return inputProperty; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class LinkedComponentDialogAttribute : Attribute, IEditor
    {
        /// <summary>
        /// Also read by DataflowDestinationDialogAttribute and LinkedTaskDialogAttribute, so
        /// assigning it changes the Editor of all three.
        /// </summary>
        public static Type[] TheEditor;

        private string connectionProperty;
        private string componentType;
        private Type resourceType;
        private string title;
        private string subTitle;
        private string skipContentProperty;
        private string checkMethod;

        /// <summary>
        /// Resource-type form: title and subTitle stay null.
        /// </summary>
        public LinkedComponentDialogAttribute(
            string connectionProperty,
            string componentType,
            Type resourceType = null,
            string skipContentProperty = null,
            string checkMethod = null)
        {
            this.connectionProperty = connectionProperty;
            this.componentType = componentType;
            this.resourceType = resourceType;
            this.skipContentProperty = skipContentProperty;
            this.checkMethod = checkMethod;
        }

        /// <summary>
        /// Title form: resourceType stays null. Both forms set the connection, component type, skip
        /// property and check method the same way.
        /// </summary>
        public LinkedComponentDialogAttribute(
            string connectionProperty,
            string componentType,
            string title,
            string subtitle,
            string skipContentProperty = null,
            string checkMethod = null)
        {
            this.connectionProperty = connectionProperty;
            this.componentType = componentType;
            this.title = title;
            this.subTitle = subtitle;
            this.skipContentProperty = skipContentProperty;
            this.checkMethod = checkMethod;
        }

        public virtual Type[] Editor
        {
            get { return TheEditor; }
        }

        public string ConnectionProperty
        {
            get { return connectionProperty; }
        }

        public string ComponentType
        {
            get { return componentType; }
        }

        public Type ResourceType
        {
            get { return resourceType; }
        }

        public string Title
        {
            get { return title; }
        }

        public string SubTitle
        {
            get { return subTitle; }
        }

        public string SkipContentProperty
        {
            get { return skipContentProperty; }
        }

        public string CheckMethod
        {
            get { return checkMethod; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class LinkedTaskDialogAttribute : Attribute, IEditor
    {
        public static Type[] TheEditor;

        private string connectionProperty;
        private string taskType;
        private Type resourceType;
        private string title;
        private string subTitle;
        private string skipContentProperty;
        private string checkMethod;

        /// <summary>
        /// Resource-type form; unlike the component dialog's, resourceType has no default here and
        /// must be passed.
        /// </summary>
        public LinkedTaskDialogAttribute(
            string connectionProperty,
            string taskType,
            Type resourceType,
            string skipContentProperty = null,
            string checkMethod = null)
        {
            this.connectionProperty = connectionProperty;
            this.taskType = taskType;
            this.resourceType = resourceType;
            this.skipContentProperty = skipContentProperty;
            this.checkMethod = checkMethod;
        }

        public LinkedTaskDialogAttribute(
            string connectionProperty,
            string taskType,
            string title,
            string subtitle,
            string skipContentProperty = null,
            string checkMethod = null)
        {
            this.connectionProperty = connectionProperty;
            this.taskType = taskType;
            this.title = title;
            this.subTitle = subtitle;
            this.skipContentProperty = skipContentProperty;
            this.checkMethod = checkMethod;
        }

        /// <summary>
        /// Reads LinkedComponentDialogAttribute.TheEditor, so this attribute opens the same editor
        /// types as the component dialog.
        /// </summary>
        public virtual Type[] Editor
        {
            get { return LinkedComponentDialogAttribute.TheEditor; }
        }

        public string ConnectionProperty
        {
            get { return connectionProperty; }
        }

        public string TaskType
        {
            get { return taskType; }
        }

        public Type ResourceType
        {
            get { return resourceType; }
        }

        public string SkipContentProperty
        {
            get { return skipContentProperty; }
        }

        public string CheckMethod
        {
            get { return checkMethod; }
        }

        public string Title
        {
            get { return title; }
        }

        public string SubTitle
        {
            get { return subTitle; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ListAttribute : Attribute, IEditor
    {
        public static Type[] TheEditor;

        /// <summary>
        /// Each constructor sets exactly one of list, method and methodInfo, leaving the other two
        /// null. The one-argument forms set Exclusive and Single to true.
        /// </summary>
        private object[] list;
        private string method;
        private MethodInfo methodInfo;

        private bool exclusive = true;
        private bool single;


        public ListAttribute(object[] list)
            : this(list, true, true)
        { }

        public ListAttribute(object[] list, bool exclusive, bool single)
        {
            this.list = list;
            this.exclusive = exclusive;
            this.single = single;
        }

        public ListAttribute(string method)
            : this(method, true, true)
        { }

        public ListAttribute(string method, bool exclusive, bool single)
        {
            this.method = method;
            this.exclusive = exclusive;
            this.single = single;
        }

        /// <summary>
        /// A MethodInfo can't be an attribute argument, so the MethodInfo overloads work only when
        /// the attribute is constructed in code, not when it is applied with attribute syntax.
        /// </summary>
        public ListAttribute(MethodInfo methodInfo)
            : this(methodInfo, true, true)
        { }

        public ListAttribute(MethodInfo methodInfo, bool exclusive, bool single)
        {
            this.methodInfo = methodInfo;
            this.exclusive = exclusive;
            this.single = single;
        }

        public Type[] Editor
        {
            get { return TheEditor; }
        }

        public object[] List
        {
            get { return list; }
        }

        public string Method
        {
            get { return method; }
        }

        public MethodInfo MethodInfo
        {
            get { return methodInfo; }
        }

        public bool Exclusive
        {
            get { return exclusive; }
        }

        public bool Single
        {
            get { return single; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class LocalBrowserDialogAttribute : Attribute, IEditor
    {
        public static Type[] TheEditor;

        private bool isFileMode;
        private bool isSaveMode;
        private bool isMultiple;
        private string filterProperty;
        private bool isRelative;
        private string initialFolderProperty;

        /// <summary>
        /// Called only by ForFolder. It leaves every flag false and both property names null, the
        /// same result as the public constructor with isFileMode false and all defaults.
        /// </summary>
        private LocalBrowserDialogAttribute()
        { }

        public LocalBrowserDialogAttribute(
            bool isFileMode,
            bool isMultiple = false,
            string filterProperty = null,
            bool isSaveMode = false,
            bool isRelative = false,
            string initialFolderProperty = null)
        {
            this.isFileMode = isFileMode;

            this.isSaveMode = isSaveMode;

            this.isMultiple = isMultiple;
            this.filterProperty = filterProperty;

            this.isRelative = isRelative;

            this.initialFolderProperty = initialFolderProperty;
        }

        /// <summary>
        /// Static factory for code that builds the attribute directly; attribute syntax can't call
        /// a static method.
        /// </summary>
        static public LocalBrowserDialogAttribute ForFolder()
        {
            return new LocalBrowserDialogAttribute();
        }

        /// <summary>
        /// Always file mode, with isRelative false and no initial-folder property.
        /// </summary>
        static public LocalBrowserDialogAttribute ForFile(
            bool isMultiple = false,
            string filterProperty = null,
            bool isSaveMode = false)
        {
            return new LocalBrowserDialogAttribute(
                    true,
                    isMultiple,
                    filterProperty,
                    isSaveMode);
        }

        public Type[] Editor
        {
            get { return TheEditor; }
        }

        public bool IsFileMode
        {
            get { return isFileMode; }
        }

        public bool IsMultiple
        {
            get { return isMultiple; }
        }

        public bool IsSaveMode
        {
            get { return isSaveMode; }
        }

        public string FilterProperty
        {
            get { return filterProperty; }
        }

        public bool IsRelative
        {
            get { return isRelative; }
        }

        public string InitialFolderProperty
        {
            get { return initialFolderProperty; }
        }
    }

    /// <summary>
    /// Marker attribute for properties, carrying no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NonEssentialAttribute : Attribute
    {
        public NonEssentialAttribute()
        { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutputAttribute : Attribute, IEditor
    {
        public static Type[] TheEditor;

        private bool includeErrorOutput;


        public OutputAttribute(bool includeErrorOutput)
        {
            this.includeErrorOutput = includeErrorOutput;
        }

        /// <summary>
        /// The parameterless form leaves the error output out.
        /// </summary>
        public OutputAttribute()
            : this(false)
        { }

        public Type[] Editor
        {
            get { return TheEditor; }
        }

        public bool IncludeErrorOutput
        {
            get { return includeErrorOutput; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutputColumnAttribute : ListAttribute, IEditor
    {
        public static Type[] TheEditor;

        private string outputProperty;


        public OutputColumnAttribute()
            : this(string.Empty, true)
        { }

        public OutputColumnAttribute(string outputProperty, bool single)
            : base(string.Empty, true, single)
        {
            this.outputProperty = outputProperty;
        }

        public new Type[] Editor
        {
            get { return TheEditor; }
        }

        public string OutputProperty
        {
            get { return outputProperty; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutputExternalColumnAttribute : ListAttribute, IEditor
    {
        public static Type[] TheEditor;

        private string outputProperty;


        public OutputExternalColumnAttribute()
            : this(string.Empty, true)
        { }

        public OutputExternalColumnAttribute(string outputProperty, bool single)
            : base(string.Empty, true, single)
        {
            this.outputProperty = outputProperty;
        }

        public new Type[] Editor
        {
            get { return TheEditor; }
        }

        public string OutputProperty
        {
            get { return outputProperty; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class RegularExpressionDialogAttribute : Attribute, IEditor
    {
        public static Type[] TheEditor;

        public RegularExpressionDialogAttribute()
        { }

        public Type[] Editor
        {
            get { return TheEditor; }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SortPropertiesAttribute : Attribute
    {
        private string[] sortOrder;


        /// <summary>
        /// Kept by reference as given, with no check for duplicate or unknown names.
        /// </summary>
        public SortPropertiesAttribute(string[] sortOrder)
        {
            this.sortOrder = sortOrder;
        }

        public string[] SortOrder
        {
            get { return sortOrder; }
        }
    }

    /// <summary>
    /// AllowMultiple lets one class carry several of these, and Inherited passes them on to derived
    /// classes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class SpecialColumnAttribute : Attribute
    {
        readonly string name;
        readonly bool isErrorOutput;

        public SpecialColumnAttribute(string name, bool isErrorOutput)
        {
            this.name = name;
            this.isErrorOutput = isErrorOutput;
        }

        public string Name
        {
            get { return name; }
        }

        public bool IsErrorOutput
        {
            get { return isErrorOutput; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SqlStatementAttribute : Attribute, IEditor
    {
        public static Type[] TheEditor;

        private string connectionProperty;
        private string dbProperty;
        private string sqlProperty;
        private object[] sqlParams;
        private string resultMethod;
        private MethodInfo resultMethodInfo;


        /// <summary>
        /// Short form: the database property, the parameters and both result fields stay null.
        /// </summary>
        public SqlStatementAttribute(string connectionProperty, string sqlProperty)
        {
            this.connectionProperty = connectionProperty;
            this.dbProperty = null;
            this.sqlProperty = sqlProperty;
            this.sqlParams = null;

            this.resultMethod = null;
        }

        public SqlStatementAttribute(string connectionProperty, string databaseProperty, string sqlProperty, object[] sqlParams, string resultMethod)
        {
            this.connectionProperty = connectionProperty;
            this.dbProperty = databaseProperty;
            this.sqlProperty = sqlProperty;
            this.sqlParams = sqlParams;

            this.resultMethod = resultMethod;
        }

        /// <summary>
        /// Each long form sets only one of resultMethod and resultMethodInfo. As with
        /// ListAttribute, this MethodInfo form can be used only from code.
        /// </summary>
        public SqlStatementAttribute(string connectionProperty, string databaseProperty, string sqlProperty, object[] sqlParams, MethodInfo resultMethodInfo)
        {
            this.connectionProperty = connectionProperty;
            this.dbProperty = databaseProperty;
            this.sqlProperty = sqlProperty;
            this.sqlParams = sqlParams;

            this.resultMethodInfo = resultMethodInfo;
        }

        public Type[] Editor
        {
            get { return TheEditor; }
        }

        public string ConnectionProperty
        {
            get { return connectionProperty; }
        }

        public string DbProperty
        {
            get { return dbProperty; }
        }

        public string SqlProperty
        {
            get { return sqlProperty; }
        }

        public object[] SqlParams
        {
            get { return sqlParams; }
        }

        public string ResultMethod
        {
            get { return resultMethod; }
        }

        public MethodInfo ResultMethodInfo
        {
            get { return resultMethodInfo; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class TextDialogAttribute : Attribute, IEditor
    {
        public static Type[] TheEditor;

        private string title;
        private string validateMethod;
        /// <summary>
        /// No constructor sets this field. Only the ValidateMethodInfo setter fills it, which makes
        /// that the one writable instance property among these attributes.
        /// </summary>
        private MethodInfo validateMethodInfo;
        private string format;

        /// <summary>
        /// Each shorter constructor chains to the three-argument one, leaving validateMethod and
        /// format null.
        /// </summary>
        public TextDialogAttribute(string title)
            : this(title, null)
        { }

        public TextDialogAttribute(string title, string validateMethod)
            : this(title, validateMethod, null)
        { }

        public TextDialogAttribute(string title, string validateMethod, string format)
        {
            this.title = title;
            this.validateMethod = validateMethod;
            this.format = format;
        }

        public Type[] Editor
        {
            get { return TheEditor; }
        }

        public string Title
        {
            get { return title; }
        }

        public string ValidateMethod
        {
            get { return validateMethod; }
        }

        public MethodInfo ValidateMethodInfo
        {
            get { return validateMethodInfo; }
            set { validateMethodInfo = value; }
        }

        public string Format
        {
            get { return format; }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ValidatePropertiesAttribute : Attribute
    {
        private string method;


        /// <summary>
        /// Stores the method name unchecked, as FilterPropertiesAttribute does.
        /// </summary>
        public ValidatePropertiesAttribute(string method)
        {
            this.method = method;
        }

        public string Method
        {
            get { return method; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class VariableAttribute : Attribute, IEditor
    {
        public static Type[] TheEditor;

        /// <summary>
        /// includeSystem is false unless passed, and the bool-only constructors leave
        /// javaScriptTypesProperty null.
        /// </summary>
        bool includeSystem;
        private string javaScriptTypesProperty;


        public VariableAttribute()
            : this(false)
        { }

        public VariableAttribute(bool includeSystem)
        {
            this.includeSystem = includeSystem;
        }

        public VariableAttribute(string javaScriptTypesProperty)
        {
            this.javaScriptTypesProperty = javaScriptTypesProperty;
        }

        public VariableAttribute(string javaScriptTypesProperty, bool includeSystem)
        {
            this.javaScriptTypesProperty = javaScriptTypesProperty;
            this.includeSystem = includeSystem;
        }

        public Type[] Editor
        {
            get { return TheEditor; }
        }

        public bool IncludeSystem
        {
            get { return includeSystem; }
        }

        public string JavaScriptTypesProperty
        {
            get { return javaScriptTypesProperty; }
        }
    }
}
