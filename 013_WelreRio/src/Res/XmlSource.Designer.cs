namespace Res
{
	[global::System.Diagnostics.DebuggerNonUserCode()]
	[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	internal sealed class XmlSource
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		internal XmlSource()
		{
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new global::System.Resources.ResourceManager("Res.XmlSource", typeof(XmlSource).Assembly);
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

		internal static string DisplayName
		{
			get { return ResourceManager.GetString("DisplayName", resourceCulture); }
		}

		internal static string FileExtensions
		{
			get { return ResourceManager.GetString("FileExtensions", resourceCulture); }
		}

		internal static string FormatName
		{
			get { return ResourceManager.GetString("FormatName", resourceCulture); }
		}

		internal static string GeneralTab
		{
			get { return ResourceManager.GetString("GeneralTab", resourceCulture); }
		}

		internal static string InitializeXmlModelFromXsd
		{
			get { return ResourceManager.GetString("InitializeXmlModelFromXsd", resourceCulture); }
		}

		internal static string InitializeXmlModelOptions
		{
			get { return ResourceManager.GetString("InitializeXmlModelOptions", resourceCulture); }
		}

		internal static string InvalidDateTimeFormat
		{
			get { return ResourceManager.GetString("InvalidDateTimeFormat", resourceCulture); }
		}

		internal static string ModelDescription
		{
			get { return ResourceManager.GetString("ModelDescription", resourceCulture); }
		}

		internal static string SourceTypeDescription
		{
			get { return ResourceManager.GetString("SourceTypeDescription", resourceCulture); }
		}

		internal static string SourceVariableDescription
		{
			get { return ResourceManager.GetString("SourceVariableDescription", resourceCulture); }
		}

		internal static string SourceVariableNotSelected
		{
			get { return ResourceManager.GetString("SourceVariableNotSelected", resourceCulture); }
		}

		internal static string Title
		{
			get { return ResourceManager.GetString("Title", resourceCulture); }
		}

		internal static string XmlEncoding
		{
			get { return ResourceManager.GetString("XmlEncoding", resourceCulture); }
		}

		internal static string XmlFormat
		{
			get { return ResourceManager.GetString("XmlFormat", resourceCulture); }
		}
	}
}
