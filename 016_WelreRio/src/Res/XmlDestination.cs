namespace Res
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal sealed class XmlDestination
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal XmlDestination()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager(StringTable.Get(1616540206), typeof(XmlDestination).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AdvancedTab { get { return ResourceManager.GetString(StringTable.Get(1616529060), resourceCulture); } }
        internal static string CannotConvertInputColumnType_1P { get { return ResourceManager.GetString(StringTable.Get(1616540187), resourceCulture); } }
        internal static string ColumnNotSpecified_1P { get { return ResourceManager.GetString(StringTable.Get(1616624304), resourceCulture); } }
        internal static string DateTimeFormat { get { return ResourceManager.GetString(StringTable.Get(1616386394), resourceCulture); } }
        internal static string Description { get { return ResourceManager.GetString(StringTable.Get(1616490599), resourceCulture); } }
        internal static string DescriptionUI { get { return ResourceManager.GetString(StringTable.Get(1616590958), resourceCulture); } }
        internal static string DestinationTypeDescription { get { return ResourceManager.GetString(StringTable.Get(1616590604), resourceCulture); } }
        internal static string DestinationVariableDescription { get { return ResourceManager.GetString(StringTable.Get(1616590803), resourceCulture); } }
        internal static string DestinationVariableNotSelected { get { return ResourceManager.GetString(StringTable.Get(1616590774), resourceCulture); } }
        internal static string DisplayName { get { return ResourceManager.GetString(StringTable.Get(1616596813), resourceCulture); } }
        internal static string EmptyModel { get { return ResourceManager.GetString(StringTable.Get(1616540413), resourceCulture); } }
        internal static string EmptyVariableName_1P { get { return ResourceManager.GetString(StringTable.Get(1616540396), resourceCulture); } }
        internal static string ErrorOutput { get { return ResourceManager.GetString(StringTable.Get(1616588804), resourceCulture); } }
        internal static string FileEncoding { get { return ResourceManager.GetString(StringTable.Get(1616577766), resourceCulture); } }
        internal static string GeneralTab { get { return ResourceManager.GetString(StringTable.Get(1616591349), resourceCulture); } }
        internal static string IdentOutput { get { return ResourceManager.GetString(StringTable.Get(1616540361), resourceCulture); } }
        internal static string ImportGenericSchemaInvalidAttribute_1P { get { return ResourceManager.GetString(StringTable.Get(1616540351), resourceCulture); } }
        internal static string ImportGenericSchemaInvalidRootName_2P { get { return ResourceManager.GetString(StringTable.Get(1616540298), resourceCulture); } }
        internal static string ImportGenericSchemaRootPrompt { get { return ResourceManager.GetString(StringTable.Get(1616540502), resourceCulture); } }
        internal static string ImportGenericSchemaTitle { get { return ResourceManager.GetString(StringTable.Get(1616540474), resourceCulture); } }
        internal static string InputNotFound { get { return ResourceManager.GetString(StringTable.Get(1616540443), resourceCulture); } }
        internal static string InvalidCodePage { get { return ResourceManager.GetString(StringTable.Get(1616540431), resourceCulture); } }
        internal static string InvalidLength_2P { get { return ResourceManager.GetString(StringTable.Get(1616540641), resourceCulture); } }
        internal static string InvalidModelFormat { get { return ResourceManager.GetString(StringTable.Get(1616540634), resourceCulture); } }
        internal static string InvalidPrecision_2P { get { return ResourceManager.GetString(StringTable.Get(1616540593), resourceCulture); } }
        internal static string InvalidScale_2P { get { return ResourceManager.GetString(StringTable.Get(1616540591), resourceCulture); } }
        internal static string MainInputName { get { return ResourceManager.GetString(StringTable.Get(1616540545), resourceCulture); } }
        internal static string MissingArrayPathProperty_2P { get { return ResourceManager.GetString(StringTable.Get(1616587661), resourceCulture); } }
        internal static string MissingVariable_1P { get { return ResourceManager.GetString(StringTable.Get(1616538741), resourceCulture); } }
        internal static string Model { get { return ResourceManager.GetString(StringTable.Get(1616409445), resourceCulture); } }
        internal static string Namespaces { get { return ResourceManager.GetString(StringTable.Get(1616538732), resourceCulture); } }
        internal static string NoDeclarationNode { get { return ResourceManager.GetString(StringTable.Get(1616538691), resourceCulture); } }
        internal static string NodeInputPrefix { get { return ResourceManager.GetString(StringTable.Get(1616538683), resourceCulture); } }
        internal static string NoGenericSchemaInClipboard { get { return ResourceManager.GetString(StringTable.Get(1616538669), resourceCulture); } }
        internal static string NoNulls { get { return ResourceManager.GetString(StringTable.Get(1616577703), resourceCulture); } }
        internal static string NoVariablesSelected_1P { get { return ResourceManager.GetString(StringTable.Get(1616538636), resourceCulture); } }
        internal static string NumericRequired { get { return ResourceManager.GetString(StringTable.Get(1616538863), resourceCulture); } }
        internal static string RootElementEmptyName { get { return ResourceManager.GetString(StringTable.Get(1616538817), resourceCulture); } }
        internal static string RootInputNotFound { get { return ResourceManager.GetString(StringTable.Get(1616538814), resourceCulture); } }
        internal static string Schema { get { return ResourceManager.GetString(StringTable.Get(1616485296), resourceCulture); } }
        internal static string SelfReferential_3P { get { return ResourceManager.GetString(StringTable.Get(1616538774), resourceCulture); } }
        internal static string SelfReferentialTitle { get { return ResourceManager.GetString(StringTable.Get(1616538765), resourceCulture); } }
        internal static string Title { get { return ResourceManager.GetString(StringTable.Get(1616507832), resourceCulture); } }
        internal static string UnsupportedDataType_1P { get { return ResourceManager.GetString(StringTable.Get(1616586326), resourceCulture); } }
        internal static string XMLMoreThanOneSchema { get { return ResourceManager.GetString(StringTable.Get(1616538986), resourceCulture); } }
        internal static string XMLResultingWrongXSD_1P { get { return ResourceManager.GetString(StringTable.Get(1616538951), resourceCulture); } }
        internal static string XSDAttributeEmptyName_1P { get { return ResourceManager.GetString(StringTable.Get(1616538913), resourceCulture); } }
        internal static string XSDElementEmptyName_1P { get { return ResourceManager.GetString(StringTable.Get(1616538882), resourceCulture); } }
        internal static string XSDImportException_1P { get { return ResourceManager.GetString(StringTable.Get(1616539133), resourceCulture); } }
        internal static string XSDInvalidName_2P { get { return ResourceManager.GetString(StringTable.Get(1616539097), resourceCulture); } }
        internal static string XSDNOColumnsForInput_1P { get { return ResourceManager.GetString(StringTable.Get(1616539057), resourceCulture); } }
        internal static string XSDNoInputs { get { return ResourceManager.GetString(StringTable.Get(1616539027), resourceCulture); } }
        internal static string XSDNotSupportedComponent_2P { get { return ResourceManager.GetString(StringTable.Get(1616539009), resourceCulture); } }
        internal static string XSDNotSupportedStructure_1P { get { return ResourceManager.GetString(StringTable.Get(1616539239), resourceCulture); } }
        internal static string XSDNotSupportedType_1P { get { return ResourceManager.GetString(StringTable.Get(1616539205), resourceCulture); } }
        internal static string XSDSyntaxErrors_1P { get { return ResourceManager.GetString(StringTable.Get(1616539168), resourceCulture); } }
    }
}
