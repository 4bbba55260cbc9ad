namespace Res
{
	/// <summary>
	/// Texts of the metadata-change dialogs (RefreshColsDlg, MetadataChangeForm, RefreshDestinationDlg),
	/// read from the Res.Dialogs resources.
	/// </summary>
	internal sealed class Dialogs
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("Res.Dialogs", typeof(Dialogs).Assembly);
				return resourceMan;
			}
		}

		internal static global::System.Globalization.CultureInfo Culture { get; set; }

		internal static string ColumnChanges
		{
			get { return ResourceManager.GetString("ColumnChanges", Culture); }
		}

		internal static string PropertyChange
		{
			get { return ResourceManager.GetString("PropertyChange", Culture); }
		}

		internal static string From
		{
			get { return ResourceManager.GetString("From", Culture); }
		}

		internal static string To
		{
			get { return ResourceManager.GetString("To", Culture); }
		}

		internal static string ErrorWhileBuildingTheTree
		{
			get { return ResourceManager.GetString("ErrorWhileBuildingTheTree", Culture); }
		}

		internal static string ValueRemoved
		{
			get { return ResourceManager.GetString("ValueRemoved", Culture); }
		}

		internal static string GeneralBullet
		{
			get { return ResourceManager.GetString("GeneralBullet", Culture); }
		}

		internal static string GeneralEmpty
		{
			get { return ResourceManager.GetString("GeneralEmpty", Culture); }
		}

		internal static string GeneralParenRight
		{
			get { return ResourceManager.GetString("GeneralParenRight", Culture); }
		}

		internal static string GeneralSpace
		{
			get { return ResourceManager.GetString("GeneralSpace", Culture); }
		}

		internal static string MetadataChangeFormInfoPre
		{
			get { return ResourceManager.GetString("MetadataChangeFormInfoPre", Culture); }
		}

		internal static string MetadataChangeFormComponentAdd
		{
			get { return ResourceManager.GetString("MetadataChangeFormComponentAdd", Culture); }
		}

		internal static string MetadataChangeFormComponentRemove
		{
			get { return ResourceManager.GetString("MetadataChangeFormComponentRemove", Culture); }
		}

		internal static string MetadataChangeFormComponentModify
		{
			get { return ResourceManager.GetString("MetadataChangeFormComponentModify", Culture); }
		}

		internal static string MetadataChangeFormComponentDiffColumns
		{
			get { return ResourceManager.GetString("MetadataChangeFormComponentDiffColumns", Culture); }
		}

		internal static string MetadataChangeFormComponentDiffColumnsModified
		{
			get { return ResourceManager.GetString("MetadataChangeFormComponentDiffColumnsModified", Culture); }
		}

		internal static string MetadataChangeFormComponentDiffColumnsAdded
		{
			get { return ResourceManager.GetString("MetadataChangeFormComponentDiffColumnsAdded", Culture); }
		}

		internal static string MetadataChangeFormComponentDiffColumnsRemoved
		{
			get { return ResourceManager.GetString("MetadataChangeFormComponentDiffColumnsRemoved", Culture); }
		}

		internal static string MetadataChangeFormComponentDiffColumn
		{
			get { return ResourceManager.GetString("MetadataChangeFormComponentDiffColumn", Culture); }
		}

		internal static string MetadataChangeFormColumnPrefix
		{
			get { return ResourceManager.GetString("MetadataChangeFormColumnPrefix", Culture); }
		}

		internal static string MetadataChangeFormColumnLength
		{
			get { return ResourceManager.GetString("MetadataChangeFormColumnLength", Culture); }
		}

		internal static string MetadataChangeFormColumnPercision
		{
			get { return ResourceManager.GetString("MetadataChangeFormColumnPercision", Culture); }
		}

		internal static string MetadataChangeFormColumnScale
		{
			get { return ResourceManager.GetString("MetadataChangeFormColumnScale", Culture); }
		}

		internal static string MetadataChangeFormColumnEncoding
		{
			get { return ResourceManager.GetString("MetadataChangeFormColumnEncoding", Culture); }
		}

		internal static string MetadataChangeFormColumnDiffHeader
		{
			get { return ResourceManager.GetString("MetadataChangeFormColumnDiffHeader", Culture); }
		}

		internal static string MetadataChangeFormColumnDiffArrow
		{
			get { return ResourceManager.GetString("MetadataChangeFormColumnDiffArrow", Culture); }
		}

		internal static string MetadataChangeFormModColumnsHeader
		{
			get { return ResourceManager.GetString("MetadataChangeFormModColumnsHeader", Culture); }
		}

		internal static string MetadataChangeFormAddedColumnsHeader
		{
			get { return ResourceManager.GetString("MetadataChangeFormAddedColumnsHeader", Culture); }
		}

		internal static string MetadataChangeFormRemovedColumnsHeader
		{
			get { return ResourceManager.GetString("MetadataChangeFormRemovedColumnsHeader", Culture); }
		}

		internal static string RefreshDestinationDlg_
		{
			get { return ResourceManager.GetString("RefreshDestinationDlg_", Culture); }
		}

		internal static string RefreshDestinationDlg_InputColumn1
		{
			get { return ResourceManager.GetString("RefreshDestinationDlg_InputColumn1", Culture); }
		}

		internal static string RefreshDestinationDlg_ExternalMetadataColumn1
		{
			get { return ResourceManager.GetString("RefreshDestinationDlg_ExternalMetadataColumn1", Culture); }
		}
	}
}
