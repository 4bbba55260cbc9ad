namespace Res
{
	[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCode()]
	internal sealed class XmlDestination
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		internal XmlDestination()
		{
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new global::System.Resources.ResourceManager("Res.XmlDestination", typeof(XmlDestination).Assembly);
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string AdvancedTab
		{
			get { return ResourceManager.GetString("AdvancedTab", resourceCulture); }
		}

		internal static string CannotConvertInputColumnType_1P
		{
			get { return ResourceManager.GetString("CannotConvertInputColumnType_1P", resourceCulture); }
		}

		internal static string ColumnNotSpecified_1P
		{
			get { return ResourceManager.GetString("ColumnNotSpecified_1P", resourceCulture); }
		}

		internal static string DateTimeFormat
		{
			get { return ResourceManager.GetString("DateTimeFormat", resourceCulture); }
		}

		internal static string Description
		{
			get { return ResourceManager.GetString("Description", resourceCulture); }
		}

		internal static string DescriptionUI
		{
			get { return ResourceManager.GetString("DescriptionUI", resourceCulture); }
		}

		internal static string DestinationTypeDescription
		{
			get { return ResourceManager.GetString("DestinationTypeDescription", resourceCulture); }
		}

		internal static string DestinationVariableDescription
		{
			get { return ResourceManager.GetString("DestinationVariableDescription", resourceCulture); }
		}

		internal static string DestinationVariableNotSelected
		{
			get { return ResourceManager.GetString("DestinationVariableNotSelected", resourceCulture); }
		}

		internal static string DisplayName
		{
			get { return ResourceManager.GetString("DisplayName", resourceCulture); }
		}

		internal static string EmptyModel
		{
			get { return ResourceManager.GetString("EmptyModel", resourceCulture); }
		}

		internal static string EmptyVariableName_1P
		{
			get { return ResourceManager.GetString("EmptyVariableName_1P", resourceCulture); }
		}

		internal static string ErrorOutput
		{
			get { return ResourceManager.GetString("ErrorOutput", resourceCulture); }
		}

		internal static string FileEncoding
		{
			get { return ResourceManager.GetString("FileEncoding", resourceCulture); }
		}

		internal static string GeneralTab
		{
			get { return ResourceManager.GetString("GeneralTab", resourceCulture); }
		}

		internal static string IdentOutput
		{
			get { return ResourceManager.GetString("IdentOutput", resourceCulture); }
		}

		internal static string ImportGenericSchemaInvalidAttribute_1P
		{
			get { return ResourceManager.GetString("ImportGenericSchemaInvalidAttribute_1P", resourceCulture); }
		}

		internal static string ImportGenericSchemaInvalidRootName_2P
		{
			get { return ResourceManager.GetString("ImportGenericSchemaInvalidRootName_2P", resourceCulture); }
		}

		internal static string ImportGenericSchemaRootPrompt
		{
			get { return ResourceManager.GetString("ImportGenericSchemaRootPrompt", resourceCulture); }
		}

		internal static string ImportGenericSchemaTitle
		{
			get { return ResourceManager.GetString("ImportGenericSchemaTitle", resourceCulture); }
		}

		internal static string InputNotFound
		{
			get { return ResourceManager.GetString("InputNotFound", resourceCulture); }
		}

		internal static string InvalidCodePage
		{
			get { return ResourceManager.GetString("InvalidCodePage", resourceCulture); }
		}

		internal static string InvalidLength_2P
		{
			get { return ResourceManager.GetString("InvalidLength_2P", resourceCulture); }
		}

		internal static string InvalidModelFormat
		{
			get { return ResourceManager.GetString("InvalidModelFormat", resourceCulture); }
		}

		internal static string InvalidPrecision_2P
		{
			get { return ResourceManager.GetString("InvalidPrecision_2P", resourceCulture); }
		}

		internal static string InvalidScale_2P
		{
			get { return ResourceManager.GetString("InvalidScale_2P", resourceCulture); }
		}

		internal static string MainInputName
		{
			get { return ResourceManager.GetString("MainInputName", resourceCulture); }
		}

		internal static string MissingArrayPathProperty_2P
		{
			get { return ResourceManager.GetString("MissingArrayPathProperty_2P", resourceCulture); }
		}

		internal static string MissingVariable_1P
		{
			get { return ResourceManager.GetString("MissingVariable_1P", resourceCulture); }
		}

		internal static string Model
		{
			get { return ResourceManager.GetString("Model", resourceCulture); }
		}

		internal static string Namespaces
		{
			get { return ResourceManager.GetString("Namespaces", resourceCulture); }
		}

		internal static string NoDeclarationNode
		{
			get { return ResourceManager.GetString("NoDeclarationNode", resourceCulture); }
		}

		internal static string NodeInputPrefix
		{
			get { return ResourceManager.GetString("NodeInputPrefix", resourceCulture); }
		}

		internal static string NoGenericSchemaInClipboard
		{
			get { return ResourceManager.GetString("NoGenericSchemaInClipboard", resourceCulture); }
		}

		internal static string NoNulls
		{
			get { return ResourceManager.GetString("NoNulls", resourceCulture); }
		}

		internal static string NoVariablesSelected_1P
		{
			get { return ResourceManager.GetString("NoVariablesSelected_1P", resourceCulture); }
		}

		internal static string NumericRequired
		{
			get { return ResourceManager.GetString("NumericRequired", resourceCulture); }
		}

		internal static string RootElementEmptyName
		{
			get { return ResourceManager.GetString("RootElementEmptyName", resourceCulture); }
		}

		internal static string RootInputNotFound
		{
			get { return ResourceManager.GetString("RootInputNotFound", resourceCulture); }
		}

		internal static string Schema
		{
			get { return ResourceManager.GetString("Schema", resourceCulture); }
		}

		internal static string SelfReferential_3P
		{
			get { return ResourceManager.GetString("SelfReferential_3P", resourceCulture); }
		}

		internal static string SelfReferentialTitle
		{
			get { return ResourceManager.GetString("SelfReferentialTitle", resourceCulture); }
		}

		internal static string Title
		{
			get { return ResourceManager.GetString("Title", resourceCulture); }
		}

		internal static string UnsupportedDataType_1P
		{
			get { return ResourceManager.GetString("UnsupportedDataType_1P", resourceCulture); }
		}

		internal static string XMLMoreThanOneSchema
		{
			get { return ResourceManager.GetString("XMLMoreThanOneSchema", resourceCulture); }
		}

		internal static string XMLResultingWrongXSD_1P
		{
			get { return ResourceManager.GetString("XMLResultingWrongXSD_1P", resourceCulture); }
		}

		internal static string XSDAttributeEmptyName_1P
		{
			get { return ResourceManager.GetString("XSDAttributeEmptyName_1P", resourceCulture); }
		}

		internal static string XSDElementEmptyName_1P
		{
			get { return ResourceManager.GetString("XSDElementEmptyName_1P", resourceCulture); }
		}

		internal static string XSDImportException_1P
		{
			get { return ResourceManager.GetString("XSDImportException_1P", resourceCulture); }
		}

		internal static string XSDInvalidName_2P
		{
			get { return ResourceManager.GetString("XSDInvalidName_2P", resourceCulture); }
		}

		internal static string XSDNOColumnsForInput_1P
		{
			get { return ResourceManager.GetString("XSDNOColumnsForInput_1P", resourceCulture); }
		}

		internal static string XSDNoInputs
		{
			get { return ResourceManager.GetString("XSDNoInputs", resourceCulture); }
		}

		internal static string XSDNotSupportedComponent_2P
		{
			get { return ResourceManager.GetString("XSDNotSupportedComponent_2P", resourceCulture); }
		}

		internal static string XSDNotSupportedStructure_1P
		{
			get { return ResourceManager.GetString("XSDNotSupportedStructure_1P", resourceCulture); }
		}

		internal static string XSDNotSupportedType_1P
		{
			get { return ResourceManager.GetString("XSDNotSupportedType_1P", resourceCulture); }
		}

		internal static string XSDSyntaxErrors_1P
		{
			get { return ResourceManager.GetString("XSDSyntaxErrors_1P", resourceCulture); }
		}
	
        internal static string ColumnColumnNameDesc {
            get {
                return ResourceManager.GetString("ColumnColumnNameDesc", resourceCulture);
            }
        }

        internal static string ColumnXPathName {
            get {
                return ResourceManager.GetString("ColumnXPathName", resourceCulture);
            }
        }

        internal static string InputOutputXPathDesc {
            get {
                return ResourceManager.GetString("InputOutputXPathDesc", resourceCulture);
            }
        }

        internal static string OutputArrayDesc {
            get {
                return ResourceManager.GetString("OutputArrayDesc", resourceCulture);
            }
        }

        internal static string RootName {
            get {
                return ResourceManager.GetString("RootName", resourceCulture);
            }
        }

        internal static string XmlPathDesc {
            get {
                return ResourceManager.GetString("XmlPathDesc", resourceCulture);
            }
        }
    }
}
